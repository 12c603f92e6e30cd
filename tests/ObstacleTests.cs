/*
 * Plays Map_1 and checks the road's physical objects and their side effects: contact counters
 * added to bodies, the object pool and its timers, obstacles that break or collapse under the car
 * and later switch off pieces, sounds created on holders, the crowded pile throwing out a part,
 * and effects such as sparks, dirt, silencer smoke, clicks and the audio listener. Start loads the
 * map through World.Load and keeps its car in the static car field, which the helpers and tests
 * use to place the car. Each test ends on an empty Host.Errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The road's gameplay objects, their sounds, the pool and the effects, played in the Map_1 scene as the example builds it.</summary>
public class ObstacleTests
{
    /// <summary>
    /// Replaced whenever the scene reloads, because the old car is destroyed along with it.
    /// </summary>
    static Car car;

    static void Start()
    {
        car = World.Load();
    }

    static void Put(GameObject go, float x, float y) => go.transform.position = new Vector3(x, y);
    static Rigidbody2D Body(GameObject go) => go.GetComponent<Rigidbody2D>();
    /// <summary>
    /// true includes inactive children, so switched-off pieces are still returned and checked.
    /// </summary>
    static Rigidbody2D[] Pieces(GameObject root) => root.GetComponentsInChildren<Rigidbody2D>(true);
    /// <summary>
    /// Sound holders are children carrying SoundHolder, and their AudioSources show how many sounds
    /// an object has made.
    /// </summary>
    static AudioSource[] Holders(GameObject root) => root.GetComponentsInChildren<SoundHolder>().Select(h => h.GetComponent<AudioSource>()).ToArray();

    [Fact]
    public void OptimizatorGivesEveryActiveSimulatedBodyACounterThatCountsContacts()
    {
        Start();
        // No counters exist right after loading. Within 30 frames each body gets one exactly when
        // it is simulated and has a Collider2D.
        Assert.Empty(Object.FindObjectsOfType<CollisionContactCounter>());
        Host.Frame(30);
        var bodies = Object.FindObjectsOfType<Rigidbody2D>();
        Assert.Contains(bodies, b => b.GetComponent<CollisionContactCounter>());
        Assert.All(bodies, b => Assert.Equal(b.simulated && b.GetComponent<Collider2D>(), (bool)b.GetComponent<CollisionContactCounter>()));

        // Two pile parts on the ground: lifted off, set back, and one switched off while touching.
        var parts = new[] { GameObject.Find("Obstacle Part 1"), GameObject.Find("Obstacle Part 2") };
        // CollisionContactCounter.value is one static total for all bodies, so each step is
        // measured against this starting count.
        int start = CollisionContactCounter.value;
        foreach (var p in parts) p.transform.position += new Vector3(0, 5);
        Host.Frame(2);
        // Lifting both parts ends one ground contact each, giving start − 2. Setting them back
        // restores the count.
        Assert.Equal(start - 2, CollisionContactCounter.value);
        foreach (var p in parts) p.transform.position -= new Vector3(0, 5);
        Host.Frame(2);
        Assert.Equal(start, CollisionContactCounter.value);
        // A block touched and left again: the part, still on the ground, is counted off once when switched off.
        var block = Build.Obj("Block", null, parts[0].transform.position, typeof(BoxCollider2D));
        Host.Frame(2);
        // The new block appears on part 1's spot and adds one contact.
        Assert.Equal(start + 1, CollisionContactCounter.value);
        block.transform.position += new Vector3(0, 20);
        Host.Frame(2);
        parts[0].SetActive(false);
        Host.Frame(2);
        // Moving the block away removes one contact, and switching off the part while it is still
        // on the ground removes another, giving start − 1.
        Assert.Equal(start - 1, CollisionContactCounter.value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PoolHandsOutCopiesAndTakesThemBack()
    {
        Start();
        var pool = GameObject.Find("PoolObjects").transform;
        var copies = Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i).gameObject).ToArray();
        // The pool is filled ahead of time with two copies each of both blood prefabs and of the
        // enemy bullet, all inactive, and no blood particle system is counted yet.
        Assert.Equal(new[] { "Blood 1(Clone)", "Blood 1(Clone)", "Blood 2(Clone)", "Blood 2(Clone)", "Enemy Bullet(Clone)", "Enemy Bullet(Clone)" }, copies.Select(c => c.name).OrderBy(n => n));
        Assert.All(copies, c => Assert.False(c.activeSelf));
        Assert.Equal(0, Blood.countParticleSys);

        var bloods = Object.FindObjectOfType<Enemy>().bloods;
        // a and b take the two prepared Blood 1 copies. c finds none free, so a new copy is made.
        var a = PoolObjects.Spawn(bloods[0], new Vector3(5, 2), 1);
        var b = PoolObjects.Spawn(bloods[0], new Vector3(6, 2), 1);
        // Red chosen: a copy made from now on keeps the prefab's own red, the earlier ones a dark grey.
        Blood.currentColor = 1;
        var c = PoolObjects.Spawn(bloods[0], new Vector3(7, 2), 1);
        Assert.All(new[] { a, b }, g => Assert.True(g.activeSelf && g.transform.parent == pool && copies.Contains(g)));
        Assert.False(copies.Contains(c));
        Assert.Equal(new Vector3(7, 2), c.transform.position);
        // countParticleSys counts each blood handed out, giving 3.
        Assert.Equal(3, Blood.countParticleSys);
        var color = a.GetComponent<ParticleSystem>().main.startColor.colorMax;
        // a's colour is a grey with r = g = b between 0.1 and 0.28 and full alpha. c, made after
        // the switch to red, has (0.8, 0, 0).
        Assert.InRange(color.r, 0.1f, 0.28f);
        Assert.Equal((color.r, color.r, 1f), (color.g, color.b, color.a));
        Assert.Equal(new Color(0.8f, 0, 0), c.GetComponent<ParticleSystem>().main.startColor.colorMax);

        // The parented spawn puts Blood 2 under the car at world (3, 4), turned 30° about z.
        PoolObjects.Spawn(bloods[1], car.transform, new Vector3(3, 4), 30, 1);
        var d = car.transform.Find("Blood 2(Clone)");
        Assert.Equal(new Vector3(3, 4), d.position);
        Assert.Equal(30, d.eulerAngles.z, 3);

        // Becoming invisible returns a to the pool, inactive and parented to the pool at local
        // zero. The counter stays at 3.
        a.SendMessage("OnBecameInvisible");
        Host.Frame(2);
        Assert.False(a.activeSelf);
        Assert.Equal((pool, Vector3.zero), (a.transform.parent, a.transform.localPosition));
        Assert.Equal(3, Blood.countParticleSys);
        // Handed out again for 2 s: its first spawn's timer, still running, no longer takes it back.
        Assert.Same(a, PoolObjects.Spawn(bloods[0], new Vector3(5, 2), 2));
        // One second later b, c and d have timed out, and d is back under the pool. a, now due in
        // 2 s, stays on, and the counter reads 1.
        Host.Frame(60);
        Assert.All(new[] { b, c, d.gameObject }, g => Assert.False(g.activeSelf));
        Assert.True(a.activeSelf);
        Assert.Equal(pool, d.parent);
        Assert.Equal(1, Blood.countParticleSys);

        // Each copy carries its pool's list. Destroying c drops it from the list, leaving a and b.
        var list = b.GetComponent<PoolableHelper>().poolWithThisObject;
        Assert.Contains(c, list);
        Object.Destroy(c);
        Host.Frame();
        Assert.Equal(new[] { a, b }, list.OrderBy(g => g == b));

        // A prefab named as a Poolable: the first spawn makes it known, the named spawns reuse its copy.
        var splash = PoolObjects.Spawn(Cars.Particle("SplashHit_1", bloods[0].transform.parent), new Vector3(10, 2), 0.5f);
        Host.Frame(32);
        Assert.False(splash.activeSelf);
        // The Poolable name now resolves to that same copy, which is placed at the new point.
        PoolObjects.Spawn(Poolable.SplashHit_1, new Vector3(12, 3), 0.5f);
        Assert.True(splash.activeSelf);
        Assert.Equal(new Vector3(12, 3), splash.transform.position);
        Host.Frame(32);
        // When parented to the car, the splash follows it: moving the car to (30, 5) brings the
        // splash there on the next frame.
        PoolObjects.Spawn(Poolable.SplashHit_1, car.transform, new Vector3(1, 1), 0.5f);
        Assert.Equal(new Vector3(1, 1), splash.transform.position);
        Put(car.gameObject, 30, 5);
        Host.Frame();
        Assert.Equal(new Vector3(30, 5), splash.transform.position);
        // After about 0.53 s the splash is back in the pool at local zero, even though the car
        // moved again.
        Host.Frame(31);
        Put(car.gameObject, 32, 5);
        Host.Frame();
        Assert.False(splash.activeSelf);
        Assert.Equal((pool, Vector3.zero), (splash.transform.parent, splash.transform.localPosition));

        // A name never spawned has no prefab, so the call throws NullReferenceException after
        // writing the name in brackets to standard error. Standard error is captured here and
        // restored in finally.
        var log = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(log);
        try
        {
            Assert.Throws<NullReferenceException>(() => PoolObjects.Spawn(Poolable.SplashHit_5, Vector3.zero));
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Contains("[SplashHit_5]", log.ToString());
        Assert.Empty(Host.Errors);
    }

    /// <summary>The original and 15 copies at its place, each started.</summary>
    static GameObject[] Crowd(string name)
    {
        var original = GameObject.Find(name);
        var all = new[] { original }.Concat(Enumerable.Range(0, 15).Select(_ => Object.Instantiate(original))).ToArray();
        Host.Frame();
        return all;
    }

    /// <summary>A crowd hit by the car at (x, y), then the map reloaded while their sounds play, so that the reloaded ones sound as many.</summary>
    static void ReloadWhileSounding(string name, float x, float y)
    {
        // The car is put on the crowd, and two frames let the hits start their sounds before the
        // reload. car is fetched again afterwards because the reload replaces it.
        Crowd(name);
        Put(car.gameObject, x, y);
        Host.Frame(2);
        Scenes.Load("Map_1");
        Host.Frame();
        car = Object.FindObjectOfType<Car>();
    }

    [Fact]
    public void DestructibleObstacleBreaksOnTheCarAndSwitchesOffFarPieces()
    {
        Start();
        // A fresh crowd is made after the reload. The scene's obstacle is turned by a multiple of
        // 90°.
        ReloadWhileSounding("Destructable Obstacle", 119, 1.5f);
        var obstacles = Crowd("Destructable Obstacle");
        var original = obstacles[0];
        Assert.Contains(original.transform.eulerAngles.z, new[] { 0f, 90f, 180f, 270f });
        // All pieces share one tint, with each channel between 0.85 and 1.
        var tints = Pieces(original).Select(p => p.GetComponent<SpriteRenderer>().color).ToArray();
        Assert.All(tints, t => Assert.Equal(tints[0], t));
        Assert.All(new[] { tints[0].r, tints[0].g, tints[0].b }, v => Assert.InRange(v, 0.85f, 1));
        // Pieces stay unsimulated until they are hit.
        Assert.All(obstacles.SelectMany(Pieces), p => Assert.False(p.simulated));

        // The car's front wheel comes in at 20 units a second.
        Put(car.gameObject, 119, 1.5f);
        var wheel = Body(car.transform.Find("Wheel Front").gameObject);
        // After two frames of the front wheel at 20 units/s, every piece of all sixteen obstacles
        // is simulated and moving at (1, 0), and each obstacle's own box collider is off.
        wheel.velocity = new Vector2(20, 0);
        Host.Frame(2);
        wheel.velocity = Vector2.zero;
        Put(car.gameObject, 0, 1);
        Assert.All(obstacles.SelectMany(Pieces), p => Assert.True(p.simulated && p.velocity == new Vector2(1, 0)));
        Assert.All(obstacles, o => Assert.False(o.GetComponent<BoxCollider2D>().enabled));
        // Sixteen hit obstacles make only 15 sounds, at most one each. The scene's obstacle has
        // one, "Hit", with a priority between 60 and 87.
        Assert.Equal(15, obstacles.Sum(o => Holders(o).Length));
        Assert.All(obstacles, o => Assert.InRange(Holders(o).Length, 0, 1));
        var sound = Holders(original).Single();
        Assert.True(sound.isPlaying);
        Assert.Equal("Hit", sound.clip.name);
        Assert.InRange(sound.priority, 60, 87);

        // One piece of the original is kept near the car; every other piece is far.
        var near = Pieces(original)[0];
        Put(near.gameObject, 3, 1);
        near.velocity = Vector2.zero;
        // After 84 frames, 1.4 s, no piece is on layer 22 yet.
        Host.Frame(84);
        Assert.All(obstacles.SelectMany(Pieces), p => Assert.NotEqual(22, p.gameObject.layer));
        Host.Frame(10);
        // Ten frames later every copy is switched off, but obstacles[0] stays on with only its
        // near piece active.
        Assert.All(obstacles.Skip(1), o => Assert.False(o.activeSelf));
        Assert.True(original.activeSelf);
        Assert.Equal(new[] { true, false, false }, Pieces(original).Select(p => p.gameObject.activeSelf));
        Host.Frame(120);
        // Two more seconds put all of its pieces on layer 22.
        Assert.All(Pieces(original), p => Assert.Equal(22, p.gameObject.layer));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TowerCollapsesOnTheCarAndSwitchesOffPiecesLeftBehind()
    {
        Start();
        // The tower follows the same pattern: placing the car on it wakes every piece of all
        // sixteen towers.
        ReloadWhileSounding("Tower", 138, 1);
        var towers = Crowd("Tower");
        var tower = towers[0];
        Assert.All(towers.SelectMany(Pieces), p => Assert.False(p.simulated));
        Put(car.gameObject, 138, 1);
        Host.Frame(2);
        Put(car.gameObject, 0, 1);
        Assert.All(towers.SelectMany(Pieces), p => Assert.True(p.simulated));
        // There are 15 sounds across 16 towers, at most one each, with "Hit" on the scene's tower.
        Assert.Equal(15, towers.Sum(o => Holders(o).Length));
        Assert.All(towers, o => Assert.InRange(Holders(o).Length, 0, 1));
        Assert.Equal("Hit", Holders(tower).Single().clip.name);

        // Far but ahead of the car: kept.
        Host.Frame(120);
        // Two seconds with the car back at x 0 switch nothing off.
        Assert.All(towers.SelectMany(Pieces), p => Assert.True(p.gameObject.activeSelf));
        // With the car at x 240, past the tower at 138, pieces start switching off. Counting the
        // inactive pieces each frame until the tower itself goes off records the steps.
        Put(car.gameObject, 240, 1);
        var off = new System.Collections.Generic.List<int>();
        for (int i = 0; i < 30 && tower.activeSelf; i++)
        {
            Host.Frame();
            off.Add(Pieces(tower).Count(p => !p.gameObject.activeSelf));
        }
        // Turned off over several frames, not at once (each car part that entered runs its own check).
        Assert.Equal(3, off.Max());
        // More than one distinct nonzero count shows at least two separate steps.
        Assert.True(off.Where(n => n > 0).Distinct().Count() > 1);
        Host.Frame(20);
        // Twenty frames later every tower is off.
        Assert.All(towers, o => Assert.False(o.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SoundsPlayOnHoldersAndFollowTheCarAndTheHits()
    {
        Start();
        var clip = Build.Clip("Clang", 1);
        var one = SoundsManager.CreateSound(car.transform, clip);
        var three = SoundsManager.CreateSound3D(car.transform, clip);
        var loop = SoundsManager.CreateSound(car.transform, clip, true);
        Assert.All(new[] { one, three, loop }, s => Assert.True(s.isPlaying && s.clip == clip && s.transform.parent == car.transform));
        Assert.Equal((0f, 1f), (one.spatialBlend, three.spatialBlend));
        // Both one-shot sources still exist after 85 frames and are destroyed by 95, as Unity's
        // bool conversion reports. The looping source keeps playing.
        Host.Frame(85);
        Assert.True(one && three);
        Host.Frame(10);
        Assert.False(one || three);
        Assert.True(loop && loop.isPlaying);

        // The car's sound set, its engine start and the silencer's blipping.
        var carSound = car.GetComponentInChildren<CarSound>();
        Assert.Equal("Start 1", carSound.soundSet.startEngine.name);
        var flame = car.transform.Find("Silencer/Flame").GetComponent<ParticleSystem>();
        // Skipping the intro starts the engine, and the start clip plays at priority 10.
        Assert.True(Buttons.Press("Panel Tap to Skip"));
        Assert.Equal(("Start 1", 10), (carSound.startSound.clip.name, carSound.startSound.priority));
        var blips = new System.Collections.Generic.List<int>();
        int idle = 0;
        // Over 70 frames the silencer flame plays for 18 frames in a row, starting at frame 30 or
        // 31. The idle loop starts at frame 60 or 61.
        for (int i = 1; i <= 70; i++)
        {
            Host.Frame();
            if (flame.isPlaying) blips.Add(i);
            if (idle == 0 && carSound.source.isPlaying) idle = i;
        }
        Assert.Equal(Enumerable.Range(blips[0], 18), blips);
        Assert.InRange(blips[0], 30, 31);
        Assert.InRange(idle, 60, 61);
        Assert.True(carSound.source.isPlaying);
        Assert.Equal(("Idle 1", true), (carSound.source.clip.name, carSound.source.loop));

        // Gas: the pitch follows the speed, the first-start and acceleration sounds play until released.
        var curve = (AnimationCurve)typeof(CarSound).GetField("curvePitch", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(carSound);
        Assert.True(Buttons.Press("Btn Gas", "down"));
        Host.Frame(60);
        // The car's Update turns the motor before the car sound looks at it, so the first start is passed over.
        var held = Holders(car.gameObject).Where(s => s.clip.name.StartsWith("First") || s.clip.name.StartsWith("Acc")).ToArray();
        // Only the acceleration sound is left held.
        Assert.Equal("Acceleration 1", held.Single().clip.name);
        var corpus = Body(car.gameObject);
        Assert.True(corpus.velocity.magnitude > 1);
        // The engine source's pitch is the curve's value at the body's speed.
        Assert.Equal(curve.Evaluate(corpus.velocity.magnitude), carSound.source.pitch, 4);
        Assert.All(held, s => Assert.Equal(1, s.pitch));
        Time.timeScale = 0.5f;
        Host.Frame(2);
        // At half time scale the engine pitch is a third of the curve value, and the held sounds
        // drop to 0.38.
        Assert.Equal(curve.Evaluate(corpus.velocity.magnitude) / 3, carSound.source.pitch, 4);
        Assert.All(held, s => Assert.Equal(0.38f, s.pitch));
        Time.timeScale = 1;
        Host.Frame();
        float pitch = carSound.source.pitch;
        Buttons.Press("Btn Gas", "up");
        Host.Frame();
        // Releasing gas lowers the pitch by 0.05 in one frame and destroys the held acceleration
        // sound. After 60 frames the pitch is back at 1.
        Assert.Equal(pitch - 0.05f, carSound.source.pitch, 4);
        Assert.False(held[0]);
        Host.Frame(60);
        Assert.Equal(1, carSound.source.pitch);

        // The map's ambient loop plays, muted while sound is off.
        var muffled = GameObject.Find("Ambient").GetComponent<AudioSource>();
        // Turning sound off mutes the ambient loop on the next frame and makes both creators
        // return null. Turning it back on restores a volume of 1.
        Assert.True(muffled.isPlaying);
        SoundsManager.enabled = false;
        Host.Frame();
        Assert.Equal(0, muffled.volume);
        Assert.Null(SoundsManager.CreateSound(car.transform, clip));
        Assert.Null(SoundsManager.CreateSound3D(car.transform, clip));
        SoundsManager.enabled = true;
        Host.Frame();
        Assert.Equal(1, muffled.volume);

        // The enemy vehicle, held still, has its hull hit by the car's body: slow, then fast.
        var vehicle = Object.FindObjectOfType<EnemyVehicle>();
        // The vehicle's script is disabled and its motors zeroed so that it stays at x 40 while it
        // is hit.
        vehicle.enabled = false;
        foreach (var j in vehicle.GetComponents<WheelJoint2D>()) j.motor = default;
        Put(vehicle.gameObject, 40, 1);
        var hull = vehicle.transform.Find("Hull").gameObject;
        var body = Body(car.transform.Find("Body").gameObject);
        foreach (var speed in new[] { 5f, 30f })
        {
            // The body is reset under the car and rammed from 5 units back. At 5 units/s no sound
            // holder appears on the hull, and at 30 one does.
            body.transform.localPosition = Vector3.zero;
            Put(car.gameObject, hull.transform.position.x - 5, 1.2f);
            Host.Frame(2);
            body.velocity = new Vector2(speed, 0);
            Host.Frame(30);
            body.velocity = Vector2.zero;
            Assert.Equal(speed > 10 ? 1 : 0, Holders(hull).Length);
        }
        // The hit also leaves a Vehicle Spark under the car body.
        Assert.NotNull(body.transform.Find("Vehicle Spark(Clone)"));

        // A saw on a wheel joint: its first hit on an enemy limb sounds, its motor is reduced.
        var hip = GameObject.Find("Enemy").GetComponent<Enemy>().hip;
        // The hip is made simulated so that it can be hit. The saw gets one sound and a handler
        // with reducer 2 and inverse on.
        Body(hip.gameObject).simulated = true;
        var saw = Build.Obj("Saw", null, hip.position + new Vector3(3, 0), typeof(Rigidbody2D), typeof(CircleCollider2D));
        Build.Set(saw.AddComponent<Saw>(), "sounds", new[] { clip });
        Build.Set(saw.AddComponent<SawHandler>(), "reducer", 2f, "inverse", true);
        var holder = Build.Obj("Saw Holder", null, typeof(Rigidbody2D), typeof(SawHolder));
        Body(holder).simulated = false;
        var joint = holder.AddComponent<WheelJoint2D>();
        joint.connectedBody = Body(saw);
        // The handler works on the holder's joint. The −100 motor becomes 50 in the first frame
        // (sign turned and halved) and 25 in the next (halved only).
        joint.motor = new JointMotor2D { motorSpeed = -100 };
        Host.Frame();
        Assert.Equal(50, joint.motor.motorSpeed);
        Host.Frame();
        Assert.Equal(25, joint.motor.motorSpeed);
        // Moving onto the hip, off, and onto it again gives one holder, because only the first hit
        // sounds.
        Assert.Empty(Holders(saw));
        foreach (var x in new[] { 0f, 3f, 0f })
        {
            Put(saw, hip.position.x + x, hip.position.y);
            Host.Frame(2);
        }
        Assert.Single(Holders(saw));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CrowdedPileThrowsOutTheHitPart()
    {
        Start();
        // The three pile parts make 3 contacts. While the pile is small, a hit at 30 units/s
        // leaves the part at rest.
        var pile = GameObject.Find("Obstacle Pile").transform;
        var part = pile.Find("Obstacle Part 3").gameObject;
        var hitter = Build.Obj("Hitter", null, typeof(Rigidbody2D), typeof(BoxCollider2D));
        void Hit()
        {
            Put(hitter, part.transform.position.x + 1.5f, 0.5f);
            Body(hitter).velocity = new Vector2(-30, 0);
            Host.Frame(2);
            Body(hitter).velocity = Vector2.zero;
        }
        Host.Frame(5);
        Assert.Equal(3, ObstaclePart.GetCountContacts());
        Hit();
        Assert.Equal(Vector2.zero, Body(part).velocity);

        // Twenty-four copies are added to the left, 1.1 apart, to crowd the pile, and the hitter
        // is then moved out of the way.
        for (int i = 0; i < 24; i++) Object.Instantiate(pile.GetChild(0).gameObject, pile).transform.localPosition = new Vector3(-3 - i * 1.1f, 0);
        Put(hitter, 0, 20);
        Host.Frame(5);
        // The pile now has 26 or 27 contacts.
        Assert.InRange(ObstaclePart.GetCountContacts(), 26, 27);
        Hit();
        // The crowded hit throws the part out: its collider is off, its contact count reset and
        // its velocity (−12, 8). Thirty frames later the collider is back.
        Assert.False(part.GetComponent<Collider2D>().enabled);
        Assert.Equal(0, part.GetComponent<ObstaclePart>().countContact);
        Assert.Equal(new Vector2(-12, 8), Body(part).velocity);
        Host.Frame(30);
        Assert.True(part.GetComponent<Collider2D>().enabled);

        // Lifting the first part zeroes its count. The second still touches one part and drops to
        // 0 as soon as it is switched off, without waiting a frame, and the total falls to 23 or
        // 24.
        var first = pile.GetChild(0).gameObject;
        first.transform.position += new Vector3(0, 5);
        Host.Frame(2);
        Assert.Equal(0, first.GetComponent<ObstaclePart>().countContact);
        var second = pile.GetChild(1).GetComponent<ObstaclePart>();
        Assert.Equal(1, second.countContact);
        second.gameObject.SetActive(false);
        Assert.Equal(0, second.countContact);
        Assert.InRange(ObstaclePart.GetCountContacts(), 23, 24);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EffectsSparkDirtSmokeClickAndListener()
    {
        Start();
        // Counts only the direct children with the given name, so each new effect raises the
        // count.
        int Count(Transform t, string name) => Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).name == name);

        // The car lifted, its body part set down on the road and slid: a spark on touch, then every 0.5 s after its first second.
        foreach (var j in car.GetComponents<WheelJoint2D>()) j.enabled = false;
        Put(car.gameObject, 20, 5);
        var hull = car.transform.Find("Body");
        var hb = Body(hull.gameObject);
        // The body slides at 5 units/s for 100 frames, and each frame's spark count is compared
        // with the one before it.
        Put(hull.gameObject, 20, 0.2f);
        hb.velocity = new Vector2(5, 0);
        var sparks = new System.Collections.Generic.List<int>();
        for (int i = 1; i <= 100; i++)
        {
            int n = Count(hull, "Spark(Clone)");
            Host.Frame();
            if (Count(hull, "Spark(Clone)") > n) sparks.Add(i);
        }
        Assert.Equal(new[] { 1, 61, 91 }, sparks);
        // Each at the contact (middle of the overlap with the road top, y 0), moving with the body.
        Assert.All(hull.GetComponentsInChildren<ParticleSystem>(), s => Assert.True(s.transform.localPosition == new Vector3(0, -0.25f)));
        // At 2 units/s no spark appears in 60 frames, so sliding sparks need more speed than that.
        hb.velocity = new Vector2(2, 0);
        int count = Count(hull, "Spark(Clone)");
        Host.Frame(60);
        Assert.Equal(count, Count(hull, "Spark(Clone)"));
        // Lifting the body and setting it down again gives one spark at once, for the touch.
        Put(hull.gameObject, 20, 5);
        Host.Frame(2);
        Put(hull.gameObject, 20, 0.2f);
        Host.Frame(2);
        Assert.Equal(count + 1, Count(hull, "Spark(Clone)"));

        // A wheel on the road: spinning faster than it rolls, then rolling, then sliding.
        var wheel = Body(car.transform.Find("Wheel Back").gameObject);
        hb.velocity = Vector2.zero;
        Put(hull.gameObject, 20, 5);
        // At 3600°/s the wheel spins faster than its 5 units/s roll, and Dirt and Dirt Dust play
        // at the wheel's x, just below the road top.
        Put(wheel.gameObject, 10, 0.4f);
        wheel.velocity = new Vector2(5, 0);
        wheel.angularVelocity = 3600;
        Host.Frame(2);
        var dirt = new[] { car.transform.Find("Dirt(Clone)"), car.transform.Find("Dirt Dust(Clone)") };
        Assert.All(dirt, d => Assert.True(d.GetComponent<ParticleSystem>().isPlaying && d.position == new Vector3(wheel.transform.position.x, -0.05f)));
        // At 900°/s neither of them plays.
        wheel.angularVelocity = 900;
        Host.Frame(2);
        Assert.All(dirt, d => Assert.False(d.GetComponent<ParticleSystem>().isPlaying));
        // With no spin while moving at 10 units/s, the wheel is sliding, and both play again at
        // the wheel.
        wheel.angularVelocity = 0;
        wheel.velocity = new Vector2(10, 0);
        Host.Frame(2);
        Assert.All(dirt, d => Assert.True(d.GetComponent<ParticleSystem>().isPlaying && d.position == new Vector3(wheel.transform.position.x, -0.05f)));
        // The dirt objects are reused rather than duplicated, so there are still two under the
        // car.
        Assert.Equal(2, car.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Dirt")));

        // The silencer: the engine start plays flame and smoke unless the flame plays; gas-up stops the flame, blipping smokes.
        var silencer = car.GetComponentInChildren<Silencer>();
        var flame = silencer.transform.Find("Flame").GetComponent<ParticleSystem>();
        var smoke = silencer.transform.Find("Smoke").GetComponent<ParticleSystem>();
        bool[] Playing() => new[] { flame.isPlaying, smoke.isPlaying };
        // Both effects are stopped first so that each call's own effect can be seen.
        flame.Stop();
        smoke.Stop();
        silencer.StartEngine();
        Assert.Equal(new[] { true, true }, Playing());
        smoke.Stop();
        // With the flame already playing, the engine start leaves the smoke off.
        silencer.StartEngine();
        Assert.Equal(new[] { true, false }, Playing());
        silencer.GasUp();
        Assert.Equal(new[] { false, false }, Playing());
        silencer.Blipping();
        Assert.Equal(new[] { false, true }, Playing());

        // A clickable object held and let go; the listener kept at z 0.
        var button = Build.Obj("Clickable", null, typeof(BoxCollider2D));
        var click = button.AddComponent<ClickScript>();
        // Mouse down marks the object as clicked after a frame, and mouse up clears it at once.
        button.SendMessage("OnMouseDown");
        Host.Frame();
        Assert.True(click.clickedIs);
        button.SendMessage("OnMouseUp");
        Assert.False(click.clickedIs);
        var listener = Object.FindObjectOfType<AudioListenerHelper>().transform;
        // The listener helper puts z back to 0 within two frames and keeps x and y.
        listener.position = new Vector3(3, 4, -10);
        Host.Frame(2);
        Assert.Equal(new Vector3(3, 4, 0), listener.position);
        Assert.Empty(Host.Errors);
    }
}
