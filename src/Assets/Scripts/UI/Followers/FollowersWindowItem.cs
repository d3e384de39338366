/*
 * Shows one follower as a list entry and keeps it in step with the shared follower state.
 * Assigning FollowerData fills in the icon and the localized name. While the item is enabled it
 * shows whether the follower is available and its buy price, and it keeps its toggle matched to
 * GameData.Followers.SelectedFollowerType. A toggle change writes the selection back to that
 * value, and a change to that value updates every item's toggle. Buying goes through a
 * confirmation dialog and a stars check, then deducts the price, marks the follower saved and
 * resets the followers.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Followers
{
    public class FollowersWindowItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextLocalizator _nameLabel;
        [SerializeField] private GameObject _availableBackground;
        [SerializeField] private GameObject _unavailableBackground;
        [SerializeField] private ToggleComponent _selectionToggle;
        [SerializeField] private ButtonComponent _buyButton;
        [SerializeField] private TMPro.TextMeshProUGUI _buyPriceLabel;
        /// <summary>
        /// Null means the item is not bound yet, and OnEnable then attaches no handlers.
        /// </summary>
        private FollowersData.DictionaryElement _followerData;

        public FollowersData.DictionaryElement FollowerData
        {
            get { return _followerData; }

            set
            {
                _followerData = value;

                // Assigning null only clears the field, so the icon and name label keep whatever
                // they showed before.
                if(_followerData == null)
                {
                    return;
                }

                _icon.sprite = _followerData.Value.Icon;
                _nameLabel.SetLocalizationKey(_followerData.Value.Name);
            }
        }

        private void OnEnable()
        {
            // An item enabled before FollowerData is assigned shows no state and listens to
            // nothing until it is disabled and enabled again.
            if(FollowerData == null)
            {
                return;
            }

            UpdateState();

            _selectionToggle.State.Changed += SelectionToggleStateOnChanged;
            _buyButton.Click += BuyButtonOnClick;
            GameData.Followers.SelectedFollowerType.Changed += SelectedFollowerOnChanged;
            // Runs the handler once by hand, so the toggle matches a selection that was stored
            // before any Changed event could be raised.
            SelectedFollowerOnChanged(GameData.Followers.SelectedFollowerType);
        }

        private void OnDisable()
        {
            _buyButton.Click -= BuyButtonOnClick;
            GameData.Followers.SelectedFollowerType.Changed -= SelectedFollowerOnChanged;
            _selectionToggle.State.Changed -= SelectionToggleStateOnChanged;
        }

        private void UpdateState()
        {
            bool isFollowerAvailable = GameData.Followers.GetIsFollowerAvailable(FollowerData.Key);
            _availableBackground.SetActive(isFollowerAvailable);
            _unavailableBackground.SetActive(!isFollowerAvailable);
            // The buy button appears only for an unavailable follower with a positive price, so a
            // locked follower priced 0 shows no button. The price label is written either way.
            _buyButton.gameObject.SetActive(!isFollowerAvailable && FollowerData.Value.Price > 0);
            _buyPriceLabel.text = FollowerData.Value.Price.ToString();
        }

        private void BuyButtonOnClick(ButtonComponent buttonComponent)
        {
            GameController.Instance.UIController.BuyFollowerConfirmationDialog.Description = FollowerData;
            GameController.Instance.UIController.BuyFollowerConfirmationDialog.Display(
                (result) =>
                {
                    if(result)
                    {
                        // With a price of 50 and 30 stars, the not-enough screen appears and
                        // nothing is deducted or saved.
                        if(FollowerData.Value.Price > GameData.Resources.Stars.Value)
                        {
                            NotEnoughCrownsScreen.Instance.Appear(ResourceType.Stars);
                            return;
                        }

                        // A purchase ends any follower test drive and resets its counter before
                        // the follower is marked saved.
                        GameData.Followers.TestDriveFollowerType = null;
                        GameController.Instance.FollowersTestDriveCounter = 0;
                        GameData.Resources.Stars.Value -= FollowerData.Value.Price;
                        GameData.Followers.SetWasFollowerSaved(FollowerData.Key, true);
                        // Re-reads availability so the backgrounds and the buy button reflect the
                        // purchase.
                        UpdateState();
                        FollowersManager.Instance.ResetFollowers();
                    }
                });
        }

        private void SelectedFollowerOnChanged(FollowerType? followerType)
        {
            if(FollowerData != null)
            {
                // The toggle handler is detached while the toggle is set. Without this, the write
                // would call SelectionToggleStateOnChanged, which would write SelectedFollowerType
                // again.
                _selectionToggle.State.Changed -= SelectionToggleStateOnChanged;
                UpdateState();
                // True only when a follower is selected and its type equals this item's key. A
                // null selection turns every item's toggle off.
                _selectionToggle.State.Value = followerType.HasValue && FollowerData.Key == followerType.Value;
                _selectionToggle.State.Changed += SelectionToggleStateOnChanged;
            }
        }

        private void SelectionToggleStateOnChanged(bool flag)
        {
            // Any manual toggle change ends an active test-drive selection.
            if(GameData.Followers.TestDriveFollowerType.HasValue)
            {
                GameData.Followers.TestDriveFollowerType = null;
            }

            if(FollowerData == null)
            {
                return;
            }

            // Turning the toggle on selects this follower, and through SelectedFollowerOnChanged
            // the other items' toggles turn off. Turning it off clears the selection.
            GameData.Followers.SelectedFollowerType.Value = flag ? (FollowerType?)FollowerData.Key : null;
        }
    }
}
