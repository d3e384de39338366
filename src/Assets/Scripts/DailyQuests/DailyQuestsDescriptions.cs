using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.DailyQuests
{
    public class DailyQuestsDescriptions : SingletonResourcesAsset<DailyQuestsDescriptions>
    {
        [SerializeField]
        private int _questsUnlockRound;

        [SerializeField]
        private int _questSlotsCount;

        [SerializeField]
        private int _nextQuestDelay;

        [SerializeField]
        private List<DailyQuestDescription> _descriptions;

        /// <summary>Sessions played before quests are handed out.</summary>
        public int QuestsUnlockRound { get { return _questsUnlockRound; } }

        public int QuestSlotsCount { get { return _questSlotsCount; } }

        /// <summary>Seconds from a rewarded quest to the next quest in its slot.</summary>
        public int NextQuestDelay { get { return _nextQuestDelay; } }

        public IEnumerable<DailyQuestDescription> Descriptions { get { return _descriptions; } }

        /// <summary>Null for an unknown id.</summary>
        public DailyQuestDescription this[int questId]
        {
            get { return _descriptions.Find(d => d.Id == questId); }
        }
    }
}
