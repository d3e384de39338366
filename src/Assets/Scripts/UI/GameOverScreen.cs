/*
 * Runs the end-of-round screen. TryToActivate is called once per game over. It schedules Show
 * after a short delay and then works through an ordered chain of checks: new highscore, updated
 * daily quests, early sessions, test drive, then several random offers. It returns after the first
 * branch that fires. Only when none fires does it reach the king reward and the daily crowns or
 * watch-ad step at the end. Show reveals the restart button, score, currencies and hearts, and
 * _isShown keeps it from running twice until Hide clears the flag. Hide stops the pending timers
 * and turns every optional element off.
 */
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.PremiumPacks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class GameOverScreen : MonoBehaviour
    {
        [SerializeField] private LastMoments _lastMoments;
        [SerializeField] private ButtonComponent _restartButton;
        [SerializeField] private ButtonComponent _openShareLastMomentsButton;
        [SerializeField] private ButtonComponent _openLeaderboardButton;
        [SerializeField] private NativeLeaderboards _nativeLeaderboards;
        [SerializeField] private KingRewardButton _kingRewardButton;
        [SerializeField] private ShareLastMomentsWindow _shareLastMomentsWindow;
        [SerializeField] private BuySkinButton _buySkinButton;
        [SerializeField] private RateButton _rateButton;
        [SerializeField] private FollowUsComponent _followUsButton;
        [SerializeField] private BuySkinButton _buyPiggyBankButton;
        [SerializeField] private WatchAdButton _watchAdButton;
        [SerializeField] private DailyOffer _dailyCrownsOffer;
        [SerializeField] private NoAdButton _noAdButton;
        [SerializeField] private GameObject _testDriveButtonsContainer;
        [SerializeField] private List<TestDriveButton> _testDriveButtons;
        [SerializeField] private GameObject _centralButtonsContainer;
        [SerializeField] private UIController _uiController;
        [SerializeField] private float _dailyQuestUpdatedDisplayTime;
        [SerializeField] private float _newDailyQuestCompleteDisplayTime;
        [SerializeField] private Tutorial.TutorialController _tutorialController;
        [SerializeField] private GameOverScreenPremiumPacksView _premiumPacksView;
        [SerializeField] private GameObject _crown;
        [SerializeField] private GameObject _crowns;
        [SerializeField] private GameObject _star;
        [SerializeField] private TextMeshProUGUI _starsText;
        [SerializeField] private GameObject _currencyBack;
        [SerializeField] private ReviveOffer _reviveOffer;
        [SerializeField] private RecordVideoToggle _recordVideoToggle;
        /// <summary>
        /// Counts last-moments replays. Its branch requires a count below 1, so the replay appears
        /// at most once during this component's lifetime.
        /// </summary>
        private int _lastMomentShownCount;
        /// <summary>
        /// Set when a round beats the world highscore. The next TryToActivate call consumes the
        /// flag and only shows the screen, with no offers.
        /// </summary>
        private bool _isNewHighscore;
        private int _followUsShownCount;
        /// <summary>
        /// Set to 10 when no test-drive helmet could be offered. TryToActivate lowers it by one per
        /// call, and the test-drive branch is skipped while it is above zero.
        /// </summary>
        private int _testDriveCooldown;
        private int _crossPromotionCounter;
        /// <summary>
        /// Both coroutine handles are passed by ref to CoroutinesHolder, so a pending delayed call
        /// can be stopped or replaced later.
        /// </summary>
        private IEnumerator _dailyQuestsWindowDisplayCoroutinePointer;
        private bool _isShown;
        private IEnumerator _showCoroutinePointer;

        private void Awake()
        {
            // These run once in Awake rather than in OnEnable, so re-enabling the screen does not
            // repeat them.
            _lastMoments.Initialize();
            _kingRewardButton.Initialize();
            _watchAdButton.Initialize();
        }

        private void OnEnable()
        {
            _shareLastMomentsWindow.Closed += ShareLastMomentsWindowOnClosed;
            _openLeaderboardButton.Click += OpenLeaderboardButtonOnClick;
            _restartButton.Click += RestartButtonOnClick;
            _openShareLastMomentsButton.Click += ShareButtonOnClick;
            UnityHelper.NoADEvent += NoADClose;
        }

        private void OnDisable()
        {
            _shareLastMomentsWindow.Closed -= ShareLastMomentsWindowOnClosed;
            _openLeaderboardButton.Click -= OpenLeaderboardButtonOnClick;
            _restartButton.Click -= RestartButtonOnClick;
            _openShareLastMomentsButton.Click -= ShareButtonOnClick;
            UnityHelper.NoADEvent -= NoADClose;
        }

        public void Show()
        {
            Debug.Log($"start show game over panel ");
            // Guards against a second Show, for example the 0.3-second timer firing after a
            // rescheduled Show has already run.
            if (_isShown)
            {
                return;
            }

            // The recording toggle is offered only while a recording is running and the native
            // recorder UI is not already on screen.
            if (_recordVideoToggle.VideoRecorder.IsRecording && !_recordVideoToggle.VideoRecorder.IsNativeUIActive)
            {
                
                _recordVideoToggle.Show();
            }

            Debug.Log("Game over show restart button");
            _uiController.ShowBotPanel();
            _restartButton.Show();

            ScoreScript.Instance.GameOver();
            // With five sessions or fewer, Show stops after the restart button and score. The best
            // score, currencies, hearts and interstitial are left out, and _isShown stays false,
            // so a later call runs again.
            if (GameSettings.GameSessionsAmount <= 5)
            {
                return;
            }

            MonoSingleton<GameController>.Instance.UIController.BestScore.gameObject.SetActive(true);
            MonoSingleton<GameController>.Instance.UIController.BestScore.SetParams(GameData.GetWorldHighscore(MonoSingleton<LevelController>.Instance.CurrentWorld));
            _crown.gameObject.SetActive(true);
            _crowns.gameObject.SetActive(true);
            _star.gameObject.SetActive(true);
            _starsText.gameObject.SetActive(true);
            _currencyBack.gameObject.SetActive(true);
            HeartsPanel.Instance.Show();
            _isShown = true;

            // An interstitial plays only if one is already loaded. None is requested here.
            if (MonoSingleton<AdManager>.Instance.IsInterstitialAdReady)
            {
                MonoSingleton<AdManager>.Instance.ShowInterstitialAd();
            }
        }

        public void Hide(bool immediately)
        {
            _restartButton.Hide(immediately);
            _openLeaderboardButton.Hide(immediately);
            // Stops the delayed Show and the daily-quest callback, so neither can reopen the
            // screen after it has been hidden.
            CoroutinesHolder.Stop(ref _showCoroutinePointer);
            CoroutinesHolder.Stop(ref _dailyQuestsWindowDisplayCoroutinePointer);

            _uiController.DailyQuestsWindow.Hide(immediately);

            _lastMoments.Hide();
            _centralButtonsContainer.SetActive(false);
            _kingRewardButton.gameObject.SetActive(false);
            _rateButton.gameObject.SetActive(false);
            _followUsButton.gameObject.SetActive(false);
            _buyPiggyBankButton.gameObject.SetActive(false);
            _noAdButton.gameObject.SetActive(false);
            _testDriveButtonsContainer.SetActive(false);
            _premiumPacksView.gameObject.SetActive(false);
            _buySkinButton.gameObject.SetActive(false);
            _watchAdButton.gameObject.SetActive(false);
            HeartsPanel.Instance.Hide();

            _isShown = false;
            RoundProgressView.Instance.Hide();
            _dailyCrownsOffer.Hide(true);
        }

        public void OfferRevive()
        {
            // The activeSelf check keeps a revive offer that is already visible from being shown
            // again.
            if(!_reviveOffer.gameObject.activeSelf)
            {
                RoundProgressView.Instance.Show(GameController.Points);
                _reviveOffer.Show();
            }
        }

        public void TryToActivate()
        {
            Debug.Log("TryToActivate  is number ");
            // Each game over brings the test-drive cooldown one step closer to zero.
            if(_testDriveCooldown > 0)
            {
                _testDriveCooldown--;
            }

            _centralButtonsContainer.SetActive(true);

            // Show runs 0.3 seconds from now. Later branches may stop this timer or replace it
            // with a different delay.
            CoroutinesHolder.AfterSeconds(ref _showCoroutinePointer,
                                                  0.3f,
                                                  () =>
                                                  {
                                                      Show();
                                                  });

            RoundProgressView.Instance.Show(GameController.Points);

            // A new highscore counts only after more than ten sessions. The central buttons are
            // hidden, ScoreApply runs, and the method returns with the scheduled Show still
            // pending.
            if(GameController.Points > GameData.GetWorldHighscore(MonoSingleton<LevelController>.Instance.CurrentWorld)
               && GameSettings.GameSessionsAmount > 10)
            {
                _isNewHighscore = true;
                _centralButtonsContainer.SetActive(false);

                UIController.IsGoodRateButtonMoment = true;

                MonoSingleton<GameController>.Instance.ScoreApply();

                RoundProgressView.Instance.Hide();
                return;
            }

            // On the call after a highscore, Show is rescheduled from now, the flag is cleared and
            // every offer is skipped.
            if(_isNewHighscore)
            {
                CoroutinesHolder.Stop(ref _showCoroutinePointer);
                CoroutinesHolder.AfterSeconds(ref _showCoroutinePointer,
                                                                      0.3f,
                                                                      () =>
                                                                      {
                                                                          Show();
                                                                      });
                _isNewHighscore = false;

                RoundProgressView.Instance.Hide();
                return;
            }

            if(!_uiController.DailyQuestsWindow.IsShown && DailyQuestsManager.AreQuestsAvailable)
            {
                // Random.Range with int bounds excludes the upper bound, so Range(0, 4) returns 0
                // to 3. This branch therefore fires with a 1 in 4 chance when some quest view
                // model is updated.
                if(_uiController.DailyQuestsWindow.ViewModels.Any(m => m.IsUpdated) && UnityEngine.Random.Range(0, 4) == 0)
                {
                    _uiController.DailyQuestsWindow.Show(false);
                    ScoreScript.Instance.gameObject.SetActive(false);
                    RoundProgressView.Instance.Hide();
                    // Show is cancelled while the quests window is up. After
                    // _dailyQuestUpdatedDisplayTime seconds the callback calls TryToActivate
                    // before hiding the window, which reschedules Show and runs the chain again.
                    CoroutinesHolder.Stop(ref _showCoroutinePointer);

                    CoroutinesHolder.AfterSeconds(ref _dailyQuestsWindowDisplayCoroutinePointer,
                                                          _dailyQuestUpdatedDisplayTime,
                                                          () =>
                                                          {
                                                              TryToActivate();
                                                              _uiController.DailyQuestsWindow.Hide(false);
                                                              ScoreScript.Instance.gameObject.SetActive(true);
                                                          });
                    return;
                }
            }

            // Sessions 1 to 5 only apply the score, with no offers. Every call that gets past this
            // point has more than five sessions.
            if(GameSettings.GameSessionsAmount < 6)
            {
                MonoSingleton<GameController>.Instance.ScoreApply();
                return;
            }

            if(GameSettings.GameSessionsAmount > 5)
            {
                // During a character test drive, the matching premium pack is shown if it is still
                // available; otherwise a buy button for the test-drive helmet is shown. The drive
                // stops once its counter reaches zero, and the method returns either way.
                if(GameData.Characters.IsTestDriveActive)
                {
                    if(PremiumPackManager.TempOffer != null
                       && PremiumPackManager.TempOffer.HelmetId == GameData.Characters.TestDriveCharacterId
                       && MonoSingleton<PremiumPackManager>.Instance.AvailablePackDescriptions.Contains(PremiumPackManager.TempOffer))
                    {
                        _premiumPacksView.gameObject.SetActive(true);
                    }
                    else
                    {
                        _buySkinButton.SetData(GameData.Characters.TestDriveCharacterId);
                        UiAudioManager.Instance.PlayButtonAppearanceSound();
                    }

                    if(MonoSingleton<GameController>.Instance.TestDriveCounter == 0)
                    {
                        MonoSingleton<GameController>.Instance.StopTestDrive();
                    }
                    return;
                }

                // Range(1, 15) yields 1 to 14, giving a 1 in 14 chance. It applies only to players
                // with no purchase and more than 20 sessions.
                if(UnityEngine.Random.Range(1, 15) == 1 && !GameData.HasSomethingPurchased && GameSettings.GameSessionsAmount > 20)
                {
                    _noAdButton.SetData();
                    return;
                }

                // Range(0, 12) yields 0 to 11, giving a 1 in 12 chance, and only when at least one
                // premium pack is available.
                if(UnityEngine.Random.Range(0, 12) == 0 && MonoSingleton<PremiumPackManager>.Instance.AvailablePackDescriptions.Any())
                {
                    _premiumPacksView.gameObject.SetActive(true);
                    RoundProgressView.Instance.Hide();
                    return;
                }

                // Because && binds tighter than ||, this fires either on the debug path (1 in 11,
                // over five sessions) or when the second character is locked (1 in 11, over 20
                // sessions).
                if((AlvaraLogger.bDebug && UnityEngine.Random.Range(1, 12) == 1 && GameSettings.GameSessionsAmount > 5)
                   || !GameData.Characters.IsUnlocked(GameSettings.CharactersList[1].Id, false)
                   && UnityEngine.Random.Range(1, 12) == 1 && GameSettings.GameSessionsAmount > 20)
                {
                    if(!GameData.Characters.IsTestDriveActive)
                    {
                        _buyPiggyBankButton.SetData(GameSettings.CharactersList[1].Id);
                        UiAudioManager.Instance.PlayButtonAppearanceSound();
                        RoundProgressView.Instance.Hide();
                    }
                    return;
                }

                if(UnityEngine.Random.Range(1, 9) == 1 && GameSettings.GameSessionsAmount > 20 && !GameData.Characters.IsTestDriveActive)
                {
                    // Skip(2) leaves out the first two characters, since index 1 is offered by the
                    // branch above. If every remaining character is unlocked, the chain falls
                    // through to the next branch.
                    var purchasableHelmets = GameSettings.CharactersList.Skip(2)
                                                         .Where(c => !GameData.Characters.IsUnlocked(c.Id, false))
                                                         .Select(c => c.Id).ToArray();

                    if(purchasableHelmets.Length > 0)
                    {
                        _buySkinButton.SetData(purchasableHelmets[UnityEngine.Random.Range(0, purchasableHelmets.Length)]);
                        UiAudioManager.Instance.PlayButtonAppearanceSound();
                        return;
                    }
                }

                // A test drive is offered with a 1 in 8 chance, and only when the next test-drive
                // time has passed, the cooldown is at zero, more than one character is collected
                // and a rewarded video is ready.
                if(UnityEngine.Random.Range(1, 9) == 1 && !GameData.Characters.IsTestDriveActive &&
                   GameSettings.NextTestDriveTime < UnbiasedTime.Instance.Now() &&
                   _testDriveCooldown <= 0 &&
                   GameData.Characters.Collected.Count() > 1
                   && MonoSingleton<AdManager>.Instance.IsRewardedVideoAdReady)
                {
                    var helmets =
                        GameSettings.TestDriveHelmets.Where(c => !GameData.Characters.IsUnlocked(c.Id, false)).ToList();
                    var availableTestDriveHelmets = new List<string>();

                    // Picks one distinct random locked helmet per button, removing each pick from
                    // the pool. With 3 buttons and 2 locked helmets, 2 are picked.
                    for(var i = 0; i < _testDriveButtons.Count; i++)
                    {
                        if(helmets.Count == 0)
                        {
                            break;
                        }
                        var random = Random.Range(0, helmets.Count);

                        availableTestDriveHelmets.Add(helmets[random].Id);
                        helmets.RemoveAt(random);
                    }

                    if(availableTestDriveHelmets.Count > 0)
                    {
                        _testDriveButtonsContainer.SetActive(true);
                        // Buttons beyond the number of picked helmets are hidden. In the example
                        // above, the third button is turned off.
                        for(var i = 0; i < _testDriveButtons.Count; i++)
                        {
                            if(i < availableTestDriveHelmets.Count)
                            {
                                _testDriveButtons[i].SetData(availableTestDriveHelmets[i]);
                            }
                            else
                            {
                                _testDriveButtons[i].gameObject.SetActive(false);
                            }
                        }
                        return;
                    }
                    else
                    {
                        // With no locked test-drive helmet, the cooldown blocks this branch for
                        // the next ten calls, and this call falls through to the branches below.
                        _testDriveCooldown = 10;
                    }
                }

                // Range(1, 12) gives a 1 in 11 chance, only after more than 15 sessions and only
                // if the replay has not been shown yet.
                if(UnityEngine.Random.Range(1, 12) == 1 && GameSettings.GameSessionsAmount > 15 && _lastMomentShownCount < 1)
                {
                    RoundProgressView.Instance.Hide();

                    _lastMoments.Show(FramesRecorder.Instance.Frames, FramesRecorder.Instance.FrameTime);

                    // Waits for three animations in a row on the replay's animator, then turns the
                    // replay object off after the third.
                    CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(),
                                                               1,
                                                               () =>
                                                               {
                                                                   CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(),
                                                                                                              1,
                                                                                                              () =>
                                                                                                              {
                                                                                                                  CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(),
                                                                                                                                                             0.9f,
                                                                                                                                                             () =>
                                                                                                                                                             {
                                                                                                                                                                 _lastMoments.gameObject.SetActive(false);
                                                                                                                                                             });
                                                                                                              });

                                                               });

                    _lastMomentShownCount++;
                    return;
                }
            }

            // Range(1, 5) yields 1 to 4, and only 3 or 4 pass, so the king chest appears half the
            // time unless the button is full.
            bool isKingChestAvailable = _kingRewardButton.IsFull || Random.Range(1, 5) > 2;
            _kingRewardButton.gameObject.SetActive(isKingChestAvailable);

            if(isKingChestAvailable)
            {
                UiAudioManager.Instance.PlayButtonAppearanceSound();
            }

            if(GameSettings.GameSessionsAmount > 10)
            {
                // The daily crowns offer needs its time to have passed and a rewarded video ready.
                // Show is delayed to one second, and the king button is hidden so the two do not
                // appear together.
                if(GameData.NextDailyCrownsOfferTime < UnbiasedTime.Instance.Now() && MonoSingleton<AdManager>.Instance.IsRewardedVideoAdReady)
                {
                    CoroutinesHolder.Stop(ref _showCoroutinePointer);

                    CoroutinesHolder.AfterSeconds(ref _showCoroutinePointer,
                                                          1,
                                                          Show);
                    _dailyCrownsOffer.Show();
                    UiAudioManager.Instance.PlayButtonAppearanceSound();
                    if(_kingRewardButton.gameObject.activeSelf)
                    {
                        _kingRewardButton.gameObject.SetActive(false);
                    }
                }
                else
                if(_watchAdButton.IsFull && _watchAdButton.IsAvailable)
                {
                    CoroutinesHolder.Stop(ref _showCoroutinePointer);

                    CoroutinesHolder.AfterSeconds(ref _showCoroutinePointer,
                                                          1,
                                                          Show);
                    _watchAdButton.gameObject.SetActive(true);
                    UiAudioManager.Instance.PlayButtonAppearanceSound();
                }
            }


        }

        private void ShareLastMomentsWindowOnClosed(Window window)
        {
            // Closing the share window after a game over rebuilds the end screen through
            // TryToActivate. At any other time it returns to the start menu.
            if(GameController.Instance.isGameOver)
            {
                TryToActivate();
            }
            else
            {
                _uiController.ShowStartMenu();
            }
        }

        private void ShareButtonOnClick(ButtonComponent buttonComponent)
        {
            // The end screen is hidden immediately, so none of its elements stay behind the share
            // window.
            Hide(true);


            _shareLastMomentsWindow.Show();

        }

        private void OpenLeaderboardButtonOnClick(ButtonComponent buttonComponent)
        {
        }

        private void RestartButtonOnClick(ButtonComponent buttonComponent)
        {
            // The game is reset before the UI, matching the order the two controllers expect here.
            GameController.Instance.GameReset();
            GameController.Instance.UIController.GameReset();

        }

        private void NoADClose()
        {
            _noAdButton.gameObject.SetActive(false);
        }
    }
}
