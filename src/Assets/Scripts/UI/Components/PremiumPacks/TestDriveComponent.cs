/*
 * Offers a rewarded-ad trial of a premium pack's helmet character. Awake hooks the try button and
 * the static AdManager.AdFinished event, then hides the button. OnEnable shows the button only
 * when Description is set, the pack's trial cooldown has passed, a helmet exists and that helmet
 * is not already on trial. A click requests an ad tagged with the pack's ProductId. The trial
 * starts in the AdFinished handler, which every instance receives, so that handler filters on the
 * tag. Description must be assigned before the object is enabled.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.UI.Components.PremiumPacks
{
    public class TestDriveComponent : MonoBehaviour
    {

        [SerializeField]
        private ButtonComponent _tryButton;

        public PremiumPackDescription Description { get; set; }

        private void Awake()
        {
            _tryButton.Click += TryButtonOnClick;
            AdManager.AdFinished += AdManagerOnAdFinished;
            _tryButton.Hide(true);
        }



        private void OnDestroy()
        {
            _tryButton.Click -= TryButtonOnClick;
            AdManager.AdFinished -= AdManagerOnAdFinished;
        }

        private void OnEnable()
        {
            if (Description == null)
            {
                Debug.LogError("Premium pack description not set for test drive component on " + this.name);
                return;
            }
            // While the cooldown runs this returns early, so the button stays hidden as Awake or
            // OnDisable left it.
            if (GameData.PremiumPacks.GetNextTestDriveDateTime(Description.ProductId) > UnbiasedTime.Instance.Now())
                return;

            if (string.IsNullOrEmpty(Description.HelmetId) || GameData.Characters.TestDriveCharacterId == Description.HelmetId)
                _tryButton.Hide(true);
            else
                _tryButton.Show();
        }

        private void OnDisable()
        {
            _tryButton.Hide(true);
        }

        private void TryButtonOnClick(ButtonComponent buttonComponent)
        {
            // The result callback only logs; the trial itself is started from
            // AdManagerOnAdFinished.
            MonoSingleton<AdManager>.Instance.ShowRewardedAd(Description.ProductId,
                result =>
                {
                    if (result)
                    {
                        Debug.Log("观看视频成功");
                    }
                });
        }

        private void AdManagerOnAdFinished(string tag)
        {
            // Only these pack tags start a trial, and only in the instance whose pack showed the ad.
            if (tag == Description.ProductId && (tag.Equals("limited_time_offer") || tag.Equals("starter_pack") || tag.Equals("warrior_pack") || tag.Equals("summer_pack")))
            {
                // An active trial is stopped first so only one runs at a time.
                if (GameData.Characters.IsTestDriveActive)
                {
                    MonoSingleton<GameController>.Instance.StopTestDrive();
                }
                MonoSingleton<GameController>.Instance.StartTestDrive(Description.HelmetId);
                // The cooldown is TestDriveTimeOffset seconds from now; for example, 3600 puts the
                // next trial one hour ahead.
                GameData.PremiumPacks.SetNextTestDriveDateTime(Description.ProductId,
                                        UnbiasedTime.Instance.Now().AddSeconds(Description.TestDriveTimeOffset));

                MonoSingleton<GameController>.Instance.UIController.TempOfferWindow.Hide(true);
                MonoSingleton<GameController>.Instance.UIController.SummerPackWindow.Hide(true);
            }
        }
    }
}
