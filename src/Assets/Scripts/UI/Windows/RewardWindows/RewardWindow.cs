using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    /// <summary>
    /// A window that grants rewards: they fly from it to their counters, which add them on arrival,
    /// and RewardReceived reports them with the window's type. With a take button they are granted
    /// when it is pressed, or when the window closes before that; without one, shortly after it opens.
    /// </summary>
    public abstract class RewardWindow : Window
    {
        [SerializeField] private List<RewardInformation> _rewards = new List<RewardInformation>();
        [SerializeField] private RectTransform _rewardsOrigin;
        [SerializeField] private float _grantDelay;
        [SerializeField] private ButtonComponent _takeButton;

        private List<RewardInformation> _untakenRewards;

        public static event Action<Type, List<RewardInformation>> RewardReceived;

        protected override void Awake()
        {
            base.Awake();
            if (_takeButton != null)
            {
                _takeButton.Click += takeButton => GrantUntaken();
            }
        }

        /// <summary>
        /// Grants the rewards set on this window.
        /// </summary>
        public override void Show()
        {
            Show(_rewards);
        }

        public void Show(List<RewardInformation> rewards)
        {
            base.Show();
            if (_takeButton != null)
            {
                _untakenRewards = rewards;
                return;
            }
            CoroutinesHolder.Instance.AfterSeconds(_grantDelay, () => Grant(rewards));
        }

        public override void Hide(bool immediately)
        {
            GrantUntaken();
            base.Hide(immediately);
        }

        private void GrantUntaken()
        {
            if (_untakenRewards != null)
            {
                var rewards = _untakenRewards;
                _untakenRewards = null;
                Grant(rewards);
            }
        }

        private void Grant(List<RewardInformation> rewards)
        {
            ResourcesSpawner.SpawnRewards(rewards, _rewardsOrigin);

            RewardReceived.SafeInvoke(GetType(), rewards);
        }
    }
}
