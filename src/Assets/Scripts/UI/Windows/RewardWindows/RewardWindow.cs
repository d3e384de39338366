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
    /// A window that grants rewards: shortly after it opens they fly from it to their counters,
    /// which add them on arrival, and RewardReceived reports them with the window's type.
    /// </summary>
    public abstract class RewardWindow : Window
    {
        [SerializeField] private List<RewardInformation> _rewards = new List<RewardInformation>();
        [SerializeField] private RectTransform _rewardsOrigin;
        [SerializeField] private float _grantDelay;

        public static event Action<Type, List<RewardInformation>> RewardReceived;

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
            CoroutinesHolder.Instance.AfterSeconds(_grantDelay, () => Grant(rewards));
        }

        private void Grant(List<RewardInformation> rewards)
        {
            ResourcesSpawner.SpawnRewards(rewards, _rewardsOrigin);

            RewardReceived.SafeInvoke(GetType(), rewards);
        }
    }
}
