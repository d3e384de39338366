// Stand-in for the engine's serialization: what a script keeps in its serialized fields (public,
// or marked [SerializeField], of a type the engine serializes). Instantiate copies an object's
// hierarchy with those fields, pointing references inside the copied hierarchy at the copies;
// Resources.Load fills a settings asset's fields from its data file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine would serialize on this type and its bases.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (_fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(FieldFlags).Where(f =>
                    !f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    && IsSerializable(f.FieldType)));
            }
            fields = list.ToArray();
            _fields[type] = fields;
            return fields;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        internal static bool IsSerializable(Type type)
        {
            var element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsGenericType
                || (type.Namespace != null && type.Namespace.StartsWith("System")))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var component = original as Component;
            var go = original as GameObject ?? (component != null ? component.gameObject : null);
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var cloneRoot = CloneHierarchy(go, null, map);
            cloneRoot.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (parent != null)
            {
                cloneRoot.transform.SetParentSilently(parent);
            }
            else
            {
                Engine.AddRoot(cloneRoot);
            }
            if (position.HasValue)
            {
                cloneRoot.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                cloneRoot.transform.rotation = rotation.Value;
            }
            Engine.Activated(cloneRoot);
            return component != null ? (Object)map[component] : cloneRoot;
        }

        private static GameObject CloneHierarchy(GameObject original, GameObject parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, true);
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.SetActiveSilently(original.activeSelf);
            map[original] = clone;
            if (original.transform is RectTransform)
            {
                clone.ReplaceTransform(new RectTransform());
            }
            map[original.transform] = clone.transform;
            foreach (var component in original.Components)
            {
                if (component is Transform || component.IsDestroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                clone.Components.Add(copy);
                map[component] = copy;
            }
            if (parent != null)
            {
                clone.transform.SetParentSilently(parent.transform);
            }
            foreach (Transform child in original.transform)
            {
                CloneHierarchy(child.gameObject, clone, map);
            }
            return clone;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            // A null list, array or field of a plain serializable class stays null in the copy,
            // whereas Unity's serialization turns such null fields into empty lists and arrays and
            // new default instances.
            if (value == null)
            {
                return null;
            }
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var valueType = value.GetType();
            if (valueType.IsPrimitive || valueType.IsEnum || value is string)
            {
                return value;
            }
            if (valueType.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(valueType.GetElementType(), source.Length);
                for (var i = 0; i < source.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), valueType.GetElementType(), map), i);
                }
                return array;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(valueType);
                var elementType = ElementType(valueType);
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, elementType, map));
                }
                return copy;
            }
            // Structs come back as they are, so an Object reference or list inside a struct field
            // still points at the original's, whereas Unity copies struct contents like any other
            // serialized data and remaps references into the cloned hierarchy.
            if (valueType.IsValueType)
            {
                return value;
            }
            var instance = Activator.CreateInstance(valueType, true);
            CopyFields(value, instance, map);
            return instance;
        }

        // ---------------------------------------------------------------- data files

        /// <summary>Fills the serialized fields of target from a JSON object, by field name.</summary>
        internal static void Populate(object target, JsonElement json)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(field.Name, out value))
                {
                    field.SetValue(target, FromJson(value, field.FieldType, field.Name));
                }
            }
        }

        private static object FromJson(JsonElement json, Type type, string name)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            var elementType = ElementType(type);
            if (elementType != null)
            {
                var items = json.EnumerateArray().Select((item, i) => FromJson(item, elementType, name + i)).ToArray();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, items.Length);
                    for (var i = 0; i < items.Length; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var registered = json.ValueKind == JsonValueKind.String ? Resources.FindAsset(json.GetString(), type) : null;
                if (registered != null)
                {
                    return registered;
                }
                if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                {
                    return Resources.Template(json, type, name);
                }
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = json.ValueKind == JsonValueKind.String ? json.GetString() : name;
                return placeholder;
            }
            var instance = Activator.CreateInstance(type, true);
            Populate(instance, json);
            return instance;
        }
    }
}
