/*
 * Offers a character trial in exchange for a rewarded ad. SetData picks the character and shows
 * its preview. A click shows an ad tagged "TestDriveArorm", and a successful result stores the
 * chosen id as pending. The static AdFinished handler starts the trial only when that pending id
 * is set. So among all instances, only the one whose ad succeeded acts, and only if its result
 * callback ran before the event.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    public class TestDriveButton : ButtonComponent
    {
        [SerializeField]
        private Image _skinIcon;

        private string _characterId;
        private string _testCharacterId;

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
            AdManager.AdFinished += AdManagerOnAdFinished;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
            AdManager.AdFinished-= AdManagerOnAdFinished;
        }

        private void AdManagerOnAdFinished(string tag)
        {
            if (tag.Equals("TestDriveArorm") && !string.IsNullOrEmpty(_testCharacterId))
            {
                MonoSingleton<GameController>.Instance.StartTestDrive(_testCharacterId);
                // Sets the shared cooldown to 2 * 3600 = 7200 seconds, two hours from now.
                GameSettings.NextTestDriveTime = UnbiasedTime.Instance.Now().AddSeconds(2 * 3600);
                // Clearing the pending id keeps a later ad with this tag from restarting the same
                // trial.
                _testCharacterId = string.Empty;
            }
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<AdManager>.Instance.ShowRewardedAd("TestDriveArorm", result => {
                if (result)
                {
                    _testCharacterId = _characterId;
                    Debug.Log("观看视频成功 ");
                }
            });
        }

        public void SetData(string characterId)
        {
            var character = GameSettings.CharactersList.Find(c => c.Id == characterId);
            if (character == null)
            {
                // An unknown id is logged and leaves the earlier character, icon and visibility as
                // they were.
                Debug.LogError("TestDriveButton: unable to find character with character id: " + characterId);
                return;
            }

            gameObject.SetActive(true);
            _skinIcon.sprite = character.PreviewSprite;
            _skinIcon.SetNativeSize();
            _characterId = characterId;
        }
    }
}
