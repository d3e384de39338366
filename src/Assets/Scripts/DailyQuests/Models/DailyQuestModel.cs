/*
 * Base for daily quest progress models. The constructor loads the quest's description, restores
 * the saved counter, clamps it and writes it back, then hooks the game's round start and finish
 * events. Subclasses attach their own game listeners in OnRoundStarted and detach them in
 * OnRoundFinished. Progress raised during play stays in memory until ApplyProgress clamps it,
 * saves it and marks completion.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;

namespace Assets.Scripts.DailyQuests.Models
{
    public abstract class DailyQuestModel : IDisposable
    {
        private readonly int _questId;

        protected DailyQuestModel(int questId)
        {
            this._questId = questId;
            this.Description = SingletonResourcesAsset<DailyQuestsDescriptions>.Instance[questId];
            if (this.Description == null)
            {
                UnityEngine.Debug.LogError("Unable to get data for QuestId: " + questId);
            }

            this.Counter = (SecureInt32)Assets.Scripts.Services.GameData.DailyQuests.GetModelProgressCounter(this._questId);
            this.ApplyProgress();

            GameController.RoundStarted += this.OnRoundStartedInternal;
            GameController.RoundFinished += this.OnRoundFinished;
        }

        public DailyQuestDescription Description { get; private set; }

        public SecureInt32 Counter { get; private set; }

        public int QuestId { get { return this._questId; } }

        public bool IsComplete { get; private set; }

        /// <summary>
        /// True once the counter has changed since the latest round start; OnRoundStartedInternal
        /// resets it.
        /// </summary>
        public bool IsUpdated { get; private set; }

        protected abstract void OnRoundStarted();

        protected abstract void OnRoundFinished();

        private void OnRoundStartedInternal()
        {
            this.IsUpdated = false;
            this.OnRoundStarted();
        }

        public void ApplyProgress()
        {
            this.Counter = (SecureInt32)UnityEngine.Mathf.Min((int)this.Counter, this.Description.RequiredCounterValue);
            Assets.Scripts.Services.GameData.DailyQuests.SetModelProgressCounter(this._questId, (int)this.Counter);

            if (this.Counter < (SecureInt32)this.Description.RequiredCounterValue)
            {
                return;
            }

            // Nothing in this class sets IsComplete back to false once it is set.
            this.IsComplete = true;
        }

        public void Clear()
        {
            Assets.Scripts.Services.GameData.DailyQuests.DeleteModelProgressCounter(this._questId);
            this.Dispose();
        }

        /// <summary>
        /// Clamps at the required value and sets IsUpdated only on a real change. With 5 required
        /// and a counter of 4, a call gives 5 and sets the flag. A second call gives min(6, 5) = 5
        /// and leaves the flag as it was.
        /// </summary>
        protected void TryToIncreaseCounter(int increment = 1)
        {
            int counter = UnityEngine.Mathf.Min((int)(this.Counter + (SecureInt32)increment), this.Description.RequiredCounterValue);

            if ((SecureInt32)counter != this.Counter)
            {
                this.IsUpdated = true;
            }

            this.Counter = (SecureInt32)counter;
        }

        public void PurchaseQuest()
        {
            this.Counter = (SecureInt32)this.Description.RequiredCounterValue;
            this.ApplyProgress();
        }

        /// <summary>
        /// Calling OnRoundFinished after detaching the round events also removes the subclass's
        /// game listeners, even when the model is disposed mid-round.
        /// </summary>
        public void Dispose()
        {
            GameController.RoundStarted -= this.OnRoundStartedInternal;
            GameController.RoundFinished -= this.OnRoundFinished;
            this.OnRoundFinished();
        }
    }
}
