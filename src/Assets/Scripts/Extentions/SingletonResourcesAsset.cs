using UnityEngine;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// Settings asset loaded once from Resources under its type name.
    /// </summary>
    public abstract class SingletonResourcesAsset<T> : ScriptableObject where T : SingletonResourcesAsset<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<T>(typeof(T).Name);
                }

                return _instance;
            }
        }
    }
}
