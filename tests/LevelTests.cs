/*
 * Runs a map scene after the garage and checks the driving loop: which map and car are loaded, the
 * camera intro and its skip, the gas, brake and rotate controls, fuel and distance on the HUD, the
 * level-complete reward, pause and restart, slow motion and the language switch. Play loads the
 * garage for one frame first, then overwrites the saved car index, loads the map and returns the
 * spawned Car. The expected numbers take one frame as 1/60 s, so 30 frames are half a second.
 * Every test also requires Host.Errors to stay empty.
 */
using System.Globalization;
using System.Linq;
using Cinemachine;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>
/// The map's jobs, played through the map scenes as the example builds them: the garage (scene 0) first,
/// as the program starts, then the map. The car spawns at (0, 1), the finish stands at x = 400.
/// </summary>
public class LevelTests
{
    /// <summary>The garage, then the map with the given saved car (the garage's own car saves its index as it starts).</summary>
    static Car Play(string map = "Map_1", int savedCar = 0)
    {
        // The garage runs one frame first because it saves its own car index as it starts. An
        // index set before that would be overwritten.
        Scenes.Load("Garage");
        Host.Frame();
        Garage.indexCurrentCar = savedCar;
        Scenes.Load(map);
        Host.Frame();
        return Object.FindObjectOfType<Car>();
    }

    static CinemachineVirtualCamera Vcam(string name) => GameObject.Find(name).GetComponent<CinemachineVirtualCamera>();
    /// <summary>
    /// Single after Distinct throws unless every wheel joint has the same motor speed, so each read
    /// also checks that the wheels agree.
    /// </summary>
    static float Motor(Car car) => car.GetComponents<WheelJoint2D>().Select(j => j.motor.motorSpeed).Distinct().Single();

