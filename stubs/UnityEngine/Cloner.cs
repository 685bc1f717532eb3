// Stand-in for Unity's Instantiate and serialized defaults: copies a GameObject hierarchy with its
// public and [SerializeField] fields, references into the copy pointing at the copies (shared/ENGINE.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(Component); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType)));
            }
            return fieldCache[type] = list.ToArray();
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray) return IsSerializableElement(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(type.GetGenericArguments()[0]);
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type) =>
            type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            typeof(UnityEventBase).IsAssignableFrom(type) ||
            (type.IsDefined(typeof(SerializableAttribute)) && !type.IsGenericType && !type.IsArray && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace != "System");

        /// <summary>Serialized fields are never null in Unity: an empty string, list, array or object.</summary>
        internal static void FillSerializedDefaults(object target)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.FieldType.IsValueType || field.GetValue(target) != null || typeof(Object).IsAssignableFrom(field.FieldType)) continue;
                var type = field.FieldType;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else
                {
                    var value = Activator.CreateInstance(type, true);
                    if (!(value is IList)) FillSerializedDefaults(value);
                    field.SetValue(target, value);
                }
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            if (source.activeSelf) copy.SetActive(true);
            return (Object)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                if (component is Behaviour behaviour) ((Behaviour)clone).enabled = behaviour.enabled;
                map[component] = clone;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                if (child.gameObject.activeSelf) childCopy.SetActive(true);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
            foreach (var field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .Where(f => f.DeclaringType.Namespace == "UnityEngine" && !f.IsInitOnly && f.DeclaringType != typeof(Object)
                                     && f.DeclaringType != typeof(MonoBehaviour) && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Behaviour)))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        /// <summary>
        /// A listener on an object in the copy calls the copy; a lambda's captured objects are
        /// pointed at the copies too, as Unity copies a persistent listener's argument.
        /// </summary>
        private static Delegate CopyListener(Delegate listener, Dictionary<object, object> map)
        {
            // In this stub, a listener whose target is a copied object or a compiler-generated
            // closure is rebound to the copies. Other listeners are kept as they are. In Unity, by
            // contrast, Instantiate carries over only persistent listeners set in the Inspector,
            // and listeners added with AddListener are not copied.
            var target = listener.Target;
            if (target == null) return listener;
            if (!map.TryGetValue(target, out var copy))
            {
                if (!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute))) return listener;
                copy = RuntimeHelpers.GetUninitializedObject(target.GetType());
                foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var value = field.GetValue(target);
                    field.SetValue(copy, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                }
            }
            return Delegate.CreateDelegate(listener.GetType(), copy, listener.Method);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
                case UnityEventBase unityEvent:
                    var newEvent = (UnityEventBase)Activator.CreateInstance(unityEvent.GetType(), true);
                    // Every listener in the list is copied here, including those added at runtime
                    // through AddListener. Unity does not serialize those, so a Unity clone would
                    // start without them.
                    foreach (var listener in unityEvent.listeners) newEvent.listeners.Add(CopyListener(listener, map));
                    return newEvent;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute))) return value;
            var copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
