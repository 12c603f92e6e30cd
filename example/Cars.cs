// The engine's part: the car prefabs of a scene, made in code as the prefab files would hold them.
using UnityEngine;
using TMPro;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds every car object under the prefab root that Make is given. Each car is a Rigidbody2D
    /// root whose parts are wired to it by joints, and whose scripts get their fields through Set,
    /// pair by pair. The Car component is set last, once every part it points to exists.
    /// </summary>
    public static class Cars
    {
        /// <summary>
        /// The cars Car_1 and Car_2 (the fifth character of the name is the number) and the text car, under the
        /// scene's prefab root.
        /// </summary>
        public static GameObject[] Make(Transform prefabs, out GameObject textCar)
        {
            // A single spark prefab is shared: each of the three cars gets this same object as its
            // "spark" field.
            var spark = Particle("Spark", prefabs);
            // The number picks what differs between cars. Only number 2 gets a saw, and maxSpeed
            // is -5000 + 500 × number, so Car_1 gets -4500 and Car_2 gets -4000.
            var cars = new[] { Car("Car_1", prefabs, spark, 1), Car("Car_2", prefabs, spark, 2) };
            // The text car is built as number 3, so its maxSpeed is -3500 and it has no saw. It
            // goes back through the out parameter, not in the array.
            textCar = Car("Textox", prefabs, spark, 3);
            var tmp = textCar.AddComponent<TextMeshPro>();
            tmp.text = "TEXT";
            var texto = textCar.AddComponent<Texto>();
            // Find looks the wheels up by the names the wheel loop in Car gives them. If those
            // names change, Find returns null and .gameObject throws.
            Set(texto, "objectsForDisable", new[] { textCar.transform.Find("Wheel Back").gameObject, textCar.transform.Find("Wheel Front").gameObject });
            return cars;
        }

        /// <summary>
        /// The main module writes through to the system, so the new lifetime sticks without being
        /// assigned back.
        /// </summary>
        public static GameObject Particle(string name, Transform parent)
        {
            var ps = Obj(name, parent).AddComponent<ParticleSystem>();
            var main = ps.main;
            main.startLifetime = 0.5f;
            return ps.gameObject;
        }

        /// <summary>
        /// Every part starts tagged "CAR", with a sprite named after the part and layer 0 unless
        /// another is given. Callers override the tag or layer where a part must differ.
        /// </summary>
        static GameObject Part(string name, Transform car, Vector3 position, int layer = 0)
        {
            var go = Obj(name, car, position, typeof(SpriteRenderer));
            go.layer = layer;
            go.tag = "CAR";
            go.GetComponent<SpriteRenderer>().sprite = Art(name);
            return go;
        }

        static GameObject Car(string name, Transform prefabs, GameObject spark, int number)
        {
            // The root body, with a mass of 20, is the "corpus". The armors' fixed joints and the
            // Car component both refer to it.
            var root = Obj(name, prefabs, typeof(Rigidbody2D));
            root.tag = "CAR";
            var corpus = root.GetComponent<Rigidbody2D>();
            corpus.mass = 20;

            var engine = Part("Engine", root.transform, new Vector3(0.8f, 0.4f));
            var kit = new GameObject[3];
            for (int i = 0; i < kit.Length; i++)
            {
                // The engine's three kits are empty children named "Kit 1" to "Kit 3".
                kit[i] = Obj("Kit " + (i + 1), engine.transform);
            }
            // The curves are linear. curveScale runs from 1 at 0 to 1.4 at 4, so it gives 1.2 at
            // 2. curveAcceleration runs from 800 at 0 to 1800 at 3.
            Set(engine.AddComponent<Engine>(), "curveScale", Line(0, 1, 4, 1.4f), "curveAcceleration", Line(0, 800, 3, 1800), "engineKit", kit);

            var stabs = Obj("Stabs", root.transform);
            Part("Stab", stabs.transform, Vector3.zero);
            // curveSuspension starts at 2.18, the same frequency the wheel joints below are given,
            // and rises to 6 at stage 4.
            Set(stabs.AddComponent<Stabs>(), "countStage", 4, "curveSuspension", Line(0, 2.18f, 4, 6));

            var fuelTank = Part("FuelTank", root.transform, new Vector3(-0.9f, 0.4f));
            // The fuel curves span 0 to 8: the scale goes from 1 to 1.5, and the volume from 30 to
            // 130 (80 at 4).
            Set(fuelTank.AddComponent<FuelTank>(), "scaleCurve", Line(0, 1, 8, 1.5f), "curveFuelVolume", Line(0, 30, 8, 130));
            var transmission = Part("Transmission", root.transform, new Vector3(0, 0.2f));
            // The speed values are negative and grow in size, from -5000 at 0 to -8500 at 4, in
            // the same sign as the Car's maxSpeed.
            Set(transmission.AddComponent<Transmission>(), "curveMaxSpeed", Line(0, -5000, 4, -8500));

            var armors = new GameObject[2];
            for (int i = 0; i < armors.Length; i++)
            {
                // The two armors sit at x = -0.6 and x = 0.6, both at y = 0.9, on layer 12.
                armors[i] = Part("Armor " + (i + 1), root.transform, new Vector3(-0.6f + 1.2f * i, 0.9f), 12);
                armors[i].AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.2f);
                armors[i].AddComponent<Rigidbody2D>().mass = 1;
                armors[i].AddComponent<FixedJoint2D>().connectedBody = corpus;
                armors[i].AddComponent<Armor>();
            }

            var weapon = Part("Weapon", root.transform, new Vector3(0.5f, 1.2f));
            // The weapon drops the "CAR" tag that Part gave it.
            weapon.tag = "Untagged";
            var range = weapon.AddComponent<BoxCollider2D>();
            range.isTrigger = true;
            // The range (0.5 to 14.5 ahead) stops short of the garage's car destroyers at x = ±17.
            range.size = new Vector2(14, 4);
            range.offset = new Vector2(7, 0);
            var flash = Obj("Flash", weapon.transform, new Vector3(0.6f, 0), typeof(Animator));
            // Each car gets its own bullet prefab, named after the car, and fires at a rate of 1.
            Set(weapon.AddComponent<WeaponGun>(), "bullet", PlayerBullet(name, prefabs), "spawnPoint", Obj("Spawn Point", weapon.transform, new Vector3(0.7f, 0)).transform,
                "animatorFlash", flash.GetComponent<Animator>(), "shot", Clip("Shot", 0.4f), "rateOfFire", 1f);

            // The dirt particles are made once per car, under the prefab root rather than under
            // the car.
            var dirt = new[] { Particle("Dirt", prefabs), Particle("Dirt Dust", prefabs) };
            var wheelSprites = new[] { Art("Wheel 0"), Art("Wheel 1"), Art("Wheel 2"), Art("Wheel 3") };
            for (int i = 0; i < 2; i++)
            {
                // With i = 0 this is the back wheel at x = -1; with i = 1 it is the front wheel at
                // x = 1. Both sit on layer 13.
                var wheel = Part(i == 0 ? "Wheel Back" : "Wheel Front", root.transform, new Vector3(i == 0 ? -1 : 1, -0.5f), 13);
                wheel.AddComponent<CircleCollider2D>().radius = 0.5f;
                var body = wheel.AddComponent<Rigidbody2D>();
                Set(wheel.AddComponent<Wheel>(), "wheelSprites", wheelSprites, "curveRadius", Line(0, 0.5f, 3, 0.65f), "particleDirt", dirt);
                // Each wheel gets its own WheelJoint2D on the root, so the root ends up with two.
                // The suspension is a struct: it is copied, changed and assigned back, because
                // changing the copy alone would be lost.
                var joint = root.AddComponent<WheelJoint2D>();
                joint.connectedBody = body;
                var suspension = joint.suspension;
                suspension.frequency = 2.18f;
                joint.suspension = suspension;
            }

            var silencer = Obj("Silencer", root.transform, new Vector3(-1.3f, 0));
            Set(silencer.AddComponent<Silencer>(), "flame", Particle("Flame", silencer.transform).GetComponent<ParticleSystem>(),
                "startEngine", Particle("Smoke", silencer.transform).GetComponent<ParticleSystem>());

            // The hull is a separate body on layer 12, with a mass of 10 against the root's 20.
            var hull = Part("Body", root.transform, Vector3.zero, 12);
            hull.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 0.6f);
            hull.AddComponent<Rigidbody2D>().mass = 10;

            var player = Obj("Player", root.transform, new Vector3(0, 1.6f), typeof(Animator));
            Set(player.AddComponent<Player>(), "gun", weapon.transform);
            foreach (var limb in new[] { "Head", "Torso" })
            {
                // The head sits 0.5 above the torso. Both limbs get bodies of mass 0.5 on layer
                // 12.
                var part = Obj(limb, player.transform, new Vector3(0, limb == "Head" ? 0.5f : 0));
                part.layer = 12;
                part.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
                part.AddComponent<Rigidbody2D>().mass = 0.5f;
                part.AddComponent<PlayerStickPart>();
            }

            // Car_2 carries a saw, turned by a wheel joint on its holder.
            GameObject sawHolder = null;
            // For every number but 2, sawHolder stays null, and the Car's "sawHolder" field is set
            // to null.
            if (number == 2)
            {
                sawHolder = Obj("Saw Holder", root.transform, new Vector3(1.5f, 0.3f), typeof(SawHolder));
                var saw = Obj("Saw", sawHolder.transform, Vector3.zero, typeof(SpriteRenderer), typeof(Rigidbody2D));
                saw.AddComponent<CircleCollider2D>().radius = 0.4f;
                Set(saw.AddComponent<Saw>(), "sounds", new[] { Clip("Saw", 0.5f) });
                saw.AddComponent<SawHandler>();
                // The holder's wheel joint turns the saw's body.
                sawHolder.AddComponent<WheelJoint2D>().connectedBody = saw.GetComponent<Rigidbody2D>();
            }

            // The preview is a separate object under the prefab root, not a child of the car, and
            // is found by its "CAR_PREVIEW" tag.
            var preview = Obj(name + " Preview", prefabs, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
            preview.tag = "CAR_PREVIEW";
            preview.GetComponent<BoxCollider2D>().size = new Vector2(2.4f, 1);

            Set(root.AddComponent<Car>(), "corpus", corpus, "stabs", stabs, "engine", engine, "fuelTank", fuelTank, "transmission", transmission,
                "weapons", new[] { weapon }, "armors", armors, "spark", spark, "preview", preview, "sawHolder", sawHolder, "maxSpeed", -5000f + 500 * number);
            return root;
        }

        static GameObject PlayerBullet(string car, Transform prefabs)
        {
            // The bullet carries two colliders: a 0.3 × 0.1 box and a circle of radius 0.05.
            var bullet = Obj(car + " Bullet", prefabs, typeof(SpriteRenderer), typeof(TrailRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CircleCollider2D));
            bullet.tag = "BULLET_PLAYER";
            bullet.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.1f);
            bullet.GetComponent<CircleCollider2D>().radius = 0.05f;
            // Fast (180 units/s): it meets what it passes between steps.
            bullet.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            Particle("Trail Sparks", bullet.transform);
            bullet.AddComponent<BulletPlayer>();
            return bullet;
        }
    }
}
