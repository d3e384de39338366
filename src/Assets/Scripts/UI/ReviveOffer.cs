using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers the heart after a death for a countdown: the heart revives the hero, declining or
    /// running out of time ends the round.
    /// </summary>
    public class ReviveOffer : MonoBehaviour
    {
        [SerializeField] private Button _useHeartButton;
        [SerializeField] private ButtonComponent _declineButton;
        [SerializeField] private TextMeshProUGUI _countdownLabel;
        [SerializeField] private float _countdownTime = 5f;

        private float _timeLeft;

        public static bool IsShown { get; private set; }

        private void Awake()
        {
            _useHeartButton.onClick.AddListener(UseHeartButtonOnClick);
            _declineButton.Click += DeclineButtonOnClick;
        }

        private void OnDestroy()
        {
            _useHeartButton.onClick.RemoveListener(UseHeartButtonOnClick);
            _declineButton.Click -= DeclineButtonOnClick;
        }

        private void OnEnable()
        {
            IsShown = true;
        }

        private void OnDisable()
        {
            IsShown = false;
        }

        /// <summary>
        /// A tutorial-relevant moment: the revive tutorial starts from here.
        /// </summary>
        public void Show()
        {
            _timeLeft = _countdownTime;
            gameObject.SetActive(true);
            MonoSingleton<GameController>.Instance.TutorialController.LaunchTutorial();
        }

        /// <summary>
        /// The countdown holds while the tutorial blocker waits for the heart to be used.
        /// </summary>
        private void Update()
        {
            if (MonoSingleton<GameController>.Instance.TutorialController.IsBlockerShown)
            {
                return;
            }

            _timeLeft -= Time.deltaTime;
            _countdownLabel.text = Mathf.CeilToInt(_timeLeft).ToString();

            if (_timeLeft <= 0)
            {
                DeclineButtonOnClick(_declineButton);
            }
        }

        private void UseHeartButtonOnClick()
        {
            gameObject.SetActive(false);
            GameData.Tutorial.IsReviveUsed = true;
            RoundProgressView.Instance.Hide();
            MonoSingleton<GameController>.Instance.OnRevive();
        }

        private void DeclineButtonOnClick(ButtonComponent buttonComponent)
        {
            gameObject.SetActive(false);
            MonoSingleton<GameController>.Instance.OnGameOver(false);
        }
    }
}
