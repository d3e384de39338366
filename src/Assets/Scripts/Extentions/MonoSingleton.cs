using UnityEngine;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// Scene singleton: the instance registered in Awake, else the one found in the scene (inactive
    /// included), so Instance works before the singleton's own Awake.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                }

                // CoroutinesHolder alone is never placed in a scene: it creates itself on first use.
                if (_instance == null && typeof(T) == typeof(CoroutinesHolder))
                {
                    var holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    _instance = holder.AddComponent<T>();
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
