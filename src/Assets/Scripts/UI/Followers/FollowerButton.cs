/*
 * A button that shows the icon of the selected follower and opens the followers window when
 * clicked. While enabled it follows SelectedFollowerType, and it refreshes once with the current
 * value on enable. A null selection, or a type with no FollowersData element, shows the
 * placeholder icon instead.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Followers
{
    public class FollowerButton : ButtonComponent
    {
        [SerializeField]
        private UnityEngine.UI.Image _icon;

        [SerializeField]
        private UnityEngine.UI.Image _noFollowerIcon;

        private void OnEnable()
        {
            Click += ButtonOnClick;
            GameData.Followers.SelectedFollowerType.Changed += SelectedFollowerOnChanged;
            SelectedFollowerOnChanged(GameData.Followers.SelectedFollowerType);
        }

        private void OnDisable()
        {
            Click -= ButtonOnClick;
            GameData.Followers.SelectedFollowerType.Changed -= SelectedFollowerOnChanged;
        }

        private void SelectedFollowerOnChanged(FollowerType? followerType)
        {
            // A null type skips the lookup; an unmatched type also yields null, so both reach the
            // placeholder branch.
            var element = followerType == null 
                ? null
                : FollowersData.GetElement(e => e.Key == followerType.Value);

            if (element == null)
            {
                _noFollowerIcon.gameObject.SetActive(true);
                _icon.gameObject.SetActive(false);
                return;
            }

            _noFollowerIcon.gameObject.SetActive(false);
            _icon.gameObject.SetActive(true);
            _icon.sprite = element.Value.IconButton;
        }

        private void ButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<GameController>.Instance.UIController.FollowersWindow.Show();
        }
    }
}