    [Fact]
    public void GoLoadsTheSelectedMap()
    {
        World.Fresh();
        Scenes.Register();
        // currentMap is zero-based: 1 loads Map_2 and 2 loads Map_3.
        Maps.currentMap = 1;
        Scenes.Load("Garage");
        Click("Btn Go");
        Assert.Equal("Map_2", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<LevelManager>());

        Maps.currentMap = 2;
        Scenes.Load("Garage");
        Click("Btn Go");
        Assert.Equal("Map_3", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LevelStartSpawnsTheSavedCarWithItsStagesAndEngineSound()
    {
        World.Fresh();
        Scenes.Register();
        // Stages are seeded for Car_2 only, and every part not listed stays unset at 0.
        foreach (var (part, stage) in new[] { ("engine", 2), ("transmission", 2), ("fuel", 4), ("armor", 1) })
        {
            PlayerPrefs.SetInt("Car_2" + part, stage);
        }
        var car = Play("Map_1", 1);
        Assert.Equal("Car_2(Clone)", car.name);
        Assert.True(car.engine.activeSelf);
        // At engine stage 2, only the first of the engine's three children is active.
        Assert.Equal(new[] { true, false, false }, car.engine.transform.Cast<Transform>().Select(k => k.gameObject.activeSelf));
        // Transmission stage 2 gives a maxSpeed of −6750, negative like the motor speeds. Fuel
        // stage 4 gives 80 units.
        Assert.Equal(-6750f, car.maxSpeed);
        Assert.Equal(80f, car.fuelAmount, 3);
        Assert.Equal(new[] { true, false }, car.armors.Select(a => a.activeSelf));
        Assert.False(car.weapons[0].activeSelf);
        // The engine sound set is chosen per car, and Car_2 idles on "Idle 2".
        Assert.Equal("Idle 2", car.GetComponentInChildren<CarSound>().soundSet.idleEngine.name);
        // Car_2's saw: its handler turns it through the holder's joint; its first hit on a downed enemy's limb sounds.
        var saw = car.transform.Find("Saw Holder/Saw");
        var enemy = GameObject.Find("Enemy").GetComponent<Enemy>();
        // The enemy is downed first and the saw is then moved onto its hip. Within two frames
        // exactly one saw sound holder exists.
        enemy.Destruction();
        saw.position = enemy.hip.position;
        Host.Frame(2);
        Assert.Single(saw.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "Saw");

        // With sound turned off before the load, the car spawns without a CarSound.
        SoundsManager.enabled = false;
        Scenes.Load("Map_1");
        Host.Frame();
        Assert.NotNull(Object.FindObjectOfType<Car>());
        Assert.Null(Object.FindObjectOfType<CarSound>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheTextCarDrivesWhenTheSavedIndexIsTheCarCountAndSpeaksAfterThreeSeconds()
    {
        World.Fresh();
        Scenes.Register();
        // Index 2 equals the count of the two cars, which selects the text car. It shows "TEXT"
        // 170 frames in and its reply by frame 182, about three seconds.
        var text = Play("Map_1", 2).GetComponent<TextMeshPro>();
        Assert.Equal("Textox(Clone)", text.name);
        Host.Frame(170);
        Assert.Equal("TEXT", text.text);
        Host.Frame(12);
        Assert.StartsWith("什么?您想使用文本", text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FollowIntroShowsTheEnemyCarThenBlendsBackAndShowsTheHud()
    {
        World.Fresh();
        Scenes.Register();
        Play();
        // The intro state is localized panel texts, the skip panel up, the HUD hidden, and the
        // enemy camera live at priority 12.
        Assert.Equal(("燃料耗尽", "主菜单", "点击跳过"), (Text("Panel Level Complete/txt Message"), Text("Panel Level Complete/Btn Garage/Text"), Text("Panel Tap to Skip/txt Tap to Skip")));
        var hud = Ui("HUD");
        Assert.True(Ui("Panel Tap to Skip").activeSelf);
        Assert.False(hud.activeSelf);
        var enemyCam = Vcam("CM Enemy Car");
        var brain = Camera.main.GetComponent<CinemachineBrain>();
        Assert.Equal(12, enemyCam.Priority);
        Assert.Same(enemyCam, brain.ActiveVirtualCamera);

        int frames = 0;
        // The enemy camera holds for 168 or 169 frames, about 2.8 s, before its priority drops.
        for (; enemyCam.Priority == 12; frames++) Host.Frame();
        Assert.InRange(frames, 168, 169);
        // Dropping to 9 hands the brain over to CM Main, with the default blend set to 1.9 s for
        // that change.
        Assert.Equal((9, 1.9f), (enemyCam.Priority, brain.m_DefaultBlend.m_Time));
        Assert.Same(Vcam("CM Main"), brain.ActiveVirtualCamera);
        float weight;
        do
        {
            Assert.False(hud.activeSelf);
            // The last blend weight read before the HUD appears must lie between 0.9 and 0.92, so
            // the HUD comes on near the end of the blend, not at its start.
            weight = brain.ActiveBlend.BlendWeight;
            Host.Frame();
        } while (!hud.activeSelf);
        Assert.True(weight > 0.9f && weight < 0.92f, "blend " + weight);
        Assert.False(Ui("Panel Tap to Skip").activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkipEndsTheIntroAtOnceAndKeyFTurnsTheIntroOff()
    {
        World.Fresh();
        Scenes.Register();
        Play();
        // Skip does at once what the end of the intro does: HUD on, panel off, priority 9 and the
        // 1.9 s blend to CM Main.
        Click("Panel Tap to Skip");
        Assert.False(Ui("Panel Tap to Skip").activeSelf);
        Assert.True(Ui("HUD").activeSelf);
        Assert.Equal((9, 1.9f), (Vcam("CM Enemy Car").Priority, Camera.main.GetComponent<CinemachineBrain>().m_DefaultBlend.m_Time));
        Assert.Same(Vcam("CM Main"), Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera);

        // F turns off the static BehaviorCamera.follow, which lasts across the reload. The next
        // map therefore starts without the intro: HUD shown, panel hidden, enemy camera already at
        // 9.
        Key(KeyCode.F);
        Assert.False(BehaviorCamera.follow);
        Scenes.Load("Map_1");
        Host.Frame();
        Assert.True(Ui("HUD").activeSelf);
        Assert.False(Ui("Panel Tap to Skip").activeSelf);
        Assert.Equal("Out of fuel", Text("Panel Level Complete/txt Message"));
        Assert.Equal(9, Vcam("CM Enemy Car").Priority);
        // A second F turns follow back on, so later loads show the intro again.
        Key(KeyCode.F);
        Assert.True(BehaviorCamera.follow);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GasAndBrakeDriveTheWheelMotorsBurnFuelAndZoomTheCamera()
    {
        World.Fresh();
        Scenes.Register();
        var car = Play();
        Click("Panel Tap to Skip");
        float fuel = car.fuelAmount;
        // Gas from the button alone gives half of the −800 push, so −400 reaches the motors, and
        // 30 frames burn 0.05 fuel.
        Buttons.Press("Btn Gas", "down");
        Host.Frame(30);
        Assert.Equal(-800f / 2, Motor(car), 2);
        Assert.Equal(fuel - 0.1f / 2, car.fuelAmount, 4);
        // Key G gives gas a second time in the frame.
        Host.Hold(KeyCode.G);
        Host.Frame(30);
        // With both inputs the motor reaches −400 − 800 = −1200. The next 30 frames burn 0.1,
        // twice the button-only rate, for 0.15 in all.
        Assert.Equal(-400f - 800, Motor(car), 2);
        Assert.Equal(fuel - 0.15f, car.fuelAmount, 4);

        // Held at maxSpeed, the car runs at a steady speed and the main camera's size follows it.
        car.maxSpeed = -1000;
        Host.Frame(30);
        Host.Release(KeyCode.G);
        Buttons.Press("Btn Gas", "up");
        Assert.Equal(-1000f, Motor(car));
        float speed = car.GetComponent<Rigidbody2D>().velocity.magnitude;
        // A motor speed of −1000 in degrees per second, turned into radians and multiplied by 0.5,
        // gives about 8.727 units per second. The camera size is then 9 + 7 × 8.727 / 40 ≈ 10.53.
        Assert.Equal(1000 * Mathf.Deg2Rad * 0.5f, speed, 3);
        Assert.Equal(9 + 7 * speed / 40, Vcam("CM Main").m_Lens.OrthographicSize, 3);

        Host.Frame(6);
        // With gas released, the motor eases back by 300 over 6 frames: −1000 becomes −700.
        Assert.Equal(-1000f + 3000f / 10, Motor(car), 2);
        Click("Btn Brake", "down");
        // A brake press adds 250 at once, giving −450.
        Assert.Equal(-700f + 250, Motor(car), 2);
        Host.Frame(10);
        // Ten frames of braking bring the motor to 0.
        Assert.Equal(0f, Motor(car));
        Buttons.Press("Btn Brake", "up");
        Buttons.Press("Btn Gas", "down");
        Host.Frame(30);
        Buttons.Press("Btn Gas", "up");
        Key(KeyCode.B);
        // This is traced as −400 after the gas, plus 2 × 50 after its release, plus 200 for the B
        // press: −100.
        Assert.Equal(-400f + 2 * 50 + 200, Motor(car), 2);
        Host.Hold(KeyCode.B);
        Host.Frame(5);
        // Holding B keeps braking, and five frames bring the motor to 0.
        Assert.Equal(0f, Motor(car));

        // Uphill, the slope term takes from the push: 9.8 × π × 10/180 × 80 at 10 degrees.
        car.transform.rotation = Quaternion.Euler(0, 0, 10);
        Host.Release(KeyCode.B);
        Host.Frame(2);
        Buttons.Press("Btn Gas", "down");
        Host.Frame(30);
        // 9.8 × π × 10/180 × 80 ≈ 136.8. With button-only gas this gives −(800 − 136.8) / 2 ≈
        // −331.6.
        Assert.Equal(-(800 - 9.8f * Mathf.PI * 10 / 180 * 80) / 2, Motor(car), 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RotateButtonsSpinTheCarUpToHalfItsMassAndCutTheSpinOnRelease()
    {
        World.Fresh();
        Scenes.Register();
        var car = Play();
        Click("Panel Tap to Skip");
        var body = car.GetComponent<Rigidbody2D>();
        // The spin cap is half the car's total mass, compared directly with angularVelocity in
        // degrees per second.
        float cap = car.GetTotalMass() / 2f;
        Click("Btn Rotate Left", "down");
        Host.Frame(60);
        float spin = body.angularVelocity;
        // Sixty frames reach the cap, with a small overshoot allowed. Releasing cuts the spin to a
        // tenth within the same call.
        Assert.InRange(spin, cap - 0.1f, cap + 1.5f);
        Buttons.Press("Btn Rotate Left", "up");
        Assert.Equal(spin / 10, body.angularVelocity, 4);

        Click("Btn Rotate Right", "down");
        Host.Frame(90);
        // The right button mirrors this with a negative cap. Ten frames after release, the spin
        // lies between zero and a tenth of the cap.
        Assert.InRange(body.angularVelocity, -cap - 1.5f, -cap + 0.1f);
        Buttons.Press("Btn Rotate Right", "up");
        Host.Frame(10);
        Assert.InRange(body.angularVelocity, -cap / 10 - 0.2f, 0);

        // Both pressed, then both let go: no torque is left on.
        Click("Btn Rotate Left", "down");
        Click("Btn Rotate Right", "down");
        Buttons.Press("Btn Rotate Left", "up");
        Buttons.Press("Btn Rotate Right", "up");
        Host.Frame();
        // The spin is zeroed after both releases, so any torque left on would move it away from 0
        // within the ten frames.
        body.angularVelocity = 0;
        Host.Frame(10);
        Assert.Equal(0, body.angularVelocity);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FuelArrowAndPathBarFollowTheCar()
    {
        World.Fresh();
        Scenes.Register();
        var car = Play();
        var arrow = Ui("Fuel Gauge/Arrow").transform;
        var gauge = Ui("Fuel Gauge").GetComponent<Animator>();
        float full = car.fuelAmount;
        Host.Frame();
        // The arrow angle is linear in the fuel fraction, 235° when full and 20° when empty, so
        // half fuel gives (20 + 235) / 2 = 127.5°.
        Assert.Equal(235f, arrow.localEulerAngles.z, 2);
        car.fuelAmount = full / 2;
        Host.Frame();
        Assert.Equal((20 + 235) / 2f, arrow.localEulerAngles.z, 2);
        car.fuelAmount = full * 0.071f;
        Host.Frame();
        // The gauge's Empty trigger is set below 7% of full fuel: 7.1% does not set it and 6.9%
        // does.
        Assert.DoesNotContain("Empty", gauge.Triggers);
        car.fuelAmount = full * 0.069f;
        Host.Frame();
        Assert.Contains("Empty", gauge.Triggers);

        var path = Ui("Path Bar").GetComponent<Slider>();
        // The path bar runs from 0 to MapScene.Finish, and its value follows the car's x, so
        // moving the car 30 units reads 30.
        Assert.Equal(MapScene.Finish, path.maxValue, 3);
        Assert.Equal(0f, path.value, 3);
        car.transform.position += new Vector3(30, 0);
        Host.Frame();
        Assert.Equal(30f, path.value, 3);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(0, 44)]
    [InlineData(2, 4)]
    public void OutOfFuelOpensTheLevelCompletePanelOnceAndPaysTheReward(int savedCar, int reward)
    {
        World.Fresh();
        Scenes.Register();
        // Coins start at 100 so that the payout can be measured against it.
        UI.currentCoins = 100;
        var car = Play("Map_1", savedCar);
        Click("Panel Tap to Skip");
        Click("Btn Gas", "down");
        Host.Frame(60);
        (UI.ui.countShotDown, UI.ui.countDamagedPart) = (3, 20);
        car.fuelAmount = 0;
        Host.Frame();
        // The panel does not open on the frame fuel reaches 0, but it does within the next ten.
        Assert.False(Ui("Panel Level Complete").activeSelf);
        Host.Frame(10);
        Assert.True(Ui("Panel Level Complete").activeSelf);
        Assert.Equal(new[] { "共击败敌人3", "- 24", "- 20", "奖励 - " + reward },
            new[] { "txt Downed Enemies", "txt Coins By Downed", "txt Coins By Damage", "txt Earned" }.Select(t => Text("Panel Level Complete/" + t)));
        Assert.Equal(100 + reward, UI.currentCoins);
        // Opening the panel releases gas and hides the HUD. Thirty more frames add no second
        // payment.
        Assert.False(InputController.gas);
        Assert.False(Ui("HUD").activeSelf);
        Host.Frame(30);
        Assert.Equal(100 + reward, UI.currentCoins);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseResumeRestartAndLeaveTheMap()
    {
        World.Fresh();
        Scenes.Register();
        Play("Map_2");
        Click("Panel Tap to Skip");
        Click("Btn Pause");
        // Pause sets timeScale to 0.001, not to 0.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.True(Ui("Panel Pause").activeSelf);
        Click("Btn Resume");
        // Resume restores a timeScale of 1 and the 0.02 fixed step.
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.False(Ui("Panel Pause").activeSelf);

        var ui = UI.ui;
        Click("Btn Pause");
        Click("Btn Restart");
        Assert.Equal("Map_2", SceneManager.GetActiveScene().name);
        // Restart reloads Map_2 with time back to normal. The old UI instance is destroyed, which
        // Unity's == null reports as null.
        Assert.True(ui == null);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));

        Host.Frame();
        // ShowLevelComplete is called directly so that its garage button can be reached.
        UI.ShowLevelComplete();
        Click("Btn Garage");
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);

        Scenes.Load("Map_3");
        Host.Frame();
        Key(KeyCode.R);
        // R goes back to build index 0, the garage.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SlowMotionRunsAtAnEighthWithoutStackingAndEndsAfterAFewTenthsOfGameTime()
    {
        World.Fresh();
        Scenes.Register();
        Play();
        Assert.Equal((1f, 0.02f), (SlowMoManager.normalTime, SlowMoManager.normalDeltaTime));
        // Two starts still give one eighth of normal time and step, not one sixty-fourth.
        SlowMoManager.StartSlowMo();
        SlowMoManager.StartSlowMo();
        Assert.Equal((1f / 8, 0.02f / 8), (Time.timeScale, Time.fixedDeltaTime));
        float start = Time.time;
        // Frames run until time is restored. At an eighth of 1/60 s, each frame adds 1/480 s of
        // game time, which is the extra allowed on the 0.38 s bound.
        for (int i = 0; i < 200 && Time.timeScale < 1; i++) Host.Frame();
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.InRange(Time.time - start, 0.18f, 0.38f + 1 / 480f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RussianSystemLanguageFitsTheTextsAndEnglishKeepsTheScenes()
    {
        World.Fresh();
        Scenes.Register();
        // CurrentCulture decides the language as the map loads. The saved culture is put back in
        // finally so that later tests keep their own.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            Play();
            // Russian sets Language.rus and swaps the HUD texts, the hint and the world-space
            // start sign.
            Assert.True(Language.rus);
            Assert.Equal("Дистанция", Text("txt Distance"));
            Assert.Equal("Жми газ", Ui("txt Hint").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Старт", GameObject.Find("Sign Start").GetComponent<TextMeshPro>().text);

            // With English at the reload the flag is cleared and the scene's English texts return.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Scenes.Load("Map_1");
            Host.Frame();
            Assert.False(Language.rus);
            Assert.Equal("Distance", Text("txt Distance"));
            Assert.Equal("Hold gas", Ui("txt Hint").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("Start", GameObject.Find("Sign Start").GetComponent<TextMeshPro>().text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Empty(Host.Errors);
    }
}
