// Stands in for UnityEngine.Component and UnityEngine.Behaviour: parts of a GameObject, and those that can be switched off.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        internal void Bind(GameObject go)
        {
            owner = go;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return owner.tag == value;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            owner.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour mb)
                {
                    Engine.Refresh(mb);
                }
            }
        }

        /// <summary>
        /// Sets the flag without the Refresh that enabled runs, so no OnEnable or OnDisable
        /// follows; Unity's Behaviour has no such member.
        /// </summary>
        internal bool EnabledRaw
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
        }
    }
}
