using Assets.Scripts.UI.LockedChests;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// One-off tutorial rewards and completions.
    /// </summary>
    public class TutorialData
    {
        public bool IsReviveUsed
        {
            get { return GameData.GetBool("Tutorial.IsReviveUsed"); }
            set { GameData.SetBool("Tutorial.IsReviveUsed", value); }
        }

        /// <summary>The tutorial chest's free unlock has been used.</summary>
        public bool IsFreeLockedChestUsed
        {
            get { return GameData.GetBool("Tutorial.IsFreeLockedChestUsed"); }
            set { GameData.SetBool("Tutorial.IsFreeLockedChestUsed", value); }
        }

        public bool IsAdventuresPortalTutorialComplete
        {
            get { return GameData.GetBool("Tutorial.IsAdventuresPortalTutorialComplete"); }
            set { GameData.SetBool("Tutorial.IsAdventuresPortalTutorialComplete", value); }
        }

        /// <summary>The character the tutorial chest gives.</summary>
        public string TutorialChestCharacterId => GameSettingsData.Instance.TutorialChestCharacterId;

        /// <summary>Only the tutorial chest unlocks for free, once.</summary>
        public bool IsFreeUnlockAvailable(LockedChestRarity rarity)
        {
            return rarity == LockedChestRarity.Tutorial && !IsFreeLockedChestUsed;
        }
    }
}
