using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.StartScreen;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The hub GameController drives: start menu, in-round HUD, game over, revive, and the windows
    /// other scripts reach through it.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        [SerializeField] private TutorialController _tutorialController;
        [SerializeField] private StartMenuScreen _startMenuScreen;
        [SerializeField] private GameObject _botPanel;
        [SerializeField] private GameOverScreen _gameOverScreen;
        [SerializeField] private BestScoreView _bestScore;
        [SerializeField] private PiggyBankBonusView _piggyBankBonus;
        [SerializeField] private TextMeshProUGUI _coinCounter;
        [SerializeField] private GameObject _coinImage;
        [SerializeField] private GameObject _customShareButton;
        [SerializeField] private GameObject _currencyPanel;
        [SerializeField] private Animator _curtains;
        [SerializeField] private GameObject _unlockLine;
        [SerializeField] private DisplayableComponent _finding;
        [SerializeField] private TextMeshProUGUI _findingLabel;
        [SerializeField] private float _findingDisplayTime = 2f;
        [SerializeField] private DailyQuestsButton _dailyQuestsButton;
        [SerializeField] private AdventuresWindow _adventuresWindow;
        [SerializeField] private FollowersWindow _followersWindow;
        [SerializeField] private BuyFollowerConfirmationDialog _buyFollowerConfirmationDialog;
        [SerializeField] private DailyQuestsWindow _dailyQuestsWindow;
        [SerializeField] private PermissionsExplanationWindow _permissionsExplanationWindow;
        [SerializeField] private KingsChestWindow _kingsChestWindow;
        [SerializeField] private PremiumPackWindow _tempOfferWindow;
        [SerializeField] private PremiumPackWindow _summerPackWindow;
        [SerializeField] private RectTransform _armorWindowContent;
        [SerializeField] private List<Button> _armorWindowHelmets;

        private IEnumerator _findingHidePointer;

        public BestScoreView BestScore { get { return _bestScore; } }
        public PiggyBankBonusView PiggyBankBonus { get { return _piggyBankBonus; } }
        public TextMeshProUGUI CoinCounter { get { return _coinCounter; } }
        public GameObject CoinImage { get { return _coinImage; } }
        public GameObject CustomShareButton { get { return _customShareButton; } }
        public AdventuresWindow AdventuresWindow { get { return _adventuresWindow; } }
        public FollowersWindow FollowersWindow { get { return _followersWindow; } }
        public BuyFollowerConfirmationDialog BuyFollowerConfirmationDialog { get { return _buyFollowerConfirmationDialog; } }
        public DailyQuestsWindow DailyQuestsWindow { get { return _dailyQuestsWindow; } }
        public PermissionsExplanationWindow PermissionsExplanationWindow { get { return _permissionsExplanationWindow; } }
        public KingsChestWindow KingsChestWindow { get { return _kingsChestWindow; } }
        public PremiumPackWindow TempOfferWindow { get { return _tempOfferWindow; } }
        public PremiumPackWindow SummerPackWindow { get { return _summerPackWindow; } }

        /// <summary>Listed in the order of GameSettings.CharactersList.</summary>
        public IEnumerable<Button> ArmorWindowHelmets { get { return _armorWindowHelmets; } }

        /// <summary>
        /// Whether taps go to the UI. True from the start, so the first tap can start the intro.
        /// </summary>
        public bool IsUiActive { get; set; } = true;

        public static bool IsGoodRateButtonMoment { get; set; }

        private void Awake()
        {
            _followersWindow.Initialize();
            _dailyQuestsButton.Initialize(this);
        }

        /// <summary>
        /// The HUD counter shows the round's coin total.
        /// </summary>
        private void Update()
        {
            _coinCounter.text = GameController.Coins.ToString();
        }

        /// <summary>
        /// Adds to the round total only; the caller adds to the saved balance itself.
        /// </summary>
        public static void AddCoin(int amount)
        {
            GameController.AddCoin(amount);
        }

        /// <summary>
        /// The tutorial is launched every time, since its highlight steps only run on the start menu.
        /// </summary>
        public void ShowStartMenu()
        {
            _startMenuScreen.gameObject.SetActive(true);
            _botPanel.SetActive(true);
            IsUiActive = true;
            // The start menu waits for a tap anywhere to start the round.
            GameController.IsGoButtonActive = true;

            // The quests button is there only while quests are; showing it makes it blink while a
            // quest is complete.
            if (DailyQuestsManager.AreQuestsAvailable)
            {
                _dailyQuestsButton.Show();
            }
            else
            {
                _dailyQuestsButton.Hide(true);
            }

            _tutorialController.LaunchTutorial();
        }

        public void HideStartMenu()
        {
            _startMenuScreen.gameObject.SetActive(false);
            _botPanel.SetActive(false);
        }

        public void ShowBotPanel()
        {
            _botPanel.SetActive(true);
        }

        public void HideBotPanel()
        {
            _botPanel.SetActive(false);
        }

        /// <summary>
        /// Brings back only the start menu's bottom panel, with its roll-down animation.
        /// </summary>
        public void RolldownBotPanel()
        {
            _botPanel.SetActive(true);
            var animator = _botPanel.GetComponent<Animator>();
            if (animator != null)
            {
                animator.Play("Rolldown", -1, 0);
            }
        }

        /// <summary>
        /// The curtains close and open once, then leave the screen.
        /// </summary>
        public void ShowCurtains()
        {
            _curtains.gameObject.SetActive(true);
            _curtains.Play("Curtains", -1, 0);
            CoroutinesHolder.Instance.AfterNewAnimationComplete(_curtains, () => _curtains.gameObject.SetActive(false));
        }

        public void GameStart()
        {
            HideStartMenu();
            _coinCounter.gameObject.SetActive(true);
            _coinImage.SetActive(true);
        }

        public void HideUnlockLine()
        {
            _unlockLine.SetActive(false);
        }

        public void GameReset()
        {
            _gameOverScreen.Hide(true);
            ShowStartMenu();
        }

        public void HideUi()
        {
            HideStartMenu();
            _coinCounter.gameObject.SetActive(false);
            _coinImage.SetActive(false);
            _customShareButton.SetActive(false);
        }

        public void GameOver()
        {
            _gameOverScreen.gameObject.SetActive(true);
            _gameOverScreen.TryToActivate();
        }

        public void OfferRevive()
        {
            _gameOverScreen.OfferRevive();
        }

        /// <summary>
        /// Announces the weapon just found for a while; a newer finding restarts the time.
        /// </summary>
        public void FindingAppear(WeaponType weaponType)
        {
            _findingLabel.text = weaponType.ToString();
            _finding.Show();
            CoroutinesHolder.Stop(ref _findingHidePointer);
            CoroutinesHolder.AfterSeconds(ref _findingHidePointer, _findingDisplayTime, () => _finding.Hide(false));
        }

        /// <summary>
        /// Scrolls the armor window so the character's helmet is in the middle; with select it is
        /// also chosen, as a click on it would.
        /// </summary>
        public void CenterArmorWindowOnHelmet(string characterId, bool select)
        {
            var helmet = _armorWindowHelmets[GameSettings.CharactersList.FindIndex(c => c.Id == characterId)];
            var helmetPosition = helmet.GetComponent<RectTransform>().anchoredPosition;
            _armorWindowContent.anchoredPosition = new Vector2(-helmetPosition.x, _armorWindowContent.anchoredPosition.y);

            if (select)
            {
                helmet.onClick.Invoke();
            }
        }

        public void HideAllCurrencyPanel()
        {
            _currencyPanel.SetActive(false);
        }

        public void ShowCurrencyPanel()
        {
            _currencyPanel.SetActive(true);
        }
    }
}
