/*
 * Each fact rebuilds the world with Start, optionally passing through the Garage scene first, and
 * then loads Map_1. It puts the car or a loose body next to a scene object and advances whole
 * frames with Host.Frame. It then checks what that contact changed: camera priorities and blend
 * times, UI panels and text, saved PlayerPrefs, health, and which objects still exist. The car is
 * found by type, and scene objects are found by their names, so those names are relied on as the
 * scene builds them. Every fact ends by asserting that Host.Errors is empty.
 */
using System.Linq;
using Cinemachine;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>
/// The jobs that run on contacts in a map: the finish, the fly camera, the player's damage, the activator, the
/// cinematic trigger, the car destroyer and the sound launcher, each played in Map_1 as the example builds it.
/// The car is set down where a job happens rather than driven there.
/// </summary>
public class ContactTests
{
    /// <summary>
    /// Resets the world, registers the scenes, and loads Map_1, loading Garage first when asked,
    /// then returns whichever Car FindObjectOfType finds.
    /// </summary>
    static Car Start(bool fromGarage = false)
    {
        World.Fresh();
        Scenes.Register();
        if (fromGarage) Scenes.Load("Garage");
        Scenes.Load("Map_1");
        return Object.FindObjectOfType<Car>();
    }

    /// <summary>
    /// Moves only the root transform, so every child part of the car moves with it; y defaults to 1
    /// and z is always 0.
    /// </summary>
    static void Put(Component c, float x, float y = 1) => c.transform.position = new Vector3(x, y);
    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static CinemachineVirtualCamera Vcam(string name) => Find<CinemachineVirtualCamera>(name);
    /// <summary>
    /// The brain's default blend time is what the cinematic trigger changes, so reading it shows
    /// which stage of the trigger is active.
    /// </summary>
    static float Blend => Camera.main.GetComponent<CinemachineBrain>().m_DefaultBlend.m_Time;

    /// <summary>A loose body on the given layer, moving at the given velocity (an enemy's bullet or ragdoll stands in).</summary>
    static GameObject Hitter(int layer, Vector3 at, Vector2 velocity)
    {
        // The layer is set in the initializer, before the collider takes part in any physics step,
        // so the first contact already uses it.
        var go = new GameObject("Hitter", typeof(Rigidbody2D), typeof(BoxCollider2D)) { layer = layer };
        go.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        go.transform.position = at;
        go.GetComponent<Rigidbody2D>().velocity = velocity;
        return go;
    }

