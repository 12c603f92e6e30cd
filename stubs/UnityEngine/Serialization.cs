// Stands in for the Unity serializer's part in the engine: default values of serialized fields, Instantiate's
// copy of a hierarchy (serialized fields, references into the copied hierarchy pointed at their clones),
// and setting a field by name as a scene file would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();

        /// <summary>The serialized fields of a script: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // List<List<int>> and List<int[]> pass this check, whereas Unity's serializer
                // skips nested container types.
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return t.IsValueType || t.IsSerializable;
            }
            return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>Fills null serialized fields of a new script with empty values, as the serializer does.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7 || (depth == 0 && !(target is MonoBehaviour)))
            {
                return;
            }
            foreach (var f in SerializedFields(target.GetType(), typeof(MonoBehaviour)))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                var t = f.FieldType;
                object value;
                if (t == typeof(string))
                {
                    value = string.Empty;
                }
                else if (t.IsArray)
                {
                    value = Array.CreateInstance(t.GetElementType(), 0);
                }
                else
                {
                    value = Activator.CreateInstance(t, true);
                    if (!(t.IsGenericType))
                    {
                        FillDefaults(value, depth + 1);
                    }
                }
                f.SetValue(target, value);
            }
        }

        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (!t.IsValueType)
            {
                return false;
            }
            if (!plain.TryGetValue(t, out bool result))
            {
                plain[t] = true;
                result = true;
                for (var b = t; b != null && result; b = b.BaseType)
                {
                    foreach (var f in b.GetFields(Fields))
                    {
                        result &= IsPlain(f.FieldType);
                    }
                }
                plain[t] = result;
            }
            return result;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || IsPlain(value.GetType()))
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var clone) ? clone : o;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, map));
                }
                return list;
            }
            if (type.IsValueType || type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }

        static void CopyComponent(Component source, Component target, Dictionary<object, object> map)
        {
            if (source is Behaviour b)
            {
                ((Behaviour)target).EnabledRaw = b.EnabledRaw;
            }
            bool script = source is MonoBehaviour;
            var stop = script ? typeof(MonoBehaviour) : source is Transform ? typeof(Component) : typeof(Behaviour);
            for (var t = source.GetType(); t != stop && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (var f in script ? SerializedFields(t, t.BaseType) : t.GetFields(Fields))
                {
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<GameObject> made)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.ActiveRaw = source.activeSelf;
            if (parent != null)
            {
                clone.transform.SetParentRaw(parent);
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            made.Add(clone);
            foreach (var c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = clone.Attach(c.GetType());
                }
            }
            foreach (var child in source.transform.children)
            {
                if (!child.destroyed)
                {
                    CloneTree(child.gameObject, clone.transform, map, made);
                }
            }
            return clone;
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original is Component component ? component.gameObject : original as GameObject;
            // Unity's Instantiate also clones objects that are neither GameObjects nor Components,
            // such as ScriptableObjects; this stub throws for them.
            if (source == null)
            {
                throw new NotSupportedException("Instantiate takes a GameObject or a Component");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            var root = CloneTree(source, null, map, made);
            foreach (var pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyComponent(c, (Component)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParentRaw(parent);
            }
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            foreach (var go in made)
            {
                foreach (var c in go.components.ToArray())
                {
                    Engine.Added(c);
                }
            }
            return (T)map[original];
        }

        /// <summary>Sets a field (any access, declared on the type or a base) or else a property, converting the value.</summary>
        internal static void SetField(object target, string name, object value)
        {
            // Unlike Unity's scene loading, which fills only serialized fields, this sets any
            // instance field, even a private non-serialized one, and falls back to a writable
            // property.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return;
                }
                var p = t.GetProperty(name, Fields);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + name);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IEnumerable items && !(value is string) && (type.IsArray || type.IsGenericType))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                {
                    list.Add(Convert(item, elementType));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                var array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
