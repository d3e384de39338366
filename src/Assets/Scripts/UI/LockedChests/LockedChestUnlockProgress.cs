using System;
using Assets.Scripts.Extentions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// Counts down to an absolute UnbiasedTime moment, so time spent away counts too, and raises
    /// Finished once when that moment has passed.
    /// </summary>
    public class LockedChestUnlockProgress : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _remainingTimeLabel;

        [SerializeField]
        private Slider _slider;

        private DateTime _unlockDateTime;
        private int _unlockTime;
        private bool _isFinished = true;

        public event Action Finished;

        public static string FormatTime(TimeSpan time)
        {
            return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// unlockTime is the whole unlock in seconds; the slider fills over it.
        /// </summary>
        public void Activate(DateTime unlockDateTime, int unlockTime)
        {
            _unlockDateTime = unlockDateTime;
            _unlockTime = unlockTime;
            _isFinished = false;
            ShowRemainingTime();
        }

        /// <summary>
        /// Finished is raised from Update, never from Activate, so a slot is not switched to
        /// Unlocked in the middle of its own refresh.
        /// </summary>
        private void Update()
        {
            if (_isFinished)
            {
                return;
            }

            ShowRemainingTime();
            if (UnbiasedTime.Instance.Now() >= _unlockDateTime)
            {
                _isFinished = true;
                Finished.SafeInvoke();
            }
        }

        private void ShowRemainingTime()
        {
            var remaining = _unlockDateTime - UnbiasedTime.Instance.Now();
            if (remaining < TimeSpan.Zero)
            {
                remaining = TimeSpan.Zero;
            }

            _remainingTimeLabel.text = FormatTime(remaining);
            // The maximum goes first, or the slider clamps the value against the old one.
            _slider.maxValue = _unlockTime;
            _slider.value = _unlockTime - (float)remaining.TotalSeconds;
        }
    }
}
