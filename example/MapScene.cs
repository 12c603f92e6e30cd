// The engine's part: a map scene, made in code as the scene file would hold it. Map_1, Map_2 and Map_3 share it;
// only the scene name (given at registration) differs. The road runs along x from the car spawn at 0 to the finish.
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the whole map scene in one call. The prefab root comes first, so that the cars,
    /// bloods and bullet go under it. After that come the road, the cameras, the UI and the
    /// gameplay objects, placed at rising x along the road.
    /// </summary>
    public static class MapScene
    {
        /// <summary>Where the finish (LevelManager) stands; the car spawns at (0, 1) on a road whose top is y = 0.</summary>
        public const float Finish = 400;

        public static void Build()
        {
            // The Language object is made first, ahead of every LanguageFitter that Build adds.
            Obj("Language").AddComponent<Language>();
            var prefabs = PrefabRoot();
            var cars = Cars.Make(prefabs, out var textCar);
            GarageScene.Sounds(prefabs);
            // One Hit clip stands in for every sound field, whether it takes a single clip or an
            // array of clips.
            var clip = Clip("Hit", 0.5f);
            var clips = new[] { clip };
            var bloods = new[] { Blood("Blood 1", prefabs), Blood("Blood 2", prefabs) };
            var bullet = Bullet(prefabs);

            // The road, the car spawn and the finish.
            var ground = Obj("Ground", null, new Vector3(Finish / 2, -1), typeof(SpriteRenderer));
            // The ground's centre is at x = Finish / 2 = 200 and its width is Finish + 100 = 500,
            // so it spans x -50 to 450. With y = -1 and a height of 2, its top is at y = 0.
            ground.tag = "GROUND";
            ground.AddComponent<BoxCollider2D>().size = new Vector2(Finish + 100, 2);
            // SpawnCar gets both car prefabs and the text car.
            Set(Obj("SpawnCar", null, new Vector3(0, 1)).AddComponent<SpawnCar>(), "cars", cars, "texto", textCar);
            // The finish trigger is 2 wide and 10 tall, so it spans x 399 to 401.
            Trigger("Finish", null, new Vector3(Finish, 1), new Vector2(2, 10)).AddComponent<LevelManager>();

            // The cameras.
            var cam = Obj("Main Camera", null, new Vector3(0, 3, -10), typeof(Camera), typeof(CinemachineBrain), typeof(AudioListenerHelper));
            // The brain goes on the main camera, the one tagged "MainCamera".
            cam.tag = "MainCamera";
            // Every virtual camera is a child of BehaviorCamera. With the brain shown, the live
            // camera is the enabled one with the highest priority, so at these numbers CM Main
            // (10) is the one that goes live first.
            var behavior = Obj("BehaviorCamera").AddComponent<BehaviorCamera>();
            var group = Obj("Target Group").AddComponent<CinemachineTargetGroup>();
            var triggerGroup = Obj("Target Trigger Group").AddComponent<CinemachineTargetGroup>();
            // Only the two group cameras follow their target groups. curveCameraDistance runs from
            // 9 at 0 to 16 at 40, which gives 12.5 at 20.
            Set(behavior, "vcamMain", Vcam("CM Main", behavior, 10), "vcamMainFly", Vcam("CM Main Fly", behavior, 8),
                "vcamEnemyCar", Vcam("CM Enemy Car", behavior, 9), "vcamGroup", Vcam("CM Group", behavior, 8, group.transform),
                "vcamTriggerGroup", Vcam("CM Trigger Group", behavior, 5, triggerGroup.transform), "vcamFinish", Vcam("CM Finish", behavior, 5),
                "targetGroup", group, "targetTriggerGroup", triggerGroup, "curveCameraDistance", Line(0, 9, 40, 16));

            // The UI: panels, texts, gauges and on-screen buttons.
            var input = Obj("InputController").AddComponent<InputController>();
            // Buttons.Press finds a button only while it is active in the hierarchy, so the
            // buttons under a panel can be pressed only while that panel is shown.
            var uiGo = Obj("UI");
            var ui = uiGo.AddComponent<UI>();
            var complete = Obj("Panel Level Complete", uiGo.transform, typeof(Image));
            // The "Garage" label is a child of the button, not of the panel.
            Text("Text", Buttons.Add("Btn Garage", complete.transform, ui.LoadGarage).transform, "Garage");
            // The skip panel is itself the button that is pressed.
            var skip = Buttons.Add("Panel Tap to Skip", uiGo.transform, ui.Skip);
            Text("txt Tap to Skip", skip.transform, "Tap to skip");
            var hud = Obj("HUD", uiGo.transform);
            // Held buttons take a down action and an up action, which Press reaches with the
            // phases "down" and "up".
            Buttons.AddHold("Btn Gas", hud.transform, input.GasDown, input.GasUp);
            Buttons.AddHold("Btn Brake", hud.transform, input.BrakeDown, input.BrakeUp);
            // Rotate Left passes 1 and Rotate Right passes -1. Both stop on release.
            Buttons.AddHold("Btn Rotate Left", hud.transform, () => ui.RotateCar(1), ui.StopRotate);
            Buttons.AddHold("Btn Rotate Right", hud.transform, () => ui.RotateCar(-1), ui.StopRotate);
            Buttons.Add("Btn Pause", hud.transform, ui.Pause);
            var pause = Obj("Panel Pause", uiGo.transform, typeof(Image));
            Buttons.Add("Btn Resume", pause.transform, ui.Resume);
            Buttons.Add("Btn Restart", pause.transform, ui.Restart);
            // txtMessage starts as "Out of fuel" and txtCoins as "0". The other texts start empty.
            Set(ui, "p_LevelComplete", complete, "p_ToSkip", skip, "hud", hud, "p_Pause", pause,
                "txtMessage", Text("txt Message", complete.transform, "Out of fuel"), "txtCoins", Text("txt Coins", hud.transform, "0"),
                "txtDownedEnemies", Text("txt Downed Enemies", complete.transform), "txtDamagesDone", Text("txt Damages Done", complete.transform),
                "txtCoinsByDowned", Text("txt Coins By Downed", complete.transform), "txtCoinsByDamage", Text("txt Coins By Damage", complete.transform),
                "txtEarned", Text("txt Earned", complete.transform));

            var gauge = Obj("Fuel Gauge", uiGo.transform, typeof(Image), typeof(Animator));
            // The fuel curve has a single key, so it returns 20 at any time.
            Set(gauge.AddComponent<FuelDatchick>(), "fuelCurve", new AnimationCurve(new Keyframe(0, 20)),
                "arrow", Obj("Arrow", gauge.transform, typeof(Image)).transform, "anmtr", gauge.GetComponent<Animator>());
            Obj("Path Bar", uiGo.transform, typeof(Slider)).AddComponent<PathShower>();
            // The bar is a 200 × 20 child of "Health Bar". Healthbar goes on that parent and
            // points down at the bar.
            var bar = Obj("Bar", Obj("Health Bar", uiGo.transform).transform).AddComponent<Image>();
            bar.rectTransform.sizeDelta = new Vector2(200, 20);
            Set(bar.transform.parent.gameObject.AddComponent<Healthbar>(), "bar", bar);

            // Texts that a LanguageFitter turns Russian: one of each text kind.
            Set(Text("txt Distance", uiGo.transform, "Distance").gameObject.AddComponent<LanguageFitter>(), "text", "Дистанция");
            // This covers the UI kind of TextMeshPro; the sign below covers the world kind.
            var hint = Obj("txt Hint", uiGo.transform).AddComponent<TextMeshProUGUI>();
            hint.text = "Hold gas";
            Set(hint.gameObject.AddComponent<LanguageFitter>(), "text", "Жми газ");
            // The start sign stands in the world at (4, 3), just ahead of the spawn.
            var sign = Obj("Sign Start", null, new Vector3(4, 3)).AddComponent<TextMeshPro>();
            sign.text = "Start";
            Set(sign.gameObject.AddComponent<LanguageFitter>(), "text", "Старт");

            Obj("SlowMoManager").AddComponent<SlowMoManager>();
            // The pool gets the two blood prefabs and the enemy bullet, with an initCount of 2.
            Set(Obj("PoolObjects").AddComponent<PoolObjects>(), "prefabs", new List<GameObject>(bloods) { bullet }, "initCount", 2);
            Obj("Optimizator").AddComponent<Optimizator>();
            // The ambient loop, playing from the start as play-on-awake would; EbayjaZatichka mutes it with the sound off.
            var ambient = Obj("Ambient", null, typeof(AudioSource), typeof(EbayjaZatichka)).GetComponent<AudioSource>();
            // The ambient clip lasts 4 seconds and loops.
            ambient.clip = Clip("Ambient", 4);
            ambient.loop = true;
            ambient.Play();

            // Along the road, one of each gameplay object.
            Set(Trigger("Sound Launcher", null, new Vector3(20, 3), new Vector2(1, 6)).AddComponent<SoundLauncher>(), "clang", clip);
            // The enemy vehicle stands at x = 40.
            Vehicle(prefabs, bullet, bloods, clips);
            // The root trigger is 2.5 tall, so centring it at y = 1.25 puts its bottom on the
            // road's top at y = 0.
            Stickman<Enemy>("Enemy", null, new Vector3(80, 1.25f), bloods, clips);
            var trooper = Stickman<EnemyTrooper>("Enemy Trooper", null, new Vector3(110, 1.25f), bloods, clips);
            // The trooper's gun is mirrored, so it faces back toward the spawn at x = 0.
            Set(trooper, "gun", Gun(trooper.transform, bullet, true), "shots", clips);
            Obstacle(clips);
            Tower(clips);
            // The activator spans x 132 to 148 and gets an empty list of objects.
            Set(Trigger("Activator", null, new Vector3(140, 3), new Vector2(16, 10)).AddComponent<ActivatorObjects>(), "objects", new List<GameObject>());
            var pile = Obj("Obstacle Pile", null, new Vector3(160, 0.5f));
            for (int i = 0; i < 3; i++)
            {
                // The three parts sit at x -1.1, 0 and 1.1 around the pile at x = 160.
                var part = Obj("Obstacle Part " + (i + 1), pile.transform, new Vector3(i * 1.1f - 1.1f, 0), typeof(SpriteRenderer), typeof(Rigidbody2D));
                part.AddComponent<BoxCollider2D>();
                part.AddComponent<ObstaclePart>();
            }
            // The flying enemy is a prefab: it is built under the inactive root at the origin. Its
            // Animator and root body are added after Stickman returns, and its layer 21 replaces
            // the 8 that Stickman set.
            var flyMeat = Stickman<EnemyFlyMeat>("Enemy Fly Meat", prefabs, Vector3.zero, bloods, clips);
            Set(flyMeat, "animator", flyMeat.gameObject.AddComponent<Animator>(), "flyScreams", clips);
            flyMeat.gameObject.AddComponent<Rigidbody2D>();
            flyMeat.gameObject.layer = 21;
            // The area spans x 180 to 220 and y 0 to 20.
            Set(Trigger("Area Fly Meat", null, new Vector3(200, 10), new Vector2(40, 20)).AddComponent<AreaSpawnFlyMeat>(), "enemyFlyMeat", new[] { flyMeat.gameObject });
            Trigger("Cinematic Trigger", null, new Vector3(250, 3), new Vector2(2, 10)).AddComponent<CinematicTrigger>();
            // The destroyer stands at 420, 20 past the finish.
            Trigger("Car Destroyer", null, new Vector3(Finish + 20, 3), new Vector2(2, 20)).AddComponent<CarDestroyer>();
        }

        /// <summary>
        /// Each virtual camera goes under BehaviorCamera's object. Follow stays null unless a
        /// target is given.
        /// </summary>
        static CinemachineVirtualCamera Vcam(string name, BehaviorCamera parent, int priority, Transform follow = null)
        {
            var vcam = Obj(name, parent.transform).AddComponent<CinemachineVirtualCamera>();
            vcam.Priority = priority;
            vcam.Follow = follow;
            return vcam;
        }

        static GameObject Blood(string name, Transform prefabs)
        {
            var blood = Cars.Particle(name, prefabs);
            var main = blood.GetComponent<ParticleSystem>().main;
            main.duration = 1;
            // Each particle's start colour is picked between the two dark reds.
            main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.5f, 0, 0), new Color(0.8f, 0, 0));
            blood.AddComponent<Blood>();
            return blood;
        }

        /// <summary>The enemies' bullet: its collider comes on a frame after it is fired.</summary>
        static GameObject Bullet(Transform prefabs)
        {
            var bullet = Obj("Enemy Bullet", prefabs, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
            bullet.tag = "BULLET";
            // The enemy bullet is on layer 16, tagged "BULLET", and has a mass of only 0.05.
            bullet.layer = 16;
            bullet.GetComponent<Rigidbody2D>().mass = 0.05f;
            var box = bullet.GetComponent<BoxCollider2D>();
            box.size = new Vector2(0.3f, 0.1f);
            box.enabled = false;
            Set(bullet.AddComponent<Bullet>(), "sparkMetall", Cars.Particle("Spark Metal", prefabs), "sparkStickman", Cars.Particle("Spark Stickman", prefabs),
                "sparkGround", Cars.Particle("Spark Ground", prefabs), "metalKicks", new[] { Clip("Metal Kick", 0.3f) });
            return bullet;
        }

        /// <summary>An enemy of type T: a trigger on its root, limbs with (not yet simulated) bodies, one of them the Hip, and the IKs.</summary>
        static T Stickman<T>(string name, Transform parent, Vector3 position, GameObject[] bloods, AudioClip[] screams) where T : Enemy
        {
            // The trigger is 1 × 2.5 and centred on the root.
            var root = Trigger(name, parent, position, new Vector2(1, 2.5f));
            // A standing enemy's root is on an enemy layer, so the car's weapon fires at it.
            root.layer = 8;
            var colliders = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            // The colliders and bodies are added in the same limb order, so index i in "colliders"
            // and "rb2ds" is the same limb, and index 0 is the Hip.
            foreach (var (limb, y) in new[] { ("Hip", 0f), ("Torso", 0.5f), ("Head", 1f), ("Leg", -0.6f) })
            {
                var part = Obj(limb, root.transform, new Vector3(0, y), typeof(SpriteRenderer));
                part.tag = "MEAT";
                var box = part.AddComponent<BoxCollider2D>();
                box.size = new Vector2(0.3f, 0.5f);
                colliders.Add(box);
                var body = part.AddComponent<Rigidbody2D>();
                // The limbs start with simulation off, so they hang on the root until a script
                // turns them on.
                body.simulated = false;
                body.mass = 0.5f;
                bodies.Add(body);
            }
            var enemy = root.AddComponent<T>();
            return Set(enemy, "colliders", colliders.ToArray(), "rb2ds", bodies.ToArray(), "IKs", Obj("IKs", root.transform), "screams", screams, "bloods", bloods);
        }

        /// <summary>A trooper's gun; a mirrored one (x scale -1) fires to the left.</summary>
        static Transform Gun(Transform trooper, GameObject bullet, bool mirrored)
        {
            var gun = Obj("Gun", trooper, new Vector3(0, 0.6f), typeof(SpriteRenderer));
            // The x scale of -1 flips the children too: the spawn point at local x = 0.7 lands at
            // -0.7 on the trooper's side.
            gun.transform.localScale = new Vector3(mirrored ? -1 : 1, 1, 1);
            var splash = Obj("Splash", gun.transform, new Vector3(0.8f, 0), typeof(SpriteRenderer), typeof(Animator));
            // curveOffsetRotation runs from -5 at 0 to 0 at 60.
            Set(gun.AddComponent<Gun>(), "bullet", bullet, "spawnPoint", Obj("Spawn Point", gun.transform, new Vector3(0.7f, 0)).transform,
                "curveOffsetRotation", Line(0, -5, 60, 0), "splashes", new[] { Art("Splash 1"), Art("Splash 2") },
                "splashRender", splash.GetComponent<SpriteRenderer>(), "splashAnimator", splash.GetComponent<Animator>());
            return gun.transform;
        }

        /// <summary>The enemy vehicle, driven by its wheel joints, with a trooper on it.</summary>
        static void Vehicle(Transform prefabs, GameObject bullet, GameObject[] bloods, AudioClip[] clips)
        {
            var root = Obj("Enemy Vehicle", null, new Vector3(40, 1), typeof(Rigidbody2D));
            var spark = Cars.Particle("Vehicle Spark", prefabs);
            var hull = Obj("Hull", root.transform, new Vector3(0, 0.2f), typeof(SpriteRenderer));
            // The hull and both wheels are on layer 15.
            hull.layer = 15;
            hull.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.8f);
            Set(hull.AddComponent<VehiclePart>(), "sounds", clips, "spark", spark);
            for (int i = 0; i < 2; i++)
            {
                // The wheels sit at x = ±1.2. Each one gets its own wheel joint on the root.
                var wheel = Obj(i == 0 ? "Wheel Back" : "Wheel Front", root.transform, new Vector3(i == 0 ? -1.2f : 1.2f, -0.5f), typeof(SpriteRenderer));
                wheel.layer = 15;
                wheel.AddComponent<CircleCollider2D>().radius = 0.5f;
                root.AddComponent<WheelJoint2D>().connectedBody = wheel.AddComponent<Rigidbody2D>();
            }
            var trooper = Stickman<EnemyTrooperOnCar>("Enemy Trooper On Car", root.transform, new Vector3(0, 1.9f), bloods, clips);
            // Layer 14 replaces the layer 8 that Stickman gave the root. This trooper's gun is not
            // mirrored.
            trooper.gameObject.layer = 14;
            Set(trooper, "gun", Gun(trooper.transform, bullet, false), "shots", clips);
            Set(root.AddComponent<EnemyVehicle>(), "corpus", root.GetComponent<Rigidbody2D>(), "engineSound", Clip("Enemy Engine", 2));
        }

        /// <summary>Pieces with bodies under a trigger; they wait, not simulated, for the car.</summary>
        static GameObject Pieces(string name, Vector3 position, Vector2 size)
        {
            var root = Trigger(name, null, position, size);
            for (int i = 0; i < 3; i++)
            {
                // The three pieces split the height evenly. For the obstacle, with a height of 3,
                // each piece is 1 tall, at y -1, 0 and 1. For the tower, with a height of 6, each
                // is 2 tall, at y -2, 0 and 2.
                var piece = Obj("Piece " + (i + 1), root.transform, new Vector3(0, (i - 1) * size.y / 3), typeof(SpriteRenderer), typeof(Rigidbody2D));
                piece.AddComponent<BoxCollider2D>().size = new Vector2(size.x, size.y / 3);
            }
            return root;
        }

        static void Obstacle(AudioClip[] clips)
        {
            // The obstacle stands at x = 120. Its rotations are the four right angles.
            Set(Pieces("Destructable Obstacle", new Vector3(120, 1.5f), new Vector2(1, 3)).AddComponent<DestructabaleObstacle>(),
                "Rotates", new[] { 0, 90, 180, 270 }, "sounds", clips);
        }

        static void Tower(AudioClip[] clips)
        {
            // The tower is centred at y = 3 and is 6 tall, so it stands on the road at y = 0, at
            // the same x as the Activator.
            Set(Pieces("Tower", new Vector3(140, 3), new Vector2(2, 6)).AddComponent<Tower>(), "sounds", clips);
        }
    }
}
