/*
 * Wraps the engine's PlayerPrefs under the same member names and adds DateTime storage as a
 * string, so the rest of the game reads and writes saved values through this class.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The game's access to the engine's persistent key-value store, with the date helpers
    /// GameData and GameSettings use.
    /// </summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            UnityEngine.PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            UnityEngine.PlayerPrefs.SetFloat(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// A moment stored with SetDateTime, or defaultValue when none is stored.
        /// </summary>
        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            // HasKey decides when the default is used; a stored value is parsed as a long in
            // invariant culture, and a string that is not an integer makes long.Parse throw.
            return HasKey(key) ? DateTime.FromBinary(long.Parse(GetString(key, null), CultureInfo.InvariantCulture)) : defaultValue;
        }

        public static void SetDateTime(string key, DateTime value)
        {
            // ToBinary packs the ticks and the Kind into one long, which GetDateTime turns back
            // into a DateTime with FromBinary.
            SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
        }

        public static bool HasKey(string key)
        {
            return UnityEngine.PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Removes every key, including all GameData and GameSettings values.
        /// </summary>
        public static void DeleteAll()
        {
            UnityEngine.PlayerPrefs.DeleteAll();
        }
    }
}
