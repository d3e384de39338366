using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// The adventures portal: an adventure costs one energy and starts a round.
    /// </summary>
    public class AdventuresWindow : Window
    {
        [SerializeField] private ButtonComponent _startButton;

        protected override void Awake()
        {
            base.Awake();
            _startButton.Click += StartButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _startButton.Click -= StartButtonOnClick;
        }

        /// <summary>
        /// A tutorial-relevant window: the portal tutorial waits for it to be open. It stays shut
        /// while the portal is locked.
        /// </summary>
        public override void Show()
        {
            if (GameData.IsAdventuresPortalLocked)
            {
                return;
            }

            base.Show();
            MonoSingleton<GameController>.Instance.TutorialController.LaunchTutorial();
        }

        private void StartButtonOnClick(ButtonComponent buttonComponent)
        {
            if (GameData.Resources.Energy.Value > 0)
            {
                GameData.Resources.Energy.Value -= 1;
                Hide(true);
                MonoSingleton<GameController>.Instance.Go();
            }
        }
    }
}
