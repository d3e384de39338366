/*
 * Hands the serialized _url to Application.OpenURL on each click that the base ButtonComponent
 * lets through, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Opens the game's social page.
    /// </summary>
    public class FollowUsComponent : ButtonComponent
    {
        [SerializeField] private string _url;

        protected override void Awake()
        {
            base.Awake();
            Click += OnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Click -= OnClick;
        }

        private void OnClick(ButtonComponent buttonComponent)
        {
            Application.OpenURL(_url);
        }
    }
}
