/*
 * Keeps the hearts label in step with the stored energy value by subscribing to its Changed event
 * while enabled. Show and Hide only toggle the game object, and that enables or disables the
 * subscription.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the hearts (energy) left; the count follows the stored value while shown.
    /// </summary>
    public class HeartsPanel : MonoSingleton<HeartsPanel>
    {
        [SerializeField] private TextMeshProUGUI _heartsLabel;

        private void OnEnable()
        {
            GameData.Resources.Energy.Changed += EnergyOnChanged;
            // The label is set once on enable, so it shows the current count even if the energy
            // changed while the panel was hidden.
            EnergyOnChanged(GameData.Resources.Energy.Value);
        }

        private void OnDisable()
        {
            // Unsubscribing here stops a hidden panel from updating and keeps the next enable from
            // adding a second handler.
            GameData.Resources.Energy.Changed -= EnergyOnChanged;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void EnergyOnChanged(SecureInt32 value)
        {
            _heartsLabel.text = value.ToString();
        }
    }
}
