// Stand-in for Unity's serializer: the defaults a scene gives serialized fields, and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const int MaxDepth = 7;

        private static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);

        /// <summary>Public or [SerializeField] instance fields, as Unity serializes them.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

        private static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        /// <summary>Fills null serialized fields of the game's own classes the way a scene's data would:
        /// empty strings, empty arrays and lists, new events and new serializable class instances.</summary>
        internal static void FillDefaults(object obj, int depth)
        {
            if (obj.GetType().Assembly == typeof(Object).Assembly || depth > MaxDepth) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var value = f.GetValue(obj);
                var t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string)) value = string.Empty;
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Create(t);
                    else if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) value = Create(t);
                    else if (IsSerializableClass(t)) value = Create(t);
                    if (value != null) f.SetValue(obj, value);
                }
                if (value != null && IsSerializableClass(value.GetType())) FillDefaults(value, depth + 1);
            }
        }

        /// <summary>Copies the serialized fields of a component into its clone; references into the copied
        /// hierarchy point at the copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
        }

        private static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                // The clone gets a new, empty event, whereas Unity's Instantiate keeps the
                // listeners set in the inspector (persistent calls), though not those added by
                // code at run time.
                case UnityEventBase e:
                    return Create(e.GetType());
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Create(value.GetType());
                    foreach (var item in list) newList.Add(CloneValue(item, map, depth));
                    return newList;
            }
            // A struct comes back as a plain copy here, so any list, array or class instance
            // inside it stays shared with the original; Unity's copy duplicates those as well.
            if (value.GetType().IsValueType || depth > MaxDepth) return value;
            var instance = Create(value.GetType());
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }

    internal static class Cloner
    {
        /// <summary>Copies the object's whole hierarchy, with Awake and OnEnable once the copy is complete.</summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            FrameLoop.suspend++;
            try
            {
                clone = CloneTree(sourceRoot, null, map);
                clone.name = sourceRoot.name + "(Clone)";
                clone.transform.localScale = sourceRoot.transform.localScale;
                clone.transform.position = position ?? sourceRoot.transform.position;
                clone.transform.rotation = rotation ?? sourceRoot.transform.rotation;
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component source && !(source is Transform))
                    {
                        var target = (Component)pair.Value;
                        Serialization.CopyFields(source, target, map, 0);
                        if (source is Behaviour b) ((Behaviour)target).enabledFlag = b.enabledFlag;
                    }
                }
            }
            finally
            {
                FrameLoop.suspend--;
            }
            if (clone.activeInHierarchy) FrameLoop.Activate(clone.Descendants(false).SelectMany(o => o.components).ToList());
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            if (source.transform is RectTransform sourceRect)
            {
                var rect = (RectTransform)go.AddComponentRaw(typeof(RectTransform));
                rect.sizeDelta = sourceRect.sizeDelta;
            }
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed).ToList())
                map[c] = go.AddComponentRaw(c.GetType());
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}
