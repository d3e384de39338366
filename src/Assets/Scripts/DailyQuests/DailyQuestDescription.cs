using System;
using System.Collections.Generic;
using Assets.Scripts.Services;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// One daily quest: what it counts, how far, what buying it costs and what it gives.
    /// </summary>
    [Serializable]
    public class DailyQuestDescription
    {
        public enum QuestKind
        {
            Dash,
            Destroy,
            FindChest
        }

        public int Id;

        public QuestKind Kind;

        /// <summary>Localization key of the quest's text.</summary>
        public string Title;

        /// <summary>Dash: none. Destroy: the object kind, then the death cause. FindChest: the object.</summary>
        public List<string> Parameters;

        public int RequiredCounterValue;

        /// <summary>Crowns that complete the quest at once.</summary>
        public int Price;

        public List<RewardInformation> Rewards;

        public static DeathType ToDeathType(string parameter)
        {
            return (DeathType)Enum.Parse(typeof(DeathType), parameter);
        }

        public static DestroyableObjectType ToDestroyableObjectType(string parameter)
        {
            return (DestroyableObjectType)Enum.Parse(typeof(DestroyableObjectType), parameter);
        }
    }
}
