// Stand-in for the engine's UnityEngine.Object: names, the engine's null semantics for destroyed
// objects, Instantiate (a copy of the hierarchy with its serialized fields) and Destroy at frame end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        internal bool IsDestroyed { get; set; }

        /// <summary>
        /// Reading the name of a destroyed object returns the stored name here, whereas Unity
        /// throws a MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            // Gives the short type name, such as "Player (GameObject)", where Unity puts the full
            // type name with its namespace.
            return name + " (" + GetType().Name + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && IsDestroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, null, null);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // An object anywhere in a hierarchy marks that hierarchy's root as kept, whereas
                // Unity accepts only root GameObjects and their components and warns for any
                // other.
                go.transform.root.gameObject.KeptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false).FirstOrDefault();
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            return FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var result = new List<T>();
            foreach (var root in Engine.Roots.ToArray())
            {
                if (root.IsAsset)
                {
                    continue;
                }
                foreach (var go in root.transform.Walk().Select(t => t.gameObject))
                {
                    if (!includeInactive && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (go is T goT)
                    {
                        result.Add(goT);
                    }
                    result.AddRange(go.Components.OfType<T>());
                }
            }
            return result.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }
}
