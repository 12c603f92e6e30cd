using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Example;
using Xunit;

/// <summary>
/// Starts each test as a fresh run of the game: the engine's state ended, saved data empty in a file of
/// the tests' own, and the game's statics back at the values they had when the program started.
/// </summary>
static class World
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "playerprefs-tests-" + Environment.ProcessId + ".txt");
    static Dictionary<FieldInfo, object> statics;

    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Host.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        if (statics == null)
        {
            statics = new Dictionary<FieldInfo, object>();
            foreach (var type in typeof(Car).Assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
                }
            }
        }
        foreach (var pair in statics)
        {
            pair.Key.SetValue(null, pair.Value);
            if (pair.Value is System.Collections.IList list && !list.IsFixedSize) list.Clear();
        }
    }

    /// <summary>A fresh run with the given saved data, in Map_1 after its first frame; gives its car.</summary>
    public static Car Load(Action saved = null)
    {
        Fresh();
        saved?.Invoke();
        Scenes.Register();
        Scenes.Load("Map_1");
        Host.Frame();
        return UnityEngine.Object.FindObjectOfType<Car>();
    }

    /// <summary>Holds a key for a frame, releases it and runs the frames after.</summary>
    public static void Key(KeyCode key, int after = 1)
    {
        Host.Hold(key);
        Host.Frame();
        Host.Release(key);
        Host.Frame(after);
    }

    /// <summary>Presses an active on-screen button (phase "down" or "up" for a held one) and runs the frames after.</summary>
    public static void Click(string button, string phase = null, int after = 1)
    {
        Assert.True(Buttons.Press(button, phase), button);
        Host.Frame(after);
    }

    public static GameObject Ui(string path) => GameObject.Find("UI").transform.Find(path).gameObject;
    public static string Text(string path) => Ui(path).GetComponent<Text>().text;
}
