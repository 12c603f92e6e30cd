// The engine's part: what a scene file would hold, made in code. Helpers to make objects, blank art and silent clips.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Build
    {
        /// <summary>A new object under parent, with the given components.</summary>
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
        {
            var go = Obj(name, parent, components);
            go.transform.localPosition = position;
            return go;
        }

        public static GameObject Trigger(string name, Transform parent, Vector3 position, Vector2 size)
        {
            var box = Obj(name, parent, position).AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return box.gameObject;
        }

        /// <summary>Sets serialized fields by name, as the scene file would, and gives the component back.</summary>
        public static T Set<T>(T target, params object[] fieldsAndValues) where T : UnityEngine.Object
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                Host.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
            }
            return target;
        }

        /// <summary>The inactive root that holds a scene's prefabs: they never wake, their clones do.</summary>
        public static Transform PrefabRoot()
        {
            var root = new GameObject("Prefabs");
            root.SetActive(false);
            return root.transform;
        }

        public static Sprite Art(string name)
        {
            return new Sprite(name);
        }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Clip(string name, float seconds = 1f)
        {
            return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static AnimationCurve Line(float t0, float v0, float t1, float v1)
        {
            return AnimationCurve.Linear(t0, v0, t1, v1);
        }
    }

    /// <summary>
    /// The scene's on-screen buttons, bound to the scripts' methods as a scene file binds them: a click, or
    /// a press and a release for the buttons that are held.
    /// </summary>
    public static class Buttons
    {
        static readonly Dictionary<GameObject, Action[]> bound = new Dictionary<GameObject, Action[]>();

        public static GameObject Add(string name, Transform parent, Action click)
        {
            var go = Build.Obj(name, parent, typeof(Image));
            bound[go] = new[] { click };
            return go;
        }

        public static GameObject AddHold(string name, Transform parent, Action down, Action up)
        {
            var go = Build.Obj(name, parent, typeof(Image));
            bound[go] = new[] { down, up };
            return go;
        }

        /// <summary>Presses an active on-screen button by its object name: phase null clicks, "down" or "up" holds.</summary>
        public static bool Press(string name, string phase = null)
        {
            foreach (var pair in bound)
            {
                if (pair.Key && pair.Key.name == name && pair.Key.activeInHierarchy && pair.Value.Length == (phase == null ? 1 : 2))
                {
                    try
                    {
                        pair.Value[phase == "up" ? 1 : 0]();
                    }
                    catch (Exception e)
                    {
                        Host.Errors.Add(e);
                        Console.Error.WriteLine(e);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
