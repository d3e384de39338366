using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The game's texts by key (keys are English sentences); a key without a text shows itself.
    /// </summary>
    public static class LocalizationText
    {
        private static Dictionary<string, string> _texts;

        public static void Initialize()
        {
            _texts = LocalizationTable.Instance.Entries.ToDictionary(e => e.Key, e => e.Text);
        }

        public static string GetText(string key)
        {
            if (_texts == null)
            {
                Initialize();
            }

            string text;
            return key != null && _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
