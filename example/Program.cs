// The engine's part: loads scene 0 and runs the frames, driven by typed commands:
//   key NAME [N]      holds a key for N frames (default 1)
//   click NAME        presses an on-screen button by its object name (held buttons: click NAME down|up)
//   wait N            runs N frames
// After each line it prints the active scene and every active text as "object: text".
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>Registers the scenes in build order: Garage is 0.</summary>
        public static void Register()
        {
            Host.AddScene("Garage", GarageScene.Build);
            for (int i = 1; i <= 3; i++)
            {
                Host.AddScene("Map_" + i, MapScene.Build);
            }
        }

        /// <summary>Loads a scene as the engine does (at the end of a frame) and runs that frame.</summary>
        public static void Load(string name)
        {
            SceneManager.LoadScene(name);
            Host.Frame();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene(0);
            Host.Frame();
            Print();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (!Run(words))
                {
                    Console.WriteLine("? " + line);
                }
                Print();
            }
        }

        static bool Run(string[] words)
        {
            int count;
            switch (words[0])
            {
                case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key):
                    count = words.Length > 2 ? int.Parse(words[2]) : 1;
                    Host.Hold(key);
                    Host.Frame(count);
                    Host.Release(key);
                    Host.Frame();
                    return true;
                case "click" when words.Length > 1:
                    string phase = words[words.Length - 1] == "down" || words[words.Length - 1] == "up" ? words[words.Length - 1] : null;
                    string name = string.Join(" ", words.Skip(1).Take(words.Length - (phase == null ? 1 : 2)));
                    bool pressed = Buttons.Press(name, phase);
                    // Two frames: a scene that the click loads is loaded at the end of the first and started in the second.
                    Host.Frame(2);
                    return pressed;
                case "wait" when words.Length > 1 && int.TryParse(words[1], out count):
                    Host.Frame(count);
                    return true;
            }
            return false;
        }

        static void Print()
        {
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Console.WriteLine(text.name + ": " + text.text);
            }
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            {
                Console.WriteLine(text.name + ": " + text.text);
            }
        }
    }
}
