/*
 * Loads the example's map scene for each fact, optionally after a PlayerPrefs setup callback
 * passed to Load, and then drives enemies, weapons and bullets frame by frame through Host.Frame.
 * Timings are checked in whole frames, velocities are checked against impulses worked out by hand,
 * and objects are moved into place or sent OnTriggerEnter2D directly instead of being driven
 * there. Private fields are set through Host.Set, and one static counter is read by reflection.
 * Shared statics such as Time.timeScale, SoundsManager.enabled and EnemyFlyMeat.countFlyMeat are
 * changed inside the facts and must be returned to their old values where later steps depend on
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static World;
using Object = UnityEngine.Object;

/// <summary>The enemies' and weapons' jobs, each played through the example's map scene.</summary>
public class EnemyTests
{
    /// <summary>
    /// Matches on the exact type, because subclasses such as EnemyTrooper are also Enemy; Single
    /// throws unless exactly one object of that type exists.
    /// </summary>
    static T One<T>() where T : Component => Object.FindObjectsOfType<T>().Single(e => e.GetType() == typeof(T));
    /// <summary>
    /// Collects the AudioSources under an object whose clip has the given name, including child
    /// sound holders.
    /// </summary>
    static AudioSource[] Sounds(Component under, string clip) => under.GetComponentsInChildren<AudioSource>().Where(s => s.clip.name == clip).ToArray();
    /// <summary>
    /// The car body's collider, sent as the trigger argument to fake a hit from the car.
    /// </summary>
    static Collider2D Hull(Car car) => car.transform.Find("Body").GetComponent<Collider2D>();

    [Fact]
    public void TheCarKnocksAnEnemyDownOnceAndItIsTurnedOffFarBehind()
    {
        var car = Load();
        var enemy = One<Enemy>();
        // With a chance of -1, the knock-down is expected to bring slow motion at a time scale of
        // 1/8; other facts use 10 when no slow motion is wanted.
        enemy.chanceSlowMo = -1;
        var limbs = enemy.GetComponentsInChildren<Rigidbody2D>();
        // One unit left of the enemy and a quarter unit below, the car overlaps it within two
        // frames.
        car.transform.position = enemy.transform.position + new Vector3(-1, -0.25f);
        Host.Frame(2);

        // A knock-down turns off the IKs, lets the limbs simulate as a ragdoll, counts one
        // shot-down, disables the root collider, drops the root's mass to 0.01, and pins the root
        // to the hip with a FixedJoint2D.
        Assert.False(enemy.transform.Find("IKs").gameObject.activeSelf);
        Assert.All(limbs, b => Assert.True(b.simulated));
        Assert.Equal(1, UI.ui.countShotDown);
        Assert.False(enemy.GetComponent<Collider2D>().enabled);
        Assert.Equal(0.01f, enemy.GetComponent<Rigidbody2D>().mass);
        Assert.Same(enemy.hip.GetComponent<Rigidbody2D>(), enemy.GetComponent<FixedJoint2D>().connectedBody);
        Assert.Single(Sounds(enemy, "Hit"));
        Assert.Equal(1 / 8f, Time.timeScale);

        enemy.chanceSlowMo = 10;
        // A second hit from the hull changes nothing: the count stays 1, there is still only one
        // joint, and there is still only one Hit sound.
        enemy.SendMessage("OnTriggerEnter2D", Hull(car));
        Host.Frame();
        Assert.Equal(1, UI.ui.countShotDown);
        Assert.Single(enemy.GetComponents<FixedJoint2D>());
        Assert.Single(Sounds(enemy, "Hit"));

        // The enemy stays active with the car at x = 155 and is turned off with the car at x =
        // 200, while the trooper stays on.
        car.transform.position = new Vector3(155, 1);
        Host.Frame();
        Assert.True(enemy.gameObject.activeSelf);
        car.transform.position = new Vector3(200, 1);
        Host.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        Assert.True(One<EnemyTrooper>().gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TroopersFireOncePerRateAndTheOneOnTheCarFallsWhenHit()
    {
        var car = Load();
        // With the enemy vehicle stopped, the trooper riding it stays put while the shots are
        // counted.
        One<EnemyVehicle>().maxSpeed = 0;
        var troopers = new Enemy[] { One<EnemyTrooper>(), One<EnemyTrooperOnCar>() };
        var guns = troopers.Select(t => t.transform.Find("Gun")).ToArray();
        var shots = new[] { new List<int>(), new List<int>() };
        // The starting counts of the splash animators are kept, so a new shot shows up as a count
        // above seen[i] plus the shots already logged.
        var seen = guns.Select(g => g.Find("Splash").GetComponent<Animator>().Played.Count).ToArray();
        var flying = new List<(Rigidbody2D body, Vector2 velocity, int at)>();
        for (int frame = 0; frame < 190; frame++)
        {
            Host.Frame();
            // 100 over a step of 0.02 s on a body of 0.05, along the gun (mirrored with it)
            foreach (var f in flying.Where(f => f.at == frame)) Assert.True(Vector2.Distance(f.velocity, f.body.velocity) < 0.01f);
            for (int i = 0; i < 2; i++)
            {
                var splash = guns[i].Find("Splash");
                if (splash.GetComponent<Animator>().Played.Count == seen[i] + shots[i].Count) continue;
                shots[i].Add(frame);
                Assert.Equal("Splash", splash.GetComponent<Animator>().LastPlayed);
                Assert.StartsWith("Splash ", splash.GetComponent<SpriteRenderer>().sprite.name);
                // The new bullet is the one from this gun that still sits exactly at the spawn
                // point, because it has not yet moved.
                var bullet = Object.FindObjectsOfType<Bullet>().Single(b => b.gun == guns[i] && b.transform.position == guns[i].Find("Spawn Point").position);
                Assert.NotEmpty(Sounds(troopers[i], "Hit"));
                // Multiplying by the gun's lossyScale.x flips the expected direction when the gun
                // is mirrored with a negative scale.
                var right = bullet.transform.right * guns[i].lossyScale.x;
                // The velocity is checked two frames later, once the impulse has been applied.
                flying.Add((bullet.GetComponent<Rigidbody2D>(), new Vector2(right.x, right.y) * 40, frame + 2));
            }
        }
        // 1.5 s of frames, then the one where the timer passes it
        Assert.All(shots, s => Assert.Equal(Enumerable.Repeat(91, s.Count - 1), s.Skip(1).Zip(s, (b, a) => b - a)));
        Assert.All(shots, s => Assert.True(s.Count >= 2));

        var onCar = troopers[1];
        // Placing the car 1 unit left of and 0.5 below the trooper on the car knocks it down just
        // as it does the foot enemy.
        car.transform.position = onCar.transform.position + new Vector3(-1, -0.5f);
        Host.Frame(2);
        Assert.True(onCar.shotDown);
        Assert.False(onCar.GetComponent<Collider2D>().enabled);
        Assert.Same(onCar.hip.GetComponent<Rigidbody2D>(), onCar.GetComponent<FixedJoint2D>().connectedBody);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheWeaponShootsEnemiesInRangeAtItsRateAndItsBulletsFade()
    {
        // The callback stores a weapon level for Car_1 before the scene is built, so the car
        // spawns with its weapon.
        var car = Load(() => PlayerPrefs.SetInt("Car_1weapon", 1));
        var vehicle = One<EnemyVehicle>();
        vehicle.maxSpeed = 0;
        // The bullets knock the trooper on the car down; no slow motion for that.
        One<EnemyTrooperOnCar>().chanceSlowMo = 10;
        // The car starts 12 units left of the stopped vehicle, so its trooper is in range.
        car.transform.position = vehicle.transform.position - new Vector3(12, 0);
        Host.Hold(KeyCode.G);
        var weapon = car.weapons[0].transform;
        var fired = new List<(int frame, BulletPlayer bullet)>();
        for (int frame = 0; frame < 140; frame++)
        {
            Host.Frame();
            foreach (var b in Object.FindObjectsOfType<BulletPlayer>().Where(b => !fired.Any(f => f.bullet == b)))
            {
                fired.Add((frame, b));
                // A player bullet's speed is 180 added to the car's own x speed, and it has no
                // vertical component.
                Assert.Equal(new Vector2(180 + car.GetComponent<Rigidbody2D>().velocity.x, 0), b.GetComponent<Rigidbody2D>().velocity);
                Assert.Equal(fired.Count, weapon.Find("Flash").GetComponent<Animator>().Played.Count(s => s == "Splash"));
                Assert.Equal(0.85f, Sounds(weapon, "Shot").Last().volume);
                // The first bullet is stopped where it was fired, so it can be found near the car
                // after the loop.
                if (fired.Count == 1) b.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }
        Assert.Equal(2, fired.Count);
        // With G held for 140 frames, exactly two shots come out, between 60 and 67 frames apart.
        Assert.InRange(fired[1].frame - fired[0].frame, 60, 67);
        Assert.True(car.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(Vector2.Distance(car.transform.position, fired[0].bullet.transform.position) < 28);
        // After the loop every fired bullet has both colliders disabled and is fading, and 100
        // frames later the second one has been destroyed.
        Assert.All(fired, f => Assert.False(f.bullet.GetComponent<BoxCollider2D>().enabled || f.bullet.GetComponent<CircleCollider2D>().enabled));
        Assert.All(fired, f => Assert.True(f.bullet.GetComponent<SpriteRenderer>().color.a < 1));
        Host.Frame(100);
        Assert.False(fired[1].bullet);

        // A standing enemy ahead is fired at, and the bullet knocks it down.
        var enemy = One<Enemy>();
        // Ten units behind the standing enemy, the weapon fires and knocks it down within 15
        // frames.
        car.transform.position = enemy.transform.position - new Vector3(10, 0);
        Host.Frame(15);
        Assert.True(enemy.shotDown);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyBulletsSparkAndStopOnHitsAndArmorFallsOffWhenWornOut()
    {
        // The armor level is saved before loading, so car.armors[0] exists on the car.
        var car = Load(() => PlayerPrefs.SetInt("Car_1armor", 1));
        One<EnemyVehicle>().maxSpeed = 0;
        var trooper = One<EnemyTrooper>();
        // A rate of 0.1 over 40 frames yields enough live bullets from this trooper to pick four.
        Host.Set(trooper, "rateOfFire", 0.1f);
        var armor = car.armors[0];
        // An endurance of 1 means the single metal hit below wears the armor out.
        Host.Set(armor.GetComponent<Armor>(), "endurance", 1);
        Host.Frame(40);
        var bullets = Object.FindObjectsOfType<Bullet>().Where(b => b.gun == trooper.transform.Find("Gun") && b.GetComponent<Collider2D>().enabled).Take(4).ToArray();
        Host.Set(trooper, "rateOfFire", 100f);
        var enemy = One<Enemy>();
        enemy.chanceSlowMo = 10;
        // The foot enemy is knocked down first, so its hip is a free limb the fourth bullet can
        // strike.
        enemy.SendMessage("OnTriggerEnter2D", Hull(car));
        var hip = enemy.hip;
        car.transform.position = new Vector3(95, 1);
        // The four aims are: leftward into the armor at x 96.5, straight down to the ground at x
        // 90, motionless high in the air, and leftward into the hip.
        var aims = new[] { (new Vector3(96.5f, 1.9f), new Vector2(-40, 0)), (new Vector3(90, 0.3f), new Vector2(0, -40)), (new Vector3(60, 20), Vector2.zero), (hip.position + new Vector3(0.4f, 0), new Vector2(-10, 0)) };
        for (int i = 0; i < 4; i++)
        {
            bullets[i].transform.position = aims[i].Item1;
            bullets[i].GetComponent<Rigidbody2D>().velocity = aims[i].Item2;
        }
        Host.Frame(6);
        // Armor and hip hits each spawn a spark parented under what was hit, while the ground
        // spark is unparented and lies near y = 0; only the armor hit plays Metal Kick.
        Assert.Single(armor.GetComponentsInChildren<ParticleSystem>().Where(p => p.name == "Spark Metal(Clone)"));
        Assert.Single(Sounds(bullets[0], "Metal Kick"));
        Assert.Single(hip.GetComponentsInChildren<ParticleSystem>().Where(p => p.name == "Spark Stickman(Clone)"));
        Assert.Empty(Sounds(bullets[3], "Metal Kick"));
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "Spark Ground(Clone)" && p.transform.parent == null && Mathf.Abs(p.transform.position.y) < 0.5f));
        // The bullets that hit the armor and the ground stop simulating and are hidden, while the
        // idle one keeps its collider.
        Assert.All(bullets.Take(2), b => Assert.False(b.GetComponent<Rigidbody2D>().simulated || b.GetComponent<SpriteRenderer>().enabled || b.GetComponent<Collider2D>().enabled));
        Assert.True(bullets[2].GetComponent<Collider2D>().enabled);

        // The worn-out armor loses its joint and its parent and is thrown upward faster than 5.
        Assert.Null(armor.GetComponent<FixedJoint2D>());
        Assert.Null(armor.transform.parent);
        Assert.True(armor.GetComponent<Rigidbody2D>().velocity.y > 5);
        Host.Frame(60);
        Assert.All(bullets.Take(2), b => Assert.False(b));
        Assert.True(bullets[2]);
        Assert.True(armor.GetComponent<Rigidbody2D>().simulated);
        // After another 250 frames the idle bullet is gone too, and the armor has stopped
        // simulating with its collider off.
        Host.Frame(250);
        Assert.False(bullets[2]);
        Assert.False(armor.GetComponent<Rigidbody2D>().simulated);
        Assert.False(armor.GetComponent<Collider2D>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LimbsHitHardBleedAndAPileOfContactsThrowsTheHitLimbOff()
    {
        var car = Load();
        var enemy = One<Enemy>();
        enemy.chanceSlowMo = 10;
        car.transform.position = enemy.transform.position + new Vector3(-1, -0.25f);
        Host.Frame(2);
        // The car is moved away after the knock-down, so only the thrown bodies touch the limbs.
        car.transform.position = new Vector3(60, 1);
        Host.Frame();
        // Limb names are cut at "---", so each key is the part's base name.
        var limbs = enemy.GetComponentsInChildren<StickPart>().ToDictionary(p => p.name.Split("---")[0], p => p.GetComponent<Rigidbody2D>());
        int damaged = UI.ui.countDamagedPart;

        Throw(limbs["Hip"], new Vector3(60, 1.6f), new Vector2(0, -12));
        // The hip stops simulating after its own hit, so it takes no part in the later contacts.
        limbs["Hip"].simulated = false;
        Assert.Single(limbs["Hip"].GetComponentsInChildren<Blood>());
        Assert.Equal(damaged + 1, UI.ui.countDamagedPart);
        Bullet bullet = null;
        // Waits up to 100 frames for any bullet whose collider is enabled.
        for (int i = 0; i < 100 && !bullet; i++, Host.Frame()) bullet = Object.FindObjectsOfType<Bullet>().FirstOrDefault(b => b.GetComponent<Collider2D>().enabled);
        Throw(bullet.GetComponent<Rigidbody2D>(), limbs["Torso"].transform.position + new Vector3(1, 0), new Vector2(-40, 0));
        Assert.NotEmpty(limbs["Torso"].GetComponentsInChildren<Blood>());
        // The bullet makes the torso bleed but leaves the damaged-part count unchanged.
        Assert.Equal(damaged + 1, UI.ui.countDamagedPart);

        // The head's contact count is raised to 26 just before the leg's hard hit, and that hit
        // disables the leg's collider and kicks it.
        limbs["Head"].GetComponent<StickPart>().countContact = 26;
        // From the formula below, 0.3 × 12 + 18 = 21.6, divided by 0.5 gives 43.2, and added to
        // -12 gives 31.2.
        Throw(limbs["Leg"], new Vector3(60, 1.6f), new Vector2(0, -12));
        var leg = limbs["Leg"].GetComponent<Collider2D>();
        var blood = Assert.Single(leg.GetComponentsInChildren<Blood>());
        Assert.False(leg.enabled);
        // (0, -12) + (0.3 x (0, 12) + (0, 18)) / 0.5
        Assert.Equal(31.2f, limbs["Leg"].velocity.y, 3);
        Assert.Equal(damaged + 2, UI.ui.countDamagedPart);
        Host.Frame(31);
        // 31 frames later the leg's collider is back on, while the blood effect is still showing.
        Assert.True(leg.enabled);
        Assert.True(blood.gameObject.activeSelf);
        // back in the pool after the effect's 1 s and its particles' 0.5 s
        Host.Frame(62);
        Assert.False(blood.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Sets a body moving from a place and runs frames until it has touched what is there.</summary>
    static void Throw(Rigidbody2D body, Vector3 from, Vector2 velocity)
    {
        body.transform.position = from;
        body.velocity = velocity;
        // Two frames are enough for the thrown body to reach what is waiting at that point.
        Host.Frame(2);
    }

    [Fact]
    public void TheEnemyVehicleSpeedsItsWheelsUpWeighsAThirdOfTheCarAndPitchesItsEngine()
    {
        var car = Load();
        var vehicle = One<EnemyVehicle>();
        var joints = vehicle.GetComponents<WheelJoint2D>();
        // The enemy vehicle's body mass is set to a third of the car's total mass.
        Assert.Equal(car.GetTotalMass() / 3, vehicle.GetComponent<Rigidbody2D>().mass);
        float before = joints[0].motor.motorSpeed;
        Host.Frame(60);
        // 1500 a second, in steps of 0.02 s
        Assert.InRange(joints[0].motor.motorSpeed, before - 1530, before - 1470);
        // Every wheel joint receives the same motor speed.
        Assert.All(joints, j => Assert.Equal(joints[0].motor.motorSpeed, j.motor.motorSpeed));
        // Once the speed reaches the limit it holds exactly at maxSpeed, which here is -1600.
        vehicle.maxSpeed = -1600;
        Host.Frame(10);
        Assert.All(joints, j => Assert.Equal(-1600, j.motor.motorSpeed));

        var pitch = new AnimationCurve();
        pitch.AddKey(0, 1);
        // The expected pitch comes from the same two-key curve, 0 → 1 and -5000 → 2, evaluated at
        // -1600, not from a written number.
        pitch.AddKey(-5000, 2);
        var engine = Assert.Single(Sounds(vehicle, "Enemy Engine"));
        Assert.Equal(pitch.Evaluate(-1600), engine.pitch, 4);
        SlowMoManager.StartSlowMo();
        Host.Frame();
        // Slow motion divides the engine pitch by 3.
        Assert.Equal(pitch.Evaluate(-1600) / 3, engine.pitch, 4);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlyMeatBurstsAroundTheFallingCarAimAheadScreamAndTurnOffFarAway()
    {
        var car = Load();
        // the area finds the car a frame after its Start
        Host.Frame();
        var body = car.GetComponent<Rigidbody2D>();
        var area = Object.FindObjectOfType<AreaSpawnFlyMeat>();
        // Setting the private timer to 0 makes the area spawn on the next frame it checks.
        Host.Set(area, "timer", 0f);
        var flies = new List<EnemyFlyMeat>();
        var aims = new Dictionary<EnemyFlyMeat, Vector2>();
        var bursts = new List<float>();
        EnemyFlyMeat hit = null;
        for (int frame = 0; frame < 360; frame++)
        {
            // from then on counted as 8 more alive
            if (frame == 240) EnemyFlyMeat.countFlyMeat += 8;
            // Every frame the car is put back on the area and given a fall speed of 10, which
            // keeps the spawn conditions the same.
            car.transform.position = area.transform.position;
            body.velocity = new Vector2(0, -10);
            // thrown at where the car is a fifth of a second ahead, 50 per unit of offset
            foreach (var f in flies.Where(f => !aims.ContainsKey(f)))
                aims[f] = ((Vector2)car.transform.position + body.velocity / 5 - (Vector2)f.transform.position) * 50 / f.GetComponent<Rigidbody2D>().mass;
            int alive = EnemyFlyMeat.countFlyMeat;
            Host.Frame();
            foreach (var f in aims.Keys.Where(f => f.gameObject.activeSelf))
                Assert.True(Vector2.Distance(aims[f], f.GetComponent<Rigidbody2D>().velocity) < 0.1f);
            var fresh = Object.FindObjectsOfType<EnemyFlyMeat>().Except(flies).ToArray();
            if (fresh.Any())
            {
                // A burst only happens when fewer than 8 were counted as alive before the frame,
                // so adding 8 at frame 240 stops all later bursts.
                Assert.True(alive < 8);
                bursts.Add(Time.time);
                // New flies appear between 21 and 38 units from the car.
                Assert.All(fresh, f => Assert.InRange(Vector2.Distance(car.transform.position, f.transform.position), 21, 38));
                flies.AddRange(fresh);
                foreach (var f in fresh) f.chanceSlowMo = 10;
            }
            // The counter always equals the active flies, plus the 8 added from frame 240 onward.
            Assert.Equal(flies.Count(f => f.gameObject.activeSelf) + (frame < 240 ? 0 : 8), EnemyFlyMeat.countFlyMeat);
            // At most five active flies are sounding Hit at any one time.
            Assert.InRange(flies.Count(f => f.gameObject.activeSelf && Sounds(f, "Hit").Any()), 0, 5);
            if (hit == null && aims.Keys.FirstOrDefault(f => f.gameObject.activeSelf) is EnemyFlyMeat first)
            {
                hit = first;
                Assert.Single(Sounds(hit, "Hit"));
                hit.SendMessage("OnTriggerEnter2D", Hull(car));
                var rb = hit.GetComponent<Rigidbody2D>();
                // A hull hit on the fly gives every collider body the same velocity and spin as
                // the root, and that velocity is not zero.
                Assert.All(hit.colliders, c => Assert.Equal((rb.velocity, rb.angularVelocity), (c.GetComponent<Rigidbody2D>().velocity, c.GetComponent<Rigidbody2D>().angularVelocity)));
                Assert.NotEqual(Vector2.zero, rb.velocity);
            }
        }
        // More than three bursts must occur, each more than 0.29 s after the one before.
        Assert.True(bursts.Count > 3);
        Assert.All(bursts.Skip(1).Zip(bursts, (b, a) => b - a), d => Assert.True(d > 0.29f));
        // The hit fly has lost its Animator.
        Assert.False(hit.GetComponent<Animator>());
        Assert.All(flies, f => Assert.False(f.gameObject.activeSelf));
        // One more, turned off after its scream slot came back but while the scream still sounds: the slot is given back once.
        var late = Object.Instantiate(flies.Last().gameObject).GetComponent<EnemyFlyMeat>();
        late.gameObject.SetActive(true);
        body.velocity = Vector2.zero;
        for (int i = 0; i < 25; i++)
        {
            // The car is kept on the copy's hip with zero velocity for 25 frames, then moved 100
            // units away so the copy turns off.
            car.transform.position = late.hip.position;
            Host.Frame();
        }
        Assert.Single(Sounds(late, "Hit"));
        car.transform.position += new Vector3(100, 0);
        Host.Frame();
        Assert.False(late.gameObject.activeSelf);
        // Reads the private static countScrems by reflection.
        int Screams() => (int)typeof(EnemyFlyMeat).GetField("countScrems", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Equal(0, Screams());

        // Two more out at the car as the map reloads (time stopped, so they stay), the second started with sound off:
        // their counts and the first one's scream slot are given back.
        EnemyFlyMeat.countFlyMeat = 2;
        // A time scale of 0 keeps the two new flies where they spawned.
        Time.timeScale = 0;
        foreach (var sound in new[] { true, false })
        {
            // The first copy is started with sound on and takes a scream slot, so Screams reads 1;
            // the second is started with sound off.
            SoundsManager.enabled = sound;
            Object.Instantiate(flies.Last().gameObject, car.transform.position, Quaternion.identity).SetActive(true);
            Host.Frame();
        }
        SoundsManager.enabled = true;
        Assert.Equal(1, Screams());
        // Reloading the map must return both counters to 0, and only after that is time restored
        // to a scale of 1.
        Scenes.Load("Map_1");
        Host.Frame();
        Time.timeScale = 1;
        Assert.Equal((0, 0), (EnemyFlyMeat.countFlyMeat, Screams()));
        Assert.Empty(Host.Errors);
    }
}
