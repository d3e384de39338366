/*
 * Reports gameplay, ad, reward and purchase events to GameAnalytics. The static constructor calls
 * Initialize, which subscribes the handlers to static events on settings, reward windows, the
 * purchaser, the game controller and the ad manager. The handlers hold no state of their own. Each
 * builds its event name or value from live game data when the event fires, and several of them
 * report only selected milestone counts.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts
{
    public static class StatisticsTracker
    {
        /// <summary>
        /// Any explicit call to Initialize runs after the static constructor has already
        /// subscribed, so it stops at this check. This keeps each handler from being attached
        /// twice.
        /// </summary>
        private static bool _isInitialized;

        private static readonly Dictionary<string, string> _emptyDictionary = new Dictionary<string, string>(0);


        static StatisticsTracker()
        {
            Initialize();
        }
        
        public static void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            GameSettings.AdsCompleted.Changed += AdsCompletedOnChanged;
            RewardWindow.RewardReceived += RewardWindowOnRewardReceived;

            Purchaser.PurchaseSucceeded += PurchaserOnPurchaseSucceeded;
            GameController.RoundFinished += GameControllerOnRoundFinished;
            GameController.TutorialFinished += GameControllerOnTutorialFinished;
            AdManager.AdFinished += AdManagerOnAdFinished;
            AdManager.InterstitialShown += AdManagerOnInterstitialShown;
        }

        private static void AdManagerOnInterstitialShown()
        {
           GameAnalytics.NewDesignEvent("Interstitial_show", "1");
        }

        private static void AdManagerOnAdFinished(string adTag)
        {
           GameAnalytics.NewDesignEvent("Video_completed", "1");
        }

        private static void GameControllerOnTutorialFinished()
        {
           GameAnalytics.NewDesignEvent("Fifnish_Tutorial", "1");
        }

        private static void GameControllerOnRoundFinished()
        {
            // Tutorial rounds are reported as restarts, and the remaining round statistics are
            // skipped.
            if (MonoSingleton<GameController>.Instance.IsTutorial)
            {
               GameAnalytics.NewDesignEvent("Tutorial_restart", "1");
               return;
            }
            
            // Only a gain is reported. For example, 150 round coins against 100 stored coins
            // produces the value "50Gameplay Coins".
            if(GameController.Coins > GameData.Resources.Coins)
                GameAnalytics.NewResourceEvent("Coins", (GameController.Coins - GameData.Resources.Coins) + "Gameplay Coins");
            
            GameAnalytics.NewDesignEvent("Level", GameController.Points);
            // Sessions up to 20 are reported each time, and after that only 50, 100, 500 and 1000.
            // For example, session 21 sends nothing, and session 50 sends "GameNum_50".
            if (GameSettings.GameSessionsAmount <= 20 || GameSettings.GameSessionsAmount == 50 || GameSettings.GameSessionsAmount == 100 || GameSettings.GameSessionsAmount == 500 || GameSettings.GameSessionsAmount == 1000)
            {
               GameAnalytics.NewDesignEvent("GameNum_" + GameSettings.GameSessionsAmount,"1");
            }

            // Portrait is checked first, and landscape only when the view is not portrait. If
            // neither flag is set, no camera event is sent.
            if (MonoSingleton<GameController>.Instance.CameraScript.IsPortrait)
            {
               GameAnalytics.NewDesignEvent("Camera_portrait", "1");
            }
            else
            {
               if (MonoSingleton<GameController>.Instance.CameraScript.IsLandscape)
               {
                  GameAnalytics.NewDesignEvent("Camera_landscape", "1");
               }
            }
        }

        private static void PurchaserOnPurchaseSucceeded(Product product)
        {
            // The price is scaled to hundredths and truncated to an int. For example, 0.99 becomes
            // 99, which gives "99Armor" + product id + "cart".
            GameAnalytics.NewDesignEvent(product.metadata.isoCurrencyCode, (int)(product.metadata.localizedPrice * 100) + "Armor" + product.definition.id + "cart");
        }
        
        private static void RewardWindowOnRewardReceived(System.Type type, List<RewardInformation> rewards)
        {
            // The reward window type decides the source label. Any other window type leaves the
            // label empty and sends nothing.
            string source = string.Empty;
            if (type == typeof(AdRewardWindow))
            {
                source = "ADS_Reward";
            }
            else if (type == typeof(KingsChestWindow))
            {
                source = "Gift";
            }
            else if (type == typeof(DailyQuestRewardWindow))
            {
                source = "Quest";
            }
            
            if (string.IsNullOrEmpty(source))
            {
                return;
            }

            foreach (var reward in rewards)
            {
                // One resource event is sent per reward. For example, 3 of a resource from a quest
                // window gives "3Quest" followed by the resource type name.
                GameAnalytics.NewResourceEvent(reward.ResourceType.ToString(), reward.ResourceAmount + source + reward.ResourceType.ToString());
            }
        }

        private static void AdsCompletedOnChanged(int count)
        {
            // Only these ad counts are reported, as "AdsCompleted_" plus the count.
            if (count == 1 || count == 5 || count == 10 || count == 20 || count == 50 || count == 100)
            {
                GameAnalytics.NewDesignEvent("AdsCompleted_" + count, "1");
            }
        }
    }
}
