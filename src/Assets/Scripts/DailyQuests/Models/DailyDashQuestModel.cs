
/*
 * Counts player dashes toward a daily quest. After the base model signals a round start, it
 * listens to the game's dash event. Each dash raises the progress counter by one until the round
 * finishes.
 */
namespace Assets.Scripts.DailyQuests.Models
{
    public class DailyDashQuestModel : DailyQuestModel
    {
        public DailyDashQuestModel(int questId)
            : base(questId)
        {
            if (this.Description.Parameters.Count != 0)
            {
                UnityEngine.Debug.LogError("Unexpected parameters amount!");
                return;
            }
        }

        protected override void OnRoundStarted()
        {
            GameController.PlayerDashed += this.OnPlayerDashed;
        }

        protected override void OnRoundFinished()
        {
            GameController.PlayerDashed -= this.OnPlayerDashed;
        }

        private void OnPlayerDashed(CharacterController characterController)
        {
            this.TryToIncreaseCounter();
        }
    }
}
