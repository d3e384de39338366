// What the engine's scene loader does from a scene file, done in code: create objects, add
// components, fill serialized fields by name, and give every object a script references through a
// serialized field (and that the scene does not set otherwise) an object of its own, named after
// the field, under the referencing object; art becomes blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class SceneKit
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Scene objects that every reference of their type points at (one per scene).</summary>
        public static readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();

        private static readonly HashSet<Tuple<object, string>> _unset = new HashSet<Tuple<object, string>>();

        public static void ClearUnset()
        {
            _unset.Clear();
        }

        /// <summary>These fields of this component stay empty (the scene leaves them to the code).</summary>
        public static void LeaveUnset(object target, params string[] fields)
        {
            foreach (var field in fields)
            {
                _unset.Add(Tuple.Create(target, field));
            }
        }

        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static GameObject UiNode(string name, Transform parent = null, bool active = true)
        {
            var go = Node(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        /// <summary>Adds a component that every reference of its type will point at.</summary>
        public static T AddShared<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            var component = Add<T>(name, parent, active);
            Shared[typeof(T)] = component;
            return component;
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, FieldFlags);
                if (field != null)
                {
                    return field;
                }
            }
            throw new ArgumentException(type.Name + " has no field " + name);
        }

        /// <summary>Sets a serialized field; arrays and lists are given as object[].</summary>
        public static T Set<T>(T target, string field, object value)
        {
            var info = Field(target.GetType(), field);
            var items = value as object[];
            if (items != null && info.FieldType != typeof(object[]))
            {
                var elementType = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                {
                    list.Add(item);
                }
                if (info.FieldType.IsArray)
                {
                    var array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else
                {
                    value = list;
                }
            }
            info.SetValue(target, value);
            return target;
        }

        public static object Get(object target, string field)
        {
            return Field(target.GetType(), field).GetValue(target);
        }

        /// <summary>Gives each unset object reference of every component under root an object of its
        /// own, named after the field, or the shared object of that type; recursively.</summary>
        public static void Wire(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<Component>(true).ToArray())
            {
                Wire(component);
            }
        }

        private static void Wire(Component component)
        {
            for (var t = component.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var field in t.GetFields(FieldFlags))
                {
                    if (field.IsStatic || field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                        || !typeof(Object).IsAssignableFrom(field.FieldType) || (Object)field.GetValue(component) != null
                        || _unset.Contains(Tuple.Create((object)component, field.Name)))
                    {
                        continue;
                    }
                    var value = Create(field, component.transform);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                        var made = (value as Component)?.gameObject ?? value as GameObject;
                        if (made != null && made.transform.parent == component.transform)
                        {
                            Wire(made);
                        }
                    }
                }
            }
        }

        private static Object Create(FieldInfo field, Transform owner)
        {
            var type = field.FieldType;
            Component shared;
            if (Shared.TryGetValue(type, out shared))
            {
                return shared;
            }
            var name = NameOf(field.Name);
            if (type == typeof(GameObject))
            {
                return Node(name, owner);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Node(name, owner).AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            var art = (Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }

        /// <summary>"_restartButton" names the object "RestartButton".</summary>
        public static string NameOf(string fieldName)
        {
            var name = fieldName.TrimStart('_');
            return name.Length == 0 ? fieldName : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }
}
