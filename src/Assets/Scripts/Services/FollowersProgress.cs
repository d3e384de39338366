using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The followers the player has (saved in a rescue or bought), the one selected, the one on a
    /// trial, and the princess's steal deadline.
    /// </summary>
    public class FollowersProgress
    {
        private const string PrincessStealTimeKey = "Followers.PrincessNextStealTime";

        private static readonly FollowerType[] AllFollowerTypes = (FollowerType[])Enum.GetValues(typeof(FollowerType));

        private Observable<FollowerType?> _selectedFollowerType;

        /// <summary>Every follower type in a fixed order.</summary>
        public IList<FollowerType> FollowerTypes => AllFollowerTypes;

        public List<FollowerType> SavedFollowers => AllFollowerTypes.Where(GetWasFollowerSaved).ToList();

        /// <summary>The follower in play, null for none.</summary>
        public Observable<FollowerType?> SelectedFollowerType =>
            _selectedFollowerType ?? (_selectedFollowerType = GameData.Persist(new Observable<FollowerType?>(GetFollowerType("Followers.Selected")),
                (FollowerType? v) => SetFollowerType("Followers.Selected", v)));

        /// <summary>The follower on a trial, null for none.</summary>
        public FollowerType? TestDriveFollowerType
        {
            get { return GetFollowerType("Followers.TestDrive"); }
            set { SetFollowerType("Followers.TestDrive", value); }
        }

        /// <summary>When a follower trial may be offered again.</summary>
        public DateTime NextTestDriveTime
        {
            get { return PlayerPrefs.GetDateTime("Followers.NextTestDriveTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("Followers.NextTestDriveTime", value); }
        }

        public bool IsPrincessStealTimeSet => PlayerPrefs.HasKey(PrincessStealTimeKey);

        public DateTime PrincessNextStealTime
        {
            get { return PlayerPrefs.GetDateTime(PrincessStealTimeKey, DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime(PrincessStealTimeKey, value); }
        }

        public void RemovePrincessStealTime()
        {
            PlayerPrefs.DeleteKey(PrincessStealTimeKey);
        }

        /// <summary>Whether the follower is the player's: saved in a rescue or bought.</summary>
        public bool GetWasFollowerSaved(FollowerType followerType)
        {
            return GameData.GetBool("Followers.Saved." + followerType);
        }

        public void SetWasFollowerSaved(FollowerType followerType, bool flag)
        {
            GameData.SetBool("Followers.Saved." + followerType, flag);
        }

        public bool GetIsFollowerAvailable(FollowerType followerType)
        {
            return GetWasFollowerSaved(followerType);
        }

        private static FollowerType? GetFollowerType(string key)
        {
            var value = PlayerPrefs.GetInt(key, -1);
            return value < 0 ? (FollowerType?)null : (FollowerType)value;
        }

        private static void SetFollowerType(string key, FollowerType? value)
        {
            PlayerPrefs.SetInt(key, value.HasValue ? (int)value.Value : -1);
        }
    }
}
