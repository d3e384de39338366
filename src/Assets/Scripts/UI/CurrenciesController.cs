/*
 * Keeps the crowns and stars labels in step with their values and plays the collect sound when
 * either rises. Awake subscribes to each Changing event, then calls the handler once with the
 * current value as both old and new. This fills the labels without sound, since the difference is
 * zero.
 */
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class CurrenciesController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _crownsValueLabel;

        [SerializeField]
        private TextMeshProUGUI _starsValueLabel;

        private void Awake()
        {
            GameData.Resources.Crowns.Changing += CrownsOnChanging;
            CrownsOnChanging(GameData.Resources.Crowns, GameData.Resources.Crowns);
            GameData.Resources.Stars.Changing += StarsOnChanging;
            StarsOnChanging(GameData.Resources.Stars, GameData.Resources.Stars);
        }

        private void CrownsOnChanging(SecureInt32 previousValue, SecureInt32 value)
        {
            _crownsValueLabel.text = value.ToString();

            // Only increases play the sound, for example 10 to 15. The check also skips the sound
            // when no UiAudioManager instance exists.
            if (value - previousValue > 0 && UiAudioManager.Instance)
            {
                UiAudioManager.Instance.PlayCollectCurrency();
            }
        }

        private void StarsOnChanging(SecureInt32 previousValue, SecureInt32 value)
        {
            _starsValueLabel.text = value.ToString();

            if (value - previousValue > 0 && UiAudioManager.Instance)
            {
                UiAudioManager.Instance.PlayCollectCurrency();
            }
        }

        private void OnDestroy()
        {
            GameData.Resources.Crowns.Changing -= CrownsOnChanging;
            GameData.Resources.Stars.Changing -= StarsOnChanging;
        }
    }
}
