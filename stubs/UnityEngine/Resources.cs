// Stand-in for the engine's Resources and PlayerPrefs. Resources.Load reads a settings asset's
// serialized fields from its data file, Resources/<path>.json beside the program; a reference to a
// prefab in it becomes an inactive template, a reference to art a blank placeholder. PlayerPrefs
// keeps its keys in a file under Application.persistentDataPath, so progress survives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static GameObject _assetRoot;

        /// <summary>The folder the data files are read from (Resources/ beside the program by default).</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (_loaded.TryGetValue(path, out asset) && asset)
            {
                return asset;
            }
            var file = Path.Combine(DataFolder, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file))
                {
                    return null;
                }
                var instance = ScriptableObject.CreateInstance(type);
                instance.name = Path.GetFileName(path);
                using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    Cloner.Populate(instance, document.RootElement);
                }
                asset = instance;
            }
            else
            {
                // Any type other than a ScriptableObject gets a new blank object of that type
                // whether or not a data file exists, so this stub never gives null for it, unlike
                // Unity, which returns null when no asset is at the path.
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
            }
            _loaded[path] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            // The operation is complete when returned and nothing is unloaded (objects stay in the
            // path cache), unlike Unity, whose operation frees unreferenced assets over later
            // frames.
            operation.Complete();
            return operation;
        }

        /// <summary>Not in the engine's API: the host makes a prefab it built (an inactive template) an
        /// asset that data files can name, as the engine's asset references would.</summary>
        public static void RegisterAsset(string name, Object asset)
        {
            _assets[name] = asset;
        }

        /// <summary>The registered asset of that name, as the type asked for, or null.</summary>
        internal static Object FindAsset(string name, Type type)
        {
            Object asset;
            if (name == null || !_assets.TryGetValue(name, out asset))
            {
                return null;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null)
            {
                return null;
            }
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }

        /// <summary>A prefab named in a data file: an inactive template object holding the component,
        /// its fields filled from the JSON object ("name" names the object).</summary>
        internal static Object Template(JsonElement json, Type type, string fallbackName)
        {
            if (_assetRoot == null)
            {
                _assetRoot = new GameObject("Loaded assets");
                Engine.MarkAsAsset(_assetRoot);
            }
            JsonElement nameElement;
            var name = json.ValueKind == JsonValueKind.String ? json.GetString()
                : json.ValueKind == JsonValueKind.Object && json.TryGetProperty("name", out nameElement) ? nameElement.GetString() : fallbackName;
            var go = new GameObject(name);
            go.transform.SetParentSilently(_assetRoot.transform);
            if (type == typeof(GameObject))
            {
                return go;
            }
            var component = go.AddComponent(type);
            if (json.ValueKind == JsonValueKind.Object)
            {
                Cloner.Populate(component, json);
            }
            return component;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    Reload();
                }
                return _values;
            }
        }

        internal static void Reload()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        private static void Set(string key, string type, string value)
        {
            Values[key] = type + ":" + value;
            // Each setter writes the whole file at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        private static string Get(string key, string type)
        {
            string stored;
            return Values.TryGetValue(key, out stored) && stored.StartsWith(type + ":") ? stored.Substring(type.Length + 1) : null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = Get(key, "i");
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var value = Get(key, "f");
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s", value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value)));
        }
    }
}
