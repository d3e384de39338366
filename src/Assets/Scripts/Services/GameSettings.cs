/*
 * Exposes the game's settings in one place. Fixed values are read through to the GameSettingsData
 * asset on each access, while per-player counters and flags live in PlayerPrefs. The three
 * observables are built on first read and saved on every change through GameData.Persist. Their
 * cached fields keep one instance each, so each save handler is attached once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The game's settings: fixed numbers from the settings asset (times in seconds) and the
    /// changing counters kept in prefs.
    /// </summary>
    public static class GameSettings
    {
        /// <summary>
        /// Null until the matching property is first read; after that every read returns the same
        /// observable.
        /// </summary>
        private static Observable<int> _kingChestsAmount;
        private static Observable<int> _adsCompleted;
        private static Observable<DateTime> _nextAdTime;

        /// <summary>
        /// Looked up on every access, so these values follow the asset and are the same for every
        /// player, unlike the prefs-backed members below.
        /// </summary>
        private static GameSettingsData Data => GameSettingsData.Instance;

        /// <summary>
        /// Hands out the asset's own list, so changes made through it alter the shared settings
        /// list.
        /// </summary>
        public static List<CharacterController> CharactersList => Data.CharactersList;
        public static IEnumerable<CharacterController> TestDriveHelmets => Data.TestDriveHelmets;
        public static int MaxEnergyCount => Data.MaxEnergyCount;
        /// <summary>
        /// Seconds per energy unit, as every time on the asset is given in seconds.
        /// </summary>
        public static int EnergyRestorePeriod => Data.EnergyRestorePeriod;
        public static int ReviveUnlockRound => Data.ReviveUnlockRound;
        public static int TowerUnlockRound => Data.TowerUnlockRound;
        public static bool IsLocalSocialAutoAuthenticationRequired => Data.IsLocalSocialAutoAuthenticationRequired;
        public static string AndroidAppLink => Data.AndroidAppLink;
        public static int InterstitialsTimeInterval => Data.InterstitialsTimeInterval;
        public static int IntrusiveInterstitialsInterval => Data.IntrusiveInterstitialsInterval;
        public static int InterstitialsRewardedAdTimeOffset => Data.InterstitialsRewardedAdTimeOffset;
        public static int InterstitialsRoundsInterval => Data.InterstitialsRoundsInterval;
        public static int GoldAdsPeriod => Data.GoldAdsPeriod;
        public static int FollowersTestDriveTimeOffset => Data.FollowersTestDriveTimeOffset;
        public static int FollowersTestDriveCount => Data.FollowersTestDriveCount;

        /// <summary>Rounds started so far.</summary>
        public static int GameSessionsAmount
        {
            // Defaults to 0; GameData.IsAdventuresPortalLocked compares this count against the
            // adventures unlock round.
            get { return PlayerPrefs.GetInt("GameSessionsAmount", 0); }
            set { PlayerPrefs.SetInt("GameSessionsAmount", value); }
        }

        /// <summary>King's chests received so far.</summary>
        public static Observable<int> KingChestsAmount =>
            _kingChestsAmount ?? (_kingChestsAmount = GameData.Persist(new Observable<int>(PlayerPrefs.GetInt("KingChestsAmount", 0)), (int v) => PlayerPrefs.SetInt("KingChestsAmount", v)));

        /// <summary>Rewarded ads watched to the end.</summary>
        public static Observable<int> AdsCompleted =>
            _adsCompleted ?? (_adsCompleted = GameData.Persist(new Observable<int>(PlayerPrefs.GetInt("AdsCompleted", 0)), (int v) => PlayerPrefs.SetInt("AdsCompleted", v)));

        /// <summary>When the gold ad may be watched again.</summary>
        public static Observable<DateTime> NextAdTime =>
            _nextAdTime ?? (_nextAdTime = GameData.Persist(new Observable<DateTime>(PlayerPrefs.GetDateTime("NextAdTime", DateTime.MinValue)), (DateTime v) => PlayerPrefs.SetDateTime("NextAdTime", v)));

        /// <summary>When the game-over screen may offer a character test drive again.</summary>
        public static DateTime NextTestDriveTime
        {
            // Stored under a different key from FollowersProgress.NextTestDriveTime, so the
            // character and follower trial deadlines are kept apart.
            get { return PlayerPrefs.GetDateTime("NextTestDriveTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("NextTestDriveTime", value); }
        }

        public static bool IsRateButtonPressed
        {
            // Uses the same encoding as GameData.GetBool: only 1 reads true.
            get { return PlayerPrefs.GetInt("IsRateButtonPressed", 0) == 1; }
            set { PlayerPrefs.SetInt("IsRateButtonPressed", value ? 1 : 0); }
        }

        /// <summary>The player asked not to be asked again to turn on notifications.</summary>
        public static bool DontAskForNotification
        {
            // A missing key reads false.
            get { return PlayerPrefs.GetInt("DontAskForNotification", 0) == 1; }
            set { PlayerPrefs.SetInt("DontAskForNotification", value ? 1 : 0); }
        }
    }
}
