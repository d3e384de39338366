/*
 * Keeps the player's saved state as static properties over the PlayerPrefs wrapper. Plain
 * properties read or write their key on every access, while the observable ones are built on first
 * read, loaded from prefs and hooked through Persist so each change is written back. Per-area
 * state lives in the data objects created with the class, and each of those loads its own keys
 * lazily. GetBool and SetBool store flags as the ints 1 and 0 and are shared with those objects.
 * The nested DailyQuests class keys its values by quest id or by slot index.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Tutorial;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The player's saved state. Every value is read from prefs when first needed and written
    /// back on every change (observables save in their Changed handler).
    /// </summary>
    public static class GameData
    {
        /// <summary>
        /// Cached so that the observable and its save handler are built only on the first read of
        /// NextGiftTime; every later read returns the same instance.
        /// </summary>
        private static Observable<DateTime> _nextGiftTime;

        /// <summary>
        /// Created once with the class; each object reads its own keys only when its members are
        /// used.
        /// </summary>
        public static CharactersData Characters { get; } = new CharactersData();

        public static FollowersProgress Followers { get; } = new FollowersProgress();

        public static ResourcesData Resources { get; } = new ResourcesData();

        public static TowerData Tower { get; } = new TowerData();

        public static TutorialData Tutorial { get; } = new TutorialData();

        public static LockedChestsData LockedChests { get; } = new LockedChestsData();

        public static PremiumPacksData PremiumPacks { get; } = new PremiumPacksData();

        public static SettingsData Settings { get; } = new SettingsData();

        public static TutorialStage TutorialStage
        {
            // A missing key reads as stage 0.
            get { return (TutorialStage)PlayerPrefs.GetInt("TutorialStage", 0); }
            set { PlayerPrefs.SetInt("TutorialStage", (int)value); }
        }

        /// <summary>When the king's gift can be taken again.</summary>
        public static Observable<DateTime> NextGiftTime =>
            _nextGiftTime ?? (_nextGiftTime = Persist(new Observable<DateTime>(PlayerPrefs.GetDateTime("NextGiftTime", DateTime.MinValue)), (DateTime v) => PlayerPrefs.SetDateTime("NextGiftTime", v)));

        public static bool IsTowerGiftChestOpened
        {
            get { return GetBool("IsTowerGiftChestOpened"); }
            set { SetBool("IsTowerGiftChestOpened", value); }
        }

        public static bool IsFollowersTutorialComplete
        {
            get { return GetBool("IsFollowersTutorialComplete"); }
            set { SetBool("IsFollowersTutorialComplete", value); }
        }

        public static bool IsQuestsTutorialComplete
        {
            get { return GetBool("IsQuestsTutorialComplete"); }
            set { SetBool("IsQuestsTutorialComplete", value); }
        }

        /// <summary>The adventures portal opens at the adventures unlock round.</summary>
        public static bool IsAdventuresPortalLocked => GameSettings.GameSessionsAmount < GameSettingsData.Instance.AdventuresUnlockRound;

        public static bool HasSomethingPurchased
        {
            get { return GetBool("HasSomethingPurchased"); }
            set { SetBool("HasSomethingPurchased", value); }
        }

        public static DateTime NextDailyCrownsOfferTime
        {
            get { return PlayerPrefs.GetDateTime("NextDailyCrownsOfferTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("NextDailyCrownsOfferTime", value); }
        }

        public static DateTime NextInterstitialAdTime
        {
            get { return PlayerPrefs.GetDateTime("NextInterstitialAdTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("NextInterstitialAdTime", value); }
        }

        /// <summary>The session count from which interstitials are shown.</summary>
        public static int NextInterstitialAdRound
        {
            get { return PlayerPrefs.GetInt("NextInterstitialAdRound", 0); }
            set { PlayerPrefs.SetInt("NextInterstitialAdRound", value); }
        }

        public static int GetWorldHighscore(WorldName worldName)
        {
            // The key holds the enum member's name, so a world never scored reads 0, and renaming
            // a member would leave its old score under the old key.
            return PlayerPrefs.GetInt("Highscore." + worldName, 0);
        }

        public static void SetWorldHighscore(WorldName worldName, int highscore)
        {
            PlayerPrefs.SetInt("Highscore." + worldName, highscore);
        }

        /// <summary>
        /// Makes the observable save each change through save; returns it.
        /// </summary>
        internal static TObservable Persist<TObservable, T>(TObservable observable, Action<T> save) where TObservable : Observable<T>
        {
            // The save action is attached to Changed, so nothing is written until the first change
            // and the initial value stays only in memory. Callers give the lambda's parameter a
            // type so that T can be inferred.
            observable.Changed += save;
            return observable;
        }

        internal static bool GetBool(string key)
        {
            // Only a stored 1 counts as true; a missing key or any other number reads false.
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        internal static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// The daily quest slots: each holds a quest id (-1 while waiting for its next quest) and
        /// the time its next quest arrives; each quest keeps its progress counter.
        /// </summary>
        public static class DailyQuests
        {
            public static int GetModelProgressCounter(int questId)
            {
                // Keyed by quest id rather than by slot, so the counter stays with its quest
                // whichever slot holds it.
                return PlayerPrefs.GetInt("DailyQuests.Progress." + questId, 0);
            }

            public static void SetModelProgressCounter(int questId, int value)
            {
                PlayerPrefs.SetInt("DailyQuests.Progress." + questId, value);
            }

            public static void DeleteModelProgressCounter(int questId)
            {
                // After deletion the next GetModelProgressCounter reads 0.
                PlayerPrefs.DeleteKey("DailyQuests.Progress." + questId);
            }

            public static int GetQuestId(int questIndex)
            {
                // The default -1 marks a slot with no quest that is waiting for its next one.
                return PlayerPrefs.GetInt("DailyQuests.QuestId." + questIndex, -1);
            }

            public static void SetQuestId(int questIndex, int questId)
            {
                PlayerPrefs.SetInt("DailyQuests.QuestId." + questIndex, questId);
            }

            public static DateTime GetNextDailyQuestDateTime(int questIndex)
            {
                // A slot never set reads DateTime.MinValue, which is earlier than any real time.
                return PlayerPrefs.GetDateTime("DailyQuests.NextTime." + questIndex, DateTime.MinValue);
            }

            public static void SetNextDailyQuestDateTime(int questIndex, DateTime dateTime)
            {
                PlayerPrefs.SetDateTime("DailyQuests.NextTime." + questIndex, dateTime);
            }
        }
    }
}
