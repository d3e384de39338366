using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The game's fixed numbers (times in seconds), read through GameSettings and GameData.
    /// </summary>
    public class GameSettingsData : SingletonResourcesAsset<GameSettingsData>
    {
        [SerializeField] private List<CharacterController> _charactersList;
        [SerializeField] private List<CharacterController> _testDriveHelmets;
        [SerializeField] private string _tutorialChestCharacterId;
        [SerializeField] private int _maxEnergyCount;
        [SerializeField] private int _energyRestorePeriod;
        [SerializeField] private int _reviveUnlockRound;
        [SerializeField] private int _towerUnlockRound;
        [SerializeField] private int _adventuresUnlockRound;
        [SerializeField] private List<int> _towerLevelPrices;
        [SerializeField] private List<int> _towerLevelPowers;
        [SerializeField] private bool _isLocalSocialAutoAuthenticationRequired;
        [SerializeField] private string _androidAppLink;
        [SerializeField] private int _interstitialsTimeInterval;
        [SerializeField] private int _intrusiveInterstitialsInterval;
        [SerializeField] private int _interstitialsRewardedAdTimeOffset;
        [SerializeField] private int _interstitialsRoundsInterval;
        [SerializeField] private int _goldAdsPeriod;
        [SerializeField] private int _followersTestDriveTimeOffset;
        [SerializeField] private int _followersTestDriveCount;

        /// <summary>The hero prefabs; the first is always unlocked, the second is the piggy bank.</summary>
        public List<CharacterController> CharactersList => _charactersList;
        public List<CharacterController> TestDriveHelmets => _testDriveHelmets;
        /// <summary>The character the tutorial chest gives.</summary>
        public string TutorialChestCharacterId => _tutorialChestCharacterId;
        public int MaxEnergyCount => _maxEnergyCount;
        public int EnergyRestorePeriod => _energyRestorePeriod;
        public int ReviveUnlockRound => _reviveUnlockRound;
        public int TowerUnlockRound => _towerUnlockRound;
        /// <summary>The round from which the adventures portal (the other worlds) is open.</summary>
        public int AdventuresUnlockRound => _adventuresUnlockRound;
        /// <summary>Stars to build each tower level, by level.</summary>
        public List<int> TowerLevelPrices => _towerLevelPrices;
        /// <summary>Power each tower level adds, by level.</summary>
        public List<int> TowerLevelPowers => _towerLevelPowers;
        public bool IsLocalSocialAutoAuthenticationRequired => _isLocalSocialAutoAuthenticationRequired;
        public string AndroidAppLink => _androidAppLink;
        public int InterstitialsTimeInterval => _interstitialsTimeInterval;
        public int IntrusiveInterstitialsInterval => _intrusiveInterstitialsInterval;
        public int InterstitialsRewardedAdTimeOffset => _interstitialsRewardedAdTimeOffset;
        public int InterstitialsRoundsInterval => _interstitialsRoundsInterval;
        public int GoldAdsPeriod => _goldAdsPeriod;
        public int FollowersTestDriveTimeOffset => _followersTestDriveTimeOffset;
        public int FollowersTestDriveCount => _followersTestDriveCount;
    }
}
