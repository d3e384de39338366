/*
 * A confirmation dialog for buying a follower, with an optional free trial. Setting Description
 * fills the price label. OnEnable shows the trial button only when the follower trial cooldown has
 * passed and no trial counter remains. It also hooks both buttons, which OnDisable unhooks so
 * handlers do not pile up across openings. The main button closes the dialog and reports true
 * through Callback; the trial button starts a trial of the described follower.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Followers
{
    public class BuyFollowerConfirmationDialog : DialogWindow
    {
        [SerializeField]
        private ButtonComponent _testDriveButton;

        [SerializeField]
        private ButtonComponent _mainButton;

        [SerializeField]
        private TextMeshProUGUI _priceLabel;

        private FollowersData.DictionaryElement _description;

        /// <summary>
        /// The property is write-only, and it must be set before a trial click, which reads the
        /// stored key.
        /// </summary>
        public FollowersData.DictionaryElement Description
        {
            set
            {
                _description = value;
                _priceLabel.text = _description.Value.Price.ToString();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (GameData.Followers.NextTestDriveTime < UnbiasedTime.Instance.Now()
                && MonoSingleton<GameController>.Instance.FollowersTestDriveCounter == 0)
            {
                _testDriveButton.Show();
            }
            else
            {
                _testDriveButton.Hide(false);
            }

            _testDriveButton.Click += TestDriveButtonOnClick;

            _mainButton.Click += MainButtonOnClick;

            //打开此界面的震动
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Warning);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _mainButton.Click -= MainButtonOnClick;
            _testDriveButton.Click -= TestDriveButtonOnClick;
        }

        private void TestDriveButtonOnClick(ButtonComponent buttonComponent)
        {
            // The cooldown is set first, so reopening the dialog during it keeps the trial button
            // hidden.
            GameData.Followers.NextTestDriveTime = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.FollowersTestDriveTimeOffset);
            _testDriveButton.Hide(false);

            GameData.Followers.TestDriveFollowerType = _description.Key;
            GameData.Followers.SelectedFollowerType.Value = _description.Key;

            // A nonzero counter also keeps the trial button hidden until the counter is back at
            // zero.
            MonoSingleton<GameController>.Instance.FollowersTestDriveCounter = GameSettings.FollowersTestDriveCount;
            MonoSingleton<FollowersManager>.Instance.ResetFollowers();
            // The followers window is hidden at once, before this dialog closes.
            MonoSingleton<GameController>.Instance.UIController.FollowersWindow.Hide(true);
            Close();
        }

        private void MainButtonOnClick(ButtonComponent buttonComponent)
        {
            gameObject.SetActive(false);

            Callback.SafeInvoke(true);
        }
    }
}
