using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// The daily quest slots. Each slot holds a stored quest id; an empty slot (-1) gets a new
    /// quest once its next quest time has passed, and a quest whose reward was taken frees its
    /// slot until then. Progress made in a round is saved when the round ends.
    /// </summary>
    public static class DailyQuestsManager
    {
        private static DailyQuestModel[] _models;

        static DailyQuestsManager()
        {
            GameController.RoundFinished += GameControllerOnRoundFinished;
        }

        private static DailyQuestsDescriptions Descriptions
        {
            get { return SingletonResourcesAsset<DailyQuestsDescriptions>.Instance; }
        }

        private static bool IsUnlocked
        {
            get { return GameSettings.GameSessionsAmount >= Descriptions.QuestsUnlockRound; }
        }

        public static bool AreQuestsAvailable
        {
            get { return IsUnlocked && DailyQuestsModels.Any(m => m != null); }
        }

        /// <summary>
        /// One entry per slot, null while the slot waits for its next quest; due slots are filled
        /// first.
        /// </summary>
        public static IEnumerable<DailyQuestModel> DailyQuestsModels
        {
            get
            {
                UpdateSlots();
                return _models;
            }
        }

        /// <summary>
        /// Frees the slot of a quest whose reward was taken; its next quest comes after
        /// NextQuestDelay, with a notification.
        /// </summary>
        public static void FinishQuest(DailyQuestModel model)
        {
            var slot = System.Array.IndexOf(_models, model);
            model.Clear();
            _models[slot] = null;
            GameData.DailyQuests.SetQuestId(slot, -1);
            GameData.DailyQuests.SetNextDailyQuestDateTime(slot, UnbiasedTime.Instance.Now().AddSeconds(Descriptions.NextQuestDelay));
            PushNotifications.Instance.ScheduleQuestNotification(slot);
        }

        /// <summary>
        /// Keeps each slot's model in step with its stored quest id.
        /// </summary>
        private static void UpdateSlots()
        {
            if (_models == null)
            {
                _models = new DailyQuestModel[Descriptions.QuestSlotsCount];
            }

            for (var slot = 0; slot < _models.Length; slot++)
            {
                var questId = GameData.DailyQuests.GetQuestId(slot);
                if (questId == -1 && IsUnlocked && UnbiasedTime.Instance.Now() >= GameData.DailyQuests.GetNextDailyQuestDateTime(slot))
                {
                    questId = PickQuestId();
                    GameData.DailyQuests.SetQuestId(slot, questId);
                    PushNotifications.Instance.CancelQuestNotification(slot);
                }

                if ((_models[slot] == null ? -1 : _models[slot].QuestId) != questId)
                {
                    if (_models[slot] != null)
                    {
                        _models[slot].Dispose();
                    }
                    _models[slot] = questId == -1 ? null : CreateModel(questId);
                }
            }
        }

        /// <summary>
        /// A random quest that no slot holds, since progress is kept per quest id; -1 when none is
        /// left.
        /// </summary>
        private static int PickQuestId()
        {
            var usedIds = Enumerable.Range(0, _models.Length).Select(GameData.DailyQuests.GetQuestId).ToList();
            var freeIds = Descriptions.Descriptions.Select(d => d.Id).Where(id => !usedIds.Contains(id)).ToList();
            return freeIds.Count == 0 ? -1 : freeIds[Random.Range(0, freeIds.Count)];
        }

        private static DailyQuestModel CreateModel(int questId)
        {
            switch (Descriptions[questId].Kind)
            {
                case DailyQuestDescription.QuestKind.Dash:
                    return new DailyDashQuestModel(questId);
                case DailyQuestDescription.QuestKind.Destroy:
                    return new DailyDestroyQuestModel(questId);
                default:
                    return new DailyFindObjectQuestModel(questId);
            }
        }

        /// <summary>
        /// The counts of the round are capped, saved and checked for completion.
        /// </summary>
        private static void GameControllerOnRoundFinished()
        {
            foreach (var model in DailyQuestsModels.Where(m => m != null))
            {
                model.ApplyProgress();
            }
        }
    }
}
