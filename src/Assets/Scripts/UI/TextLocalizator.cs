using Assets.Scripts.Localization;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the localized text of its key in a label.
    /// </summary>
    public class TextLocalizator : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        private string _key;

        private void Start()
        {
            SetLocalizationKey(_key);
        }

        public void SetLocalizationKey(string key)
        {
            _key = key;
            _text.text = LocalizationText.GetText(key);
        }
    }
}
