/*
 * Shows the piggy bank bonus label and hides itself again after _displayTime seconds through a
 * CoroutinesHolder timer.
 */
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the piggy bank's extra coins for a while after a round.
    /// </summary>
    public class PiggyBankBonusView : DisplayableComponent
    {
        [SerializeField] private TextMeshProUGUI _bonusLabel;
        [SerializeField] private float _displayTime = 2f;

        private IEnumerator _hideCoroutinePointer;

        public int Bonus
        {
            // The value is only written to the label, so a bonus of 15 shows as "+15".
            set { _bonusLabel.text = "+" + value; }
        }

        public override void Show()
        {
            base.Show();
            // Stopping the pending hide first means a repeated Show restarts the full display time
            // instead of hiding early.
            CoroutinesHolder.Stop(ref _hideCoroutinePointer);
            CoroutinesHolder.AfterSeconds(ref _hideCoroutinePointer, _displayTime, () => Hide(false));
        }
    }
}
