using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// Keeps the selected follower beside the hero and runs the princess rescue. The princess is
    /// held by the monsters until her first rescue and again once her steal time has passed; while
    /// she is held, a round that reaches her save distance rescues her.
    /// </summary>
    public class FollowersManager : MonoSingleton<FollowersManager>
    {
        [SerializeField] private float _savingTime = 3f;

        private Follower _follower;
        private bool _isSaving;

        public static bool IsPrincessCaptive
        {
            get { return !GameData.Followers.GetWasFollowerSaved(FollowerType.Princess) || !GameData.Followers.IsPrincessStealTimeSet; }
        }

        protected override void Awake()
        {
            base.Awake();
            GameController.PlayerDashed += GameControllerOnPlayerDashed;
            GameController.Reset += GameControllerOnReset;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.PlayerDashed -= GameControllerOnPlayerDashed;
            GameController.Reset -= GameControllerOnReset;
        }

        /// <summary>
        /// True when the rescue intro must play: the princess had been rescued, but her steal time
        /// has passed (she is stolen now and her time is removed) or was removed before.
        /// </summary>
        public bool CheckFollowers()
        {
            if (!GameData.Followers.GetWasFollowerSaved(FollowerType.Princess))
            {
                return false;
            }

            if (GameData.Followers.IsPrincessStealTimeSet)
            {
                if (GameData.Followers.PrincessNextStealTime > UnbiasedTime.Instance.Now())
                {
                    return false;
                }

                GameData.Followers.RemovePrincessStealTime();
            }

            return true;
        }

        /// <summary>
        /// Replaces the follower beside the hero with the selected one; a held princess does not
        /// follow.
        /// </summary>
        public void ResetFollowers()
        {
            if (_follower)
            {
                Destroy(_follower.gameObject);
            }

            var followerType = GameData.Followers.SelectedFollowerType.Value;
            if (followerType == null || followerType == FollowerType.Princess && IsPrincessCaptive)
            {
                return;
            }

            var element = FollowersData.GetElement(e => e.Key == followerType.Value);
            if (element != null)
            {
                _follower = Instantiate(element.Value.Follower, GameController.PlayerCharacter.CachedTransform.position, Quaternion.identity);
            }
        }

        /// <summary>
        /// The rescue: after _savingTime the princess is stored as saved with a new steal deadline,
        /// and GameController decides whether play goes on.
        /// </summary>
        public void Saving(int phase)
        {
            StartCoroutine(SavingRoutine(phase));
        }

        private IEnumerator SavingRoutine(int phase)
        {
            yield return new WaitForSeconds(_savingTime);

            GameData.Followers.SetWasFollowerSaved(FollowerType.Princess, true);
            GameData.Followers.PrincessNextStealTime = UnbiasedTime.Instance.Now().AddSeconds(MonoSingleton<GameController>.Instance.PrincessStealTimeout);
            GameAnalytics.NewDesignEvent("Princess_Saved_Phase", phase);
            _isSaving = false;

            if (MonoSingleton<GameController>.Instance.PrincessSaved())
            {
                ResetFollowers();
            }
        }

        /// <summary>
        /// Raised once per point, before the point is added.
        /// </summary>
        private void GameControllerOnPlayerDashed(CharacterController characterController)
        {
            var princess = FollowersData.GetElement(e => e.Key == FollowerType.Princess);
            if (_isSaving || !IsPrincessCaptive || princess == null || princess.Value.FollowerSaveDistance < 0
                || GameController.Points + 1 < princess.Value.FollowerSaveDistance)
            {
                return;
            }

            _isSaving = true;
            MonoSingleton<GameController>.Instance.FollowerSaving();
        }

        private void GameControllerOnReset()
        {
            StopAllCoroutines();
            _isSaving = false;
        }
    }
}