    [Fact]
    public void DrivingIntoTheFinishStopsTheCarAndCompletesTheMapOnce()
    {
        var car = Start(fromGarage: true);
        // Coins are read before the run so the reward can be checked as an exact difference.
        int coins = UI.currentCoins;
        Host.Frame();
        // The skip panel is dismissed and the gas is held down; 30 frames later the car must have
        // moved past x = 0.5, which shows the controls are live.
        Assert.True(Buttons.Press("Panel Tap to Skip"));
        Assert.True(Buttons.Press("Btn Gas", "down"));
        Host.Frame(30);
        Assert.True(car.transform.position.x > 0.5f);

        (UI.ui.countShotDown, UI.ui.countDamagedPart) = (3, 20);
        Put(car, MapScene.Finish - 2.4f); // the front wheel reaches into the finish
        var finish = Vcam("CM Finish");
        int frames = 0;
        while (finish.Priority != 18 && frames++ < 5) Host.Frame();
        Assert.Equal(18, finish.Priority);
        var bodies = car.GetComponentsInChildren<Rigidbody2D>();
        Assert.All(bodies, b => Assert.Equal(3.8f, b.drag));

        // Priority and drag are reset by hand here; the 40 frames below must leave them reset,
        // which proves the finish applies them only once even while the rest of the car drives in.
        finish.Priority = 5;
        foreach (var b in bodies) b.drag = 0;
        Host.Frame(40); // the body follows the wheel in
        Assert.True(car.transform.position.x > MapScene.Finish - 2.2f);
        Assert.Equal(5, finish.Priority);
        Assert.All(bodies, b => Assert.Equal(0f, b.drag));
        // The completion panel must still be hidden 40 frames after the finish, then be showing
        // within the next 10.
        Assert.False(Ui("Panel Level Complete").activeSelf);

        Host.Frame(10);
        Assert.True(Ui("Panel Level Complete").activeSelf);
        Assert.Equal(("完成!", "奖励 - 44", coins + 44), (Text("Panel Level Complete/txt Message"), Text("Panel Level Complete/txt Earned"), UI.currentCoins));
        Assert.True(Maps.GetAccess(1));
        // The saved maps string is checked exactly, so any change in how Maps stores access shows
        // up here.
        Assert.Equal("0*True*True;0*False*False;0*False*False;", PlayerPrefs.GetString("maps"));
        Assert.False(InputController.gas);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlyCameraTakesOverWithNoGroundWithinFiveUnitsBelow()
    {
        var car = Start();
        var fly = Vcam("CM Main Fly");
        // Three frames first let the map settle before the car is lifted.
        Host.Frame(3);
        Put(car, 0, 5.5f);
        Host.Frame(2);
        // At 5.5 units up the fly camera takes priority 11; back at 4.5 it drops to 8.
        Assert.Equal(11, fly.Priority);
        Put(car, 0, 4.5f);
        Host.Frame(2);
        Assert.Equal(8, fly.Priority);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HardHitsAndTheGroundCostHealthUntilThePlayerDies()
    {
        var car = Start();
        var player = car.GetComponentInChildren<Player>();
        // Must be set before the first frame, because Start copies it into the current health.
        player.healthPoint = 4; // as the prefab could set it; read at Start
        Host.Frame();
        var head = player.transform.Find("Head");
        var bar = GameObject.Find("Health Bar").transform.Find("Bar").GetComponent<Image>().rectTransform;

        // Two bodies are sent at the head at once, a fast one from the right at 12 and a slow one
        // from the left at 4, yet health drops only from 4 to 3.
        var fast = Hitter(16, head.position + new Vector3(0.5f, 0), new Vector2(-12, 0));
        var slow = Hitter(9, head.position + new Vector3(-0.5f, 0), new Vector2(4, 0));
        Host.Frame(6);
        Assert.Equal(3, player.currentHealthPoint);
        // Each lost point shrinks the bar by 46 and shifts it by half that, so its left edge stays
        // put: one point gives (-46, -23) and three points give (-138, -69).
        Assert.Equal((new Vector2(-46, 0), new Vector2(-23, 0)), (bar.sizeDelta, bar.anchoredPosition));
        Object.Destroy(fast);
        Object.Destroy(slow);

        // Flipped over, two frames take health from 3 to 1, one point each for the head and the
        // torso touching the road.
        car.transform.rotation = Quaternion.Euler(0, 0, 180); // upside down: head and torso on the road
        Host.Frame(2);
        Assert.Equal(1, player.currentHealthPoint);
        Assert.Equal((new Vector2(-138, 0), new Vector2(-69, 0)), (bar.sizeDelta, bar.anchoredPosition));
        Assert.False(Ui("Panel Level Complete").activeSelf);

        car.transform.rotation = Quaternion.identity;
        Host.Frame(2);
        // On the last point, health reaches 0 and the completion panel opens with the death
        // message.
        Hitter(10, head.position + new Vector3(0.5f, 0), new Vector2(-12, 0));
        Host.Frame(6);
        Assert.Equal(0, player.currentHealthPoint);
        Assert.True(Ui("Panel Level Complete").activeSelf);
        Assert.Equal("你已经死了", Text("Panel Level Complete/txt Message"));

        // The message is blanked so that a second death report would be seen; health keeps falling
        // to -2 below, but the text stays empty.
        Ui("Panel Level Complete/txt Message").GetComponent<Text>().text = "";
        car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Host.Frame(2);
        Assert.Equal(-2, player.currentHealthPoint);
        Assert.Equal("", Text("Panel Level Complete/txt Message"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ActivatorHidesWhatIsInItsBoxUntilTheCarDrivesIn()
    {
        var car = Start();
        var box = GameObject.Find("Activator").transform.position.x;
        var inside = new[] { GameObject.Find("Enemy"), GameObject.Find("Destructable Obstacle"), GameObject.Find("Tower") };
        // The enemy and the obstacle are moved into the activator's box, beside the tower already
        // there.
        inside[0].transform.position = new Vector3(box - 6, 1.25f);
        inside[1].transform.position = new Vector3(box - 3, 1.5f);
        Host.Frame();
        // Everything is still active after the first frame and turned off after the second, so the
        // activator hides its contents one frame in.
        Assert.All(inside, o => Assert.True(o.activeSelf));
        Host.Frame();
        Assert.All(inside, o => Assert.False(o.activeSelf));

        // The car is placed 9 units left of the box centre, so its parts reach into the box and
        // everything in it turns back on.
        Put(car, box - 9);
        Host.Frame();
        Assert.All(inside, o => Assert.True(o.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CinematicTriggerFramesCarAndTriggerThenPansToTheCar()
    {
        var car = Start();
        Host.Frame();
        var trigger = GameObject.Find("Cinematic Trigger");
        var groupCam = Vcam("CM Trigger Group");
        var group = Find<CinemachineTargetGroup>("Target Trigger Group");
        // At 1.5 units left of the trigger, the body and the front wheel are inside it.
        Put(car, trigger.transform.position.x - 1.5f); // body and front wheel enter
        Host.Frame();
        // The group frames the car with radius 50 and the trigger with radius 30, raises the group
        // camera to 18 with a 0.38 blend, and slows time below 1.
        Assert.Equal((car.transform, 50f, trigger.transform, 30f), (group.m_Targets[0].target, group.m_Targets[0].radius, group.m_Targets[1].target, group.m_Targets[1].radius));
        Assert.Equal((18, 0.38f), (groupCam.Priority, Blend));
        Assert.True(Time.timeScale < 1);

        int frames = 0;
        while (group.m_Targets[0].radius != 10 && frames++ < 400) Host.Frame();
        Assert.Equal((10f, 10f), (group.m_Targets[0].radius, group.m_Targets[1].radius));
        float x = trigger.transform.position.x;
        Host.Frame(5);
        // Once the radii are 10, the trigger itself moves left toward the car.
        Assert.True(trigger.transform.position.x < x);
        Assert.Equal(18, groupCam.Priority);
        // A car part entering again during the pan starts nothing more.
        trigger.SendMessage("OnTriggerEnter2D", car.transform.Find("Body").GetComponent<Collider2D>());
        Assert.Equal((10f, 10f), (group.m_Targets[0].radius, group.m_Targets[1].radius));

        Put(car, trigger.transform.position.x - 0.8f);
        Host.Frame();
        // Moving the car to 0.8 left of the trigger ends the shot: the priority falls to 5, the
        // blend becomes 1.9, and the trigger's collider is switched off.
        Assert.Equal((5, 1.9f, false), (groupCam.Priority, Blend, trigger.GetComponent<BoxCollider2D>().enabled));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CarDestroyerRemovesAWholeCarAndAPreview()
    {
        var car = Start();
        Host.Frame();
        float x = GameObject.Find("Car Destroyer").transform.position.x;
        // A preview starts 3 units right of the destroyer and is thrown left at 20; after 10
        // frames it is gone while the real car remains.
        var preview = Object.Instantiate(car.GetPreview(), new Vector3(x + 3, 1), Quaternion.identity);
        var parts = car.GetComponentsInChildren<Collider2D>();
        Host.Frame();
        // The checks use UnityEngine.Object's bool conversion, which is false once an object has
        // been destroyed.
        Assert.True(preview);
        preview.GetComponent<Rigidbody2D>().velocity = new Vector2(-20, 0);
        Host.Frame(10);
        Assert.False(preview);
        Assert.True(car);

        Put(car, x - 1.8f);
        Host.Frame();
        // A single touch must remove the car, every collider it had, and its Player.
        Assert.False(car);
        Assert.All(parts, p => Assert.False(p));
        Assert.Null(Object.FindObjectOfType<Player>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundLauncherStartsTheEngineOnceForTheCarAndClangsForAPreview()
    {
        var car = Start();
        Host.Frame();
        var launcher = GameObject.Find("Sound Launcher").transform;
        // Finds the car's audio sources playing the first sound set's start clip; one new source
        // appears each time the engine is started.
        AudioSource[] Starts() => car.GetComponentsInChildren<AudioSource>().Where(s => s.clip && s.clip.name == "Start 1").ToArray();
        Assert.Empty(Starts());

        Put(car, launcher.position.x - 1.8f); // the front wheel
        Host.Frame();
        Assert.Single(Starts());
        Assert.True(Starts()[0].isPlaying);
        Put(car, launcher.position.x - 1); // the body
        Host.Frame();
        // The body entering after the front wheel must not start the engine a second time.
        Assert.Single(Starts());

        Put(car, 0);
        // With the car moved away, a preview thrown left at 30 from 2 units right of the launcher
        // gets the clang instead, and the car gets no new start.
        Object.Instantiate(car.GetPreview(), launcher.position + new Vector3(2, 0), Quaternion.identity).GetComponent<Rigidbody2D>().velocity = new Vector2(-30, 0);
        Host.Frame(3);
        Assert.Single(Starts());
        var clang = launcher.GetComponentsInChildren<AudioSource>().Single();
        Assert.Equal(("Hit", true), (clang.clip.name, clang.isPlaying));
        Assert.Empty(Host.Errors);
    }
}
