/*
 * Drives the Garage scene end to end and checks what it leaves behind: the car on the platform,
 * the upgrade prices and stages kept in PlayerPrefs, the part settings on the spawned car, the map
 * panel and the settings buttons. Every test begins with Start, which resets the world, lets a
 * callback seed saved values before the scene loads, then lets 120 frames pass so the intro slide
 * is over. Input goes through Click and Key, and results are read back through Price, Icon, Centre
 * and UI paths in the scene. Each test ends by requiring Host.Errors to be empty, so any error
 * logged during the run fails it.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>The garage's jobs, each played through the Garage scene as the example builds it.</summary>
public class GarageTests
{
    /// <summary>
    /// The order matters: the callback runs after World.Fresh, so nothing the reset does comes
    /// after the seeding. It also runs before the Garage scene loads, so the scene reads the seeded
    /// PlayerPrefs as it starts. The 120 frames let the intro preview leave and the car settle on
    /// the launcher.
    /// </summary>
    static void Start(Action saved = null)
    {
        World.Fresh();
        saved?.Invoke();
        Scenes.Register();
        Scenes.Load("Garage");
        Host.Frame(120);
    }

    /// <summary>
    /// Price labels are compared as text, so a maxed part is matched by its label and not by a
    /// number.
    /// </summary>
    static string Price(string part) => Text("Panel Upgrade/Btn " + part + "/txt Price");
    static Sprite Icon(string path) => Ui(path).GetComponent<Image>().sprite;

    /// <summary>The car (or preview, or text car) standing at the centre of the platform.</summary>
    static GameObject Centre() => Object.FindObjectsOfType<Rigidbody2D>().Single(b => b.transform.parent == null && Mathf.Abs(b.transform.position.x) < 0.1f).gameObject;

    [Fact]
    public void StartSpawnsTheSavedCarAndSlidesItInBehindThePreviews()
    {
        Start();
        var car = Centre();
        // With nothing saved, the selected index is 0, so Car_1 is spawned.
        Assert.Equal("Car_1(Clone)", car.name);
        // The intro preview ended at the right side; the car, come to rest on the sound launcher, started its engine once.
        Assert.Null(GameObject.Find("Car_2 Preview(Clone)"));
        // Single checks that the start clip was added exactly once, not once for every frame the
        // car stood on the launcher.
        Assert.Single(car.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "Start 1");
        Assert.All(car.GetComponentsInChildren<Rigidbody2D>(), b => Assert.True(b.simulated));
        // With no saved settings, the blood icon is black and the sound cross-out stays hidden,
        // because sound is on.
        Assert.Equal("Blood Black", Icon("Btn Blood").name);
        Assert.False(Ui("Btn Sound/Cross Out").GetComponent<Image>().enabled);

        // A second load of the same scene, without World.Fresh, must bring the car to (0, 1.5)
        // within 40 frames and log nothing.
        Scenes.Load("Garage");
        Host.Frame(40);
        Assert.Equal(new Vector3(0, 1.5f), Object.FindObjectOfType<Car>().transform.position);
        Assert.Empty(Host.Errors);

        // curCar 1 selects the second car, and the cars string marks both entries True, so the
        // second car is unlocked.
        Start(() => { PlayerPrefs.SetInt("curCar", 1); PlayerPrefs.SetString("cars", "True;True;"); });
        Assert.Equal("Car_2(Clone)", Centre().name);
        Assert.Null(GameObject.Find("Car_2 Preview(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ArrowsSwitchToTheNextCarItsPreviewOrTheTextCar()
    {
        // Car_2's engine is seeded at stage 2 and Car_1's is left unset. The engine price runs 50
        // × (stage + 1), so it reads 50 for Car_1 and 150 after switching to Car_2.
        Start(() => { PlayerPrefs.SetString("cars", "True;True;"); PlayerPrefs.SetInt("Car_2engine", 2); });
        Assert.Equal("50", Price("Engine"));
        // The 90 frames after the key let the slide-out and slide-in finish before Centre looks
        // for a single body at x = 0.
        Key(KeyCode.RightArrow, 90);
        Assert.Equal("Car_2(Clone)", Centre().name);
        Assert.Equal("150", Price("Engine"));
        Key(KeyCode.RightArrow, 90);
        // The text car, Textox, comes after the last car, and the left arrow goes back along the
        // same order.
        Assert.Equal("Textox(Clone)", Centre().name);
        Key(KeyCode.LeftArrow, 90);
        Assert.Equal("Car_2(Clone)", Centre().name);
        Assert.Empty(Host.Errors);

        // On a fresh save only Car_1 is unlocked. The right button therefore brings in Car_2's
        // preview instead of the car, and the sound launcher plays its clang once.
        Start();
        Click("Btn Right", after: 90);
        Assert.Equal("Car_2 Preview(Clone)", Centre().name);
        Assert.Single(GameObject.Find("Sound Launcher").GetComponentsInChildren<AudioSource>(), s => s.clip.name == "Clang");
        Key(KeyCode.LeftArrow, 90);
        Assert.Equal("Car_1(Clone)", Centre().name);
        // What slid out ended at the sides: one car is left.
        Assert.Single(Object.FindObjectsOfType<Rigidbody2D>(), b => b.transform.parent == null);
        Assert.Empty(Host.Errors);
    }

    static readonly string[] Parts = { "Engine", "Stabs", "Transmission", "FuelTank", "Armor", "Weapon", "Wheel" };

    [Fact]
    public void EachUpgradeTakesItsPriceRaisesTheSavedStageAndAppliesIt()
    {
        Start();
        // Before P is pressed, the engine click stores no stage key. After P the coins stand at
        // 1800, the amount the sum below starts from.
        Click("Btn Engine");
        Assert.False(PlayerPrefs.HasKey("Car_1engine"));
        Key(KeyCode.P);
        var car = Centre().GetComponent<Car>();
        var prices = Parts.Select(p => int.Parse(Price(p))).ToArray();
        // These are the stage-0 prices in Parts order, and they add up to 758.
        Assert.Equal(new[] { 50, 60, 88, 50, 110, 300, 100 }, prices);
        foreach (var part in Parts) Click("Btn " + part);
        // Each part is bought once, so 1800 − 758 = 1042 coins remain.
        Assert.Equal(1800 - prices.Sum(), UI.currentCoins);
        // The stage keys are the car name plus a per-part suffix that differs from the button
        // name, for example FuelTank → fuel and Wheel → wheels.
        Assert.All(new[] { "engine", "stabs", "transmission", "fuel", "armor", "weapon", "wheels" }, k => Assert.Equal(1, PlayerPrefs.GetInt("Car_1" + k)));
        // At stage 1 each price doubles (50 → 100, 88 → 176). The weapon has only one stage, so it
        // now shows the maxed label instead of a price.
        Assert.Equal(new[] { "100", "120", "176", "100", "220", "最大", "200" }, Parts.Select(Price));

        // The car was taken before the purchases, so each stage is applied to the car already
        // spawned. acceleration is private and is read by reflection.
        Assert.True(car.engine.activeSelf);
        Assert.Equal(1.1f, car.engine.transform.localScale.x, 3);
        Assert.Equal(1133f, (float)typeof(Car).GetField("acceleration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(car));
        Assert.All(car.GetComponents<WheelJoint2D>(), j => Assert.Equal(3.135f, j.suspension.frequency, 3));
        Assert.Equal(-5875f, car.maxSpeed);
        Assert.True(car.fuelTank.activeSelf);
        Assert.Equal(new[] { true, false }, car.armors.Select(a => a.activeSelf));
        Assert.True(car.weapons[0].activeSelf);
        Assert.All(car.GetComponentsInChildren<Wheel>(), w => Assert.Equal(("Wheel 1", 0.55f), (w.GetComponent<SpriteRenderer>().sprite.name, w.GetComponent<CircleCollider2D>().radius)));
        Click("Btn FuelTank"); // the tank is shown at stage 1 but measured from stage 2 (see FuelTank.SetSettings)
        Assert.Equal((55f, 1.125f), (car.fuelAmount, car.fuelTank.transform.localScale.x));

        int coins = UI.currentCoins;
        // With the weapon maxed, a click changes neither the coins nor the stored stage.
        Click("Btn Weapon");
        Assert.Equal((coins, 1), (UI.currentCoins, PlayerPrefs.GetInt("Car_1weapon")));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MaxingAllPartsUnlocksTheNextCarForGood()
    {
        Start();
        // 100000 coins cover every stage. The unlock icon must stay hidden until the last part is
        // maxed.
        UI.currentCoins = 100000;
        foreach (var part in Parts)
        {
            Assert.False(Ui("Icon Unlock").activeSelf);
            while (Price(part) != "最大") Click("Btn " + part);
        }
        Assert.True(Ui("Icon Unlock").activeSelf);
        // The unlock is written to PlayerPrefs at once and read back into Garage.unlockCars after
        // a reload.
        Assert.Equal("True;True;", PlayerPrefs.GetString("cars"));
        Scenes.Load("Garage");
        Host.Frame(2);
        Assert.True(Garage.unlockCars[1]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpgradingTheTextCarAnswersInText()
    {
        Start();
        // Two right presses reach the text car, and P supplies the coins for the upgrade.
        Key(KeyCode.RightArrow, 90);
        Key(KeyCode.RightArrow, 90);
        Key(KeyCode.P);
        var text = Centre().GetComponent<TextMeshPro>();
        // The text car answers the click in two steps: within 15 frames it shows "TEXT", and five
        // frames later it shows a localized reply.
        Click("Btn Engine", after: 15);
        Assert.Equal("TEXT", text.text);
        Host.Frame(5);
        Assert.StartsWith("你是认真的吗", text.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MapPanelShowsTheMapsAndBuysTheNextOnceTheFirstIsCompleted()
    {
        Start();
        Key(KeyCode.P);
        // The map panel takes the place of the upgrade panel. The row path is shared by the three
        // map buttons.
        Click("Btn Maps");
        Assert.Equal((true, false), (Ui("Panel Maps").activeSelf, Ui("Panel Upgrade").activeSelf));
        const string row = "Panel Maps/Vertical Group/Horizontal Group/";
        Assert.Equal(new[] { "第一关", "第二关", "第三关" }, new[] { "Btn Map", "Btn Map (1)", "Btn Map (2)" }.Select(b => Text(row + b + "/txt Title Map")));
        Assert.False(Ui(row + "Btn Map Coming Soon").activeSelf);
        Assert.Equal((true, false), (Ui(row + "Btn Map/Selected Border").activeSelf, Ui(row + "Btn Map (1)/Selected Border").activeSelf));
        // While map 0 is not completed, map 1 shows a text in its price slot, and a click neither
        // takes coins nor saves curMap.
        Assert.Equal("完成关卡 1", Text(row + "Btn Map (1)/txt Price"));
        Click("Btn Map (1)");
        Assert.Equal((1800, false), (UI.currentCoins, PlayerPrefs.HasKey("curMap")));

        // Completing map 0 and reloading makes map 1 buyable for 300. At 299 coins the player is
        // one short, so nothing changes.
        Maps.Completed(0);
        UI.currentCoins = 299;
        Scenes.Load("Garage");
        Host.Frame(2);
        Click("Btn Maps");
        Assert.Equal("300", Text(row + "Btn Map (1)/txt Price"));
        Click("Btn Map (1)");
        Assert.Equal((299, false), (UI.currentCoins, PlayerPrefs.HasKey("curMap")));
        UI.currentCoins = 1000;
        // At 1000 coins the purchase takes 300 and saves map 1 as curMap. The maps string keeps
        // one entry per map with '*'-separated fields, and the selection border moves to the
        // bought map.
        Click("Btn Map (1)");
        Assert.Equal((700, 1), (UI.currentCoins, PlayerPrefs.GetInt("curMap")));
        Assert.Equal("0*True*True;0*True*False;0*False*False;", PlayerPrefs.GetString("maps"));
        Assert.Equal((false, true), (Ui(row + "Btn Map/Selected Border").activeSelf, Ui(row + "Btn Map (1)/Selected Border").activeSelf));

        // Back on the upgrade panel, the maps icon shows the sprite of the selected map.
        Click("Btn Garage");
        Assert.Equal((false, true), (Ui("Panel Maps").activeSelf, Ui("Panel Upgrade").activeSelf));
        Assert.Equal("Map 2", Icon("Icon Maps").name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsButtonsAndKeys()
    {
        // colorBlood 1 shows the red icon, and a click stores 0 and shows black.
        Start(() => PlayerPrefs.SetInt("colorBlood", 1));
        Assert.Equal("Blood Red", Icon("Btn Blood").name);
        Click("Btn Blood");
        Assert.Equal((0, "Blood Black"), (PlayerPrefs.GetInt("colorBlood"), Icon("Btn Blood").name));

        var cross = Ui("Btn Sound/Cross Out").GetComponent<Image>();
        // The sources are gathered before the toggle, so the same components are checked going off
        // and coming back on. Turning sound on again also restarts them.
        var sources = Object.FindObjectsOfType<AudioSource>();
        Assert.NotEmpty(sources);
        Click("Btn Sound");
        Assert.Equal(("False", true), (PlayerPrefs.GetString("sound"), cross.enabled));
        Assert.All(sources, s => Assert.False(s.enabled));
        Click("Btn Sound");
        Assert.Equal(("True", false), (PlayerPrefs.GetString("sound"), cross.enabled));
        Assert.All(sources, s => Assert.True(s.enabled && s.isPlaying));

        // After P the coin text reads 1800. C then deletes the saved coins, sound and curCar keys.
        Key(KeyCode.P);
        Assert.Equal("1800", Text("txt Coins"));
        Key(KeyCode.C);
        Assert.False(PlayerPrefs.HasKey("coins") || PlayerPrefs.HasKey("sound") || PlayerPrefs.HasKey("curCar"));
        Assert.Empty(Host.Errors);
    }
}
