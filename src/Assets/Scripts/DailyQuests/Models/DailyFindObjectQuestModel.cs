/*
 * Counts chest openings toward a daily quest and expects exactly one description parameter.
 * Between round start and round finish it listens to the chest-opened event. It raises the counter
 * once per opening, whatever chest, opener or weapon the event carries.
 */
using Assets.Scripts.Player.Weapons;

namespace Assets.Scripts.DailyQuests.Models
{
    public class DailyFindObjectQuestModel : DailyQuestModel
    {
        public DailyFindObjectQuestModel(int questId)
            : base(questId)
        {
            if (this.Description.Parameters.Count != 1)
            {
                UnityEngine.Debug.LogError("Unexpected parameters amount!");
                return;
            }
        }

        protected override void OnRoundStarted()
        {
            ChestScript.Opened += this.ChestOnOpened;
        }

        protected override void OnRoundFinished()
        {
            ChestScript.Opened -= this.ChestOnOpened;
        }

        private void ChestOnOpened(ChestScript chest, CharacterController characterController, WeaponType weaponType)
        {
            this.TryToIncreaseCounter();
        }
    }
}
