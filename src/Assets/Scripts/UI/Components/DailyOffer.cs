/*
 * Wires a watch button to a rewarded ad shown under this offer's tag. When the static AdFinished
 * event reports that tag, the offer sets the next offer time on the unbiased clock, spawns the
 * crowns reward from its own rect and hides with its animation.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.UI.Effects;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// The daily crowns offer: a rewarded ad grants crowns, which fly to their counter, and the offer
    /// waits a day before it comes again.
    /// </summary>
    public class DailyOffer : DisplayableComponent
    {
        private const string AdTag = "DailyCrownsOffer";

        [SerializeField] private ButtonComponent _watchButton;
        [SerializeField] private int _crownsAmount = 10;
        [SerializeField] private float _offerPeriodHours = 24f;

        private void Awake()
        {
            _watchButton.Click += WatchButtonOnClick;
            // AdFinished is static, so the handler stays attached until OnDestroy removes it, even
            // while the offer is hidden.
            AdManager.AdFinished += AdManagerOnAdFinished;
        }

        private void OnDestroy()
        {
            _watchButton.Click -= WatchButtonOnClick;
            AdManager.AdFinished -= AdManagerOnAdFinished;
        }

        private void WatchButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<AdManager>.Instance.ShowRewardedAd(AdTag, null);
        }

        private void AdManagerOnAdFinished(string adTag)
        {
            // The event is raised with other tags too; only this offer's tag grants crowns.
            if (adTag == AdTag)
            {
                // With the default 24 hours, an ad finished now makes the offer due again 24 hours
                // later on the unbiased clock.
                GameData.NextDailyCrownsOfferTime = UnbiasedTime.Instance.Now().AddHours(_offerPeriodHours);
                ResourcesSpawner.SpawnRewards(new[] { new RewardInformation { ResourceType = ResourceType.Crowns, ResourceAmount = _crownsAmount } },
                    GetComponent<RectTransform>());
                Hide(false);
            }
        }
    }
}
