// Stands in for Unity's rendering side: Sprite, Renderer, SpriteRenderer, TrailRenderer, Animator, Camera and RectTransform (nothing is drawn or animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank sprite: only a name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>Base of the renderers; it can be switched off.</summary>
    public class Renderer : Component
    {
        private bool _enabled = true;

        protected Renderer() { }

        public bool enabled { get => _enabled; set => _enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>How long, in seconds, a point of the trail lasts.</summary>
        public float time = 5f;
    }

    /// <summary>
    /// Plays no animation; it records the states asked for with Play and the triggers set with
    /// SetTrigger while it is enabled on an active object (otherwise the calls do nothing).
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private List<string> _played;
        [NonSerialized] private List<string> _triggers;

        private List<string> PlayedList => _played ??= new List<string>();
        private List<string> TriggerList => _triggers ??= new List<string>();

        public void Play(string stateName)
        {
            if (isActiveAndEnabled) PlayedList.Add(stateName);
        }

        public void SetTrigger(string name)
        {
            if (isActiveAndEnabled) TriggerList.Add(name);
        }

        /// <summary>For tests: the state names passed to Play, oldest first.</summary>
        public IReadOnlyList<string> Played => PlayedList;

        /// <summary>For tests: the last state name passed to Play, or null.</summary>
        public string LastPlayed => PlayedList.Count > 0 ? PlayedList[PlayedList.Count - 1] : null;

        /// <summary>For tests: the trigger names passed to SetTrigger, oldest first.</summary>
        public IReadOnlyList<string> Triggers => TriggerList;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam && cam.enabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A Transform with a size: rect is sizeDelta wide and high, centred on the pivot (anchors are not
    /// modelled, so sizeDelta is the whole size).
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
