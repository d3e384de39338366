/*
 * Runs a staged tutorial on top of the game UI, with the current step kept in
 * GameData.TutorialStage. LaunchTutorial is the entry point. It may override or reset the stored
 * stage from game state, then runs that stage's setup: it shows a full-screen blocker and lifts
 * one control above it by reparenting it under _content. Each click or state handler unsubscribes
 * itself, puts its control back and subscribes the next step, so a flow is a chain of one-shot
 * callbacks. A flow ends by setting a stage and hiding the blocker, and some ends call
 * LaunchTutorial again to start the next flow. Controls that sit in layouts get a clone left in
 * their slot, and LateUpdate keeps the lifted original matched to that clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Tower;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
	public class TutorialController : MonoBehaviour
	{
	    /// <summary>
	    /// Compares by reference with the main blocker's GameObject. InputManagerOnTouchStarted
	    /// uses it to react only to touches that land on the blocker.
	    /// </summary>
	    public bool IsBlocker(GameObject obj)
        {
            return _blocker.gameObject == obj;
        }

	    /// <summary>
	    /// Set by ShowBlocker and HideBlocker, and also by the shop flow for _shopBlocker, so it
	    /// tells whether the blocker that was toggled last is up.
	    /// </summary>
	    public bool IsBlockerShown { get; private set; }

	    [SerializeField]
		private DisplayableComponent _blocker;

		/// <summary>
		/// HighlightObject reparents each highlighted control to this transform, and
		/// RemoveObjectHighlight moves it back.
		/// </summary>
		[SerializeField]
		private Transform _content;

		
		[Header("LockedChests")]
		[SerializeField]
		private ChestWindow _chestWindow;

	    [SerializeField]
	    private ParallelChestUnlockWindow _parallelChestUnlockWindow;

		[SerializeField]
		private ChestPanel _chestPanel;

		[SerializeField]
		private Button _unlockChestButton;

		[SerializeField]
		private Button _closeChestWindowButton;

		
		[Header("Shop")]
		[SerializeField]
		private DisplayableComponent _shopBlocker;

		[SerializeField]
		private Button _shopButton;

		[SerializeField]
		private ScrollRect _shopScrollRect;

		[SerializeField]
		private KingRewardButton _kingRewardButton;

		[SerializeField]
		private Button _rewardWindowCloseButton;

	    [SerializeField]
	    private Animator _rewardWindowCloseButtonAnimator;

		[SerializeField]
		private Button _shopCloseButton;

		
		[Header("Helmets")]
		[SerializeField]
		private Button _helmetsButton;

		[SerializeField]
		private ScrollRect _helmetsScrollRect;

		[SerializeField]
		private Animator _helmetsScreenAnimator;

		[SerializeField]
		private Button _buyHelmetButton;

		[SerializeField]
		private Button _useHelmetButton;

		[SerializeField]
		private Button _closeHelmetsScreenButton;

		
		[Header("Quests")]
		[SerializeField]
		private Button _openQuestsWindowButton;

		[SerializeField]
		private GameObject _questsHintContainer;

		[SerializeField]
		private Button _questsHintAcceptButton;

		[SerializeField]
		private Button _takeQuestRewardButton;

		[SerializeField]
		private Button _closeQuestsRewardWindowButton;

	    [SerializeField]
	    private Animator _closeQuestsRewardWindowButtonAnimator;

		
		[Header("Tower")]
		[SerializeField]
		private Button _openTowerScreenButton;

		[SerializeField]
		private TextMeshProUGUI _tapToStart;

		[SerializeField]
		private TowerScreen _towerScreen;

		[SerializeField]
		private Transform _levelBlocksContainer;

		[SerializeField]
		private Button _closeTowerScreenButton;

		
		[Header("Revive")]
		[SerializeField]
		private Button _useHeartButton;

        [Header("Followers")]
        [SerializeField]
        private ButtonComponent _openFollowersWindowButton;

        [SerializeField]
        private ButtonComponent _closeFollowersWindowButton;

        [SerializeField]
        private GameObject _FollowersGameobjec;

        /// <summary>
        /// Sibling index of _FollowersGameobjec, read when the followers highlight appears and
        /// written back when the followers flow ends.
        /// </summary>
        int _followersSiblingIndex;

        [Header("Adventure portal")]
        [SerializeField]
        private ButtonComponent _startAdventure;

        /// <summary>
        /// These four are filled at runtime, not in the inspector. The tower button and the spell
        /// toggle are looked up once and then reused while they are not null.
        /// </summary>
        private ToggleComponent _princessSelector;
        private ButtonComponent _buildTowerLevelButton;
		private ToggleComponent _selectFirstSpellToggle;
		private Button _highlightedHelmetButton;

		/// <summary>
		/// Original parent and sibling index for each transform ever highlighted. Only the first
		/// record for a transform is kept, and records are never removed, so a transform always
		/// goes back to the place it was first taken from.
		/// </summary>
		private readonly Dictionary<Transform, PreviousParentInfo> _previousParentInfos = new Dictionary<Transform, PreviousParentInfo>();
		/// <summary>
		/// Maps each lifted original to the clone that holds its place in the layout.
		/// FakeGameObjectPosition adds entries and StopFakingPosition removes them.
		/// </summary>
		private readonly Dictionary<GameObject, GameObject> _phantomButtons = new Dictionary<GameObject, GameObject>();

		/// <summary>
		/// Runs after the frame's layout. Each lifted original is moved onto its clone's position
		/// and sized like it, so it stays where it was on screen even though it now has a different
		/// parent.
		/// </summary>
		private void LateUpdate()
		{
			if (_phantomButtons.Count > 0)
			{
				foreach (var phantomButton in _phantomButtons)
				{
					phantomButton.Key.transform.position = phantomButton.Value.transform.position;

					var rectTransform = phantomButton.Key.GetComponent<RectTransform>();
					if (rectTransform != null)
					{
						// Anchors are collapsed to the center so sizeDelta equals the real size.
						// For example, a clone rect of 200×80 gives sizeDelta (200, 80).
						rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
						var rect = phantomButton.Value.GetComponent<RectTransform>().rect;
						rectTransform.sizeDelta = new Vector2(rect.width, rect.height);
					}
				}
			}
			else
			{
				// When no clones are left, the component disables itself so LateUpdate stops being
				// called. FakeGameObjectPosition turns it back on.
				enabled = false;
			}
		}

		/// <summary>
		/// If the object is destroyed while waiting for the tap after a tower level is built, the
		/// touch subscription is lost. Moving the stage to TowerGetFreeSpell makes the next launch
		/// resume at the free-spell step.
		/// </summary>
		private void OnDestroy()
		{
            if (GameData.TutorialStage == TutorialStage.TowerWatchNewSpell)
			{
				GameData.TutorialStage = TutorialStage.TowerGetFreeSpell;
			}
		}

		/// <summary>
		/// Does nothing until at least one game session has been played. After that, a pending
		/// revive offer takes priority over any stored stage. Stages whose prerequisites are gone
		/// are then reset, and the switch runs the resulting stage. Handlers call this again to
		/// chain one flow into the next.
		/// </summary>
		public void LaunchTutorial()
		{
			if (GameSettings.GameSessionsAmount >= 1)
			{
				// This overrides whatever stage was stored, including a flow that was only half
				// done.
				if (GameSettings.GameSessionsAmount >= GameSettings.ReviveUnlockRound && !GameData.Tutorial.IsReviveUsed && ReviveOffer.IsShown)
				{
					GameAnalytics.NewDesignEvent("Revive_GameOver_Tutorial_Started", "1");
					GameData.TutorialStage = TutorialStage.ReviveGameOverScreen;
				}

				// Quests stages are dropped once quests are unavailable, and Helmets is dropped
				// with fewer than two collected characters. The stage falls to None, so the None
				// case below picks a new flow in this same call.
				if (((GameData.TutorialStage == TutorialStage.Quests || GameData.TutorialStage == TutorialStage.QuestsInProgress) && !DailyQuestsManager.AreQuestsAvailable) ||
				    (GameData.TutorialStage == TutorialStage.Helmets && GameData.Characters.Collected.Count() < 2))
				{
					Debug.LogError($"Resetting {GameData.TutorialStage} tutorial stage");
					GameData.TutorialStage = TutorialStage.None;
				}

			    switch (GameData.TutorialStage)
				{
					// None, KingsShopComplete and ReviveStartScreen pick the next flow in a fixed
					// priority: tutorial chest, king's shop, followers, quests, tower, adventures
					// portal. The first one that matches sets its stage and jumps with goto case,
					// so its setup runs at once.
					case TutorialStage.None:
				    case TutorialStage.KingsShopComplete:
				    case TutorialStage.ReviveStartScreen:
					    if (GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial) > 0 && !GameData.Tutorial.IsFreeLockedChestUsed)
					    {
						    GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Started", "1");
						    GameData.TutorialStage = TutorialStage.LockedChestSlots;
						    goto case TutorialStage.LockedChestSlots;
					    }

					    // The shop flow needs zero king chests and at least one occupied slot that
					    // holds a non-tutorial chest.
					    if (GameSettings.KingChestsAmount == 0 && _chestPanel.Slots.Any(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type != LockedChestRarity.Tutorial))
					    {
						    GameAnalytics.NewDesignEvent("Shop_Tutorial_Started", "1");
						    GameData.TutorialStage = TutorialStage.KingsShop;
						    goto case TutorialStage.KingsShop;
					    }

					    if (GameData.Followers.GetIsFollowerAvailable(FollowerType.Princess) && !GameData.IsFollowersTutorialComplete)
					    {
						    GameAnalytics.NewDesignEvent("Followers_Tutorial_Started", "1");
						    GameData.TutorialStage = TutorialStage.Followers;
						    goto case TutorialStage.Followers;
					    }

					    if (DailyQuestsManager.AreQuestsAvailable && !GameData.IsQuestsTutorialComplete)
					    {
						    GameAnalytics.NewDesignEvent("Quests_Tutorial_Started", "1");
						    GameData.TutorialStage = TutorialStage.Quests;
						    goto case TutorialStage.Quests;
					    }

					    // All three must hold: the unlock round has been reached, the tower is
					    // still at level 0, and there are enough stars to pay for level 0.
					    if (GameSettings.GameSessionsAmount >= GameSettings.TowerUnlockRound &&
					        GameData.Tower.CurrentLevel == 0 &&
					        GameData.Resources.Stars >= GameData.Tower.GetLevelUpgradePrice(0))
					    {
						    GameAnalytics.NewDesignEvent("Tower_Tutorial_Started", "1");
						    GameData.TutorialStage = TutorialStage.Tower;
						    goto case TutorialStage.Tower;
					    }

                        if (!GameData.IsAdventuresPortalLocked && !GameData.Tutorial.IsAdventuresPortalTutorialComplete)
                        {
                            // This only stores the stage and does not jump. The portal highlight
                            // runs on a later call, once the adventures window is active and there
                            // is energy.
                            GameData.TutorialStage = TutorialStage.AdventuresPortal;
                        }
                        break;

                    case TutorialStage.AdventuresPortal:
                        // If the window is inactive or energy is 0, the stage stays
                        // AdventuresPortal and nothing is shown.
                        if (MonoSingleton<GameController>.Instance.UIController.AdventuresWindow.gameObject.activeSelf && GameData.Resources.Energy.Value > 0)
                        {
                            ShowBlocker();
                            HighlightObject(_startAdventure.transform);
                            _startAdventure.Click += StartAdventureOnClick;
                        }
                        break;

                    case TutorialStage.Followers:
					    // Like most cases below, this acts only on the start menu before a game
					    // starts. Otherwise the stage is kept and a later call tries again.
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    var item = MonoSingleton<GameController>.Instance.UIController.FollowersWindow.GetComponentsInChildren<FollowersWindowItem>(true).FirstOrDefault(windowItem => windowItem.FollowerData != null && windowItem.FollowerData.Key == FollowerType.Princess);
						    if (item != null)
						    {
							    var selector = item.GetComponentInChildren<ToggleComponent>(true);
							    if (selector != null)
							    {
								    _princessSelector = selector;
								    ShowBlocker();
							        // Speed 0 freezes the blocker animation. The callback 0.5 s
							        // later sets it back to 1 and makes the highlight.
							        _blocker.Animator.speed = 0;

								    MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
								    {
                                        _blocker.Animator.speed = 1;
                                        _openFollowersWindowButton.Click += OpenFollowersButtonOnClick;
									    HighlightObject(_openFollowersWindowButton.transform);
                                        _followersSiblingIndex = _FollowersGameobjec.transform.GetSiblingIndex();
                                        // The followers object is moved one step back for the
                                        // length of the flow. CloseFollowersWindowButtonOnClick
                                        // puts it back at _followersSiblingIndex.
                                        _FollowersGameobjec.transform.SetSiblingIndex(_followersSiblingIndex - 1);
									    GameAnalytics.NewDesignEvent("Followers_Tutorial_Open_Window_Button_Highlighted", "1");
								    });
							    }
						    }
					    }
					    break;

				    case TutorialStage.LockedChestSlots:
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    // Only this first occupied tutorial slot is highlighted. Every
						    // occupied tutorial slot, though, is watched for state changes in the
						    // loop below.
						    var chestSlot = _chestPanel.Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type == LockedChestRarity.Tutorial);
						    if (chestSlot != null)
						    {
							    ShowBlocker();
							    _blocker.Animator.speed = 0;

							    foreach (var slot in _chestPanel.Slots.Where(s => s.State.Value == ChestSlot.SlotState.Occupied && s.Description.Type == LockedChestRarity.Tutorial))
							    {
								    slot.State.Changed += ChestSlotStateOnChanged;
							    }

							    MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
							    {
                                    _blocker.Animator.speed = 1;
                                    chestSlot.Click += ChestSlotOnClick;
                                    // The slot component is disabled while it is cloned, so the
                                    // clone made by Instantiate carries a disabled copy of it. The
                                    // original is enabled again right after.
                                    chestSlot.enabled = false;
                                    FakeGameObjectPosition(chestSlot.gameObject);
                                    chestSlot.enabled = true;
								    HighlightObject(chestSlot.transform);
								    GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Chest_Slot_Highlighted", "1");
                                });
						    }
					    }
					    break;

				    case TutorialStage.LockedChestInProgress:
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    // After the unlock step the tutorial chest sits in an Unlocked slot.
						    // If there is no such slot, nothing happens.
						    var chestSlot = _chestPanel.Slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Unlocked && s.Description.Type == LockedChestRarity.Tutorial);
						    if (chestSlot != null)
						    {
							    ShowBlocker();
                                _blocker.Animator.speed = 0;

                                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.5f, () =>
							    {
                                    _blocker.Animator.speed = 1;
                                    chestSlot.Click += ChestSlotOnClick;
                                    chestSlot.enabled = false;
                                    FakeGameObjectPosition(chestSlot.gameObject);
                                    chestSlot.enabled = true;
                                    HighlightObject(chestSlot.transform);
								    GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlocked_Chest_Slot_Highlighted", "1");
                                });
						    }
					    }
					    break;

				    case TutorialStage.KingsShop:
					    // If NextGiftTime is later than the unbiased current time, the shop flow
					    // is dropped by resetting to None. The None case only runs on a later
					    // call.
					    if (GameData.NextGiftTime.Value > UnbiasedTime.Instance.Now())
					    {
						    GameData.TutorialStage = TutorialStage.None;
					    }
					    else
					    {
						    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
						    {
							    ShowBlocker();
							    _shopButton.onClick.AddListener(ShopButtonOnClick);
							    HighlightObject(_shopButton.transform);
							    GameAnalytics.NewDesignEvent("Shop_Tutorial_Open_Button_Highlighted", "1");
						    }
					    }
					    break;

				    case TutorialStage.Helmets:
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    ShowBlocker();
						    _helmetsButton.onClick.AddListener(HelmetsButtonOnClick);
						    HighlightObject(_helmetsButton.transform);
						    GameAnalytics.NewDesignEvent("Helmets_Tutorial_Open_Button_Highlighted", "1");
					    }
					    break;

				    // If the quests window is already open, the open-button step is skipped and
				    // the hint is shown at once.
				    case TutorialStage.Quests:
					    if (MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.IsShown)
					    {
						    ShowBlocker();
						    _questsHintContainer.SetActive(true);
						    _questsHintAcceptButton.onClick.AddListener(QuestsHintAcceptButtonOnClick);
						    GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Highlighted", "1");
					    }
					    else if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    ShowBlocker();
						    _openQuestsWindowButton.onClick.AddListener(OpenQuestsWindowButtonOnClick);
						    HighlightObject(_openQuestsWindowButton.transform);
					    }
					    break;

				    case TutorialStage.QuestsInProgress:
					    // Nothing happens until some quest view model reports IsComplete. The
					    // stage stays QuestsInProgress until then.
					    var completedQuestModel = MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.ViewModels.FirstOrDefault(m => m.IsComplete);
					    if (completedQuestModel != null)
					    {
						    if (MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.IsShown && !MonoSingleton<GameController>.Instance.isGameOver)
						    {
							    BlockQuestsWindow(completedQuestModel);
						    }
						    else if (StartMenuScreen.IsShown && !GameController.isGameStarted)
						    {
							    ShowBlocker();
							    // This handler only takes away its listener and the highlight. It
							    // does not hide the blocker or change the stage.
							    _openQuestsWindowButton.onClick.AddListener(OpenQuestWindowButtonInProgressOnClick);
							    HighlightObject(_openQuestsWindowButton.transform);
						    }
					    }
					    break;

				    case TutorialStage.Tower:
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    ShowBlocker();
						    HighlightObject(_openTowerScreenButton.transform);
						    _openTowerScreenButton.onClick.AddListener(OpenTowerScreenButtonOnClick);
						    GameAnalytics.NewDesignEvent("Tower_Tutorial_Open_Button_Highlighted", "1");
					    }
					    break;

				    // Uses the same button and handler as the Tower case.
				    // OpenTowerScreenButtonOnClick branches on the stage to pick the next step.
				    case TutorialStage.TowerGetFreeSpell:
					    if (StartMenuScreen.IsShown && !GameController.isGameStarted)
					    {
						    ShowBlocker();
						    HighlightObject(_openTowerScreenButton.transform);
						    _openTowerScreenButton.onClick.AddListener(OpenTowerScreenButtonOnClick);
						    GameAnalytics.NewDesignEvent("Tower_Tutorial_Open_Button_2nd_Highlighted", "1");
					    }
					    break;

                    case TutorialStage.ReviveGameOverScreen:
                        // A stale revive stage returns without showing anything and without
                        // changing the stage.
                        if (GameSettings.GameSessionsAmount < GameSettings.ReviveUnlockRound || GameData.Tutorial.IsReviveUsed)
                        {
                            Debug.LogError("Preventing ReviveTutorial blocking");
                            return;
                        }
                        if (ReviveOffer.IsShown)
                        {
                            ShowBlocker();
                            _blocker.Animator.Play("SlowAppearance");

                            // The use-heart button is cloned and highlighted 1.25 s after the slow
                            // blocker appearance starts.
                            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1.25f, () =>
                            {
                                FakeGameObjectPosition(_useHeartButton.gameObject);
                                HighlightObject(_useHeartButton.transform);
                                _useHeartButton.onClick.AddListener(UseHeartButtonOnClick);
                            });
                        }
                        break;
                }
			}
		}

        /// <summary>
        /// Second followers step. The open button is put back, and the princess selector gets a
        /// clone in its slot before it is lifted.
        /// </summary>
        void OpenFollowersButtonOnClick(ButtonComponent buttonComponent)
        {
            _openFollowersWindowButton.Click -= OpenFollowersButtonOnClick;
            RemoveObjectHighlight(_openFollowersWindowButton.transform);

            _princessSelector.State.Changed += StateOnChanged;
            FakeGameObjectPosition(_princessSelector.gameObject);
            HighlightObject(_princessSelector.transform);
            GameAnalytics.NewDesignEvent("Followers_Tutorial_Selector_Highlighted", "1");
        }

        /// <summary>
        /// Any state change advances the flow, because the flag value is not checked.
        /// </summary>
        private void StateOnChanged(bool flag)
        {
            _princessSelector.State.Changed -= StateOnChanged;
            RemoveObjectHighlight(_princessSelector.transform);
            StopFakingPosition(_princessSelector.gameObject);
            _closeFollowersWindowButton.Click += CloseFollowersWindowButtonOnClick;
            HighlightObject(_closeFollowersWindowButton.transform);
            GameAnalytics.NewDesignEvent("Followers_Tutorial_Close_Button_Highlighted", "1");
        }

        /// <summary>
        /// Last followers step. It puts back the sibling index saved in LaunchTutorial, marks the
        /// tutorial complete and clears the stage.
        /// </summary>
        private void CloseFollowersWindowButtonOnClick(ButtonComponent buttonComponent)
        {
            _FollowersGameobjec.transform.SetSiblingIndex(_followersSiblingIndex);
            _closeFollowersWindowButton.Click -= CloseFollowersWindowButtonOnClick;
            RemoveObjectHighlight(_closeFollowersWindowButton.transform);
            GameAnalytics.NewDesignEvent("Followers_Tutorial_Finished", "1");
            GameData.IsFollowersTutorialComplete = true;
            GameData.TutorialStage = TutorialStage.None;
            HideBlocker();
        }

		private void UseHeartButtonOnClick()
		{
            HideBlocker();
			RemoveObjectHighlight(_useHeartButton.transform);
			StopFakingPosition(_useHeartButton.gameObject);
			_useHeartButton.onClick.RemoveListener(UseHeartButtonOnClick);

			// The stage reset waits one frame, while the blocker, highlight and clone are cleaned
			// up at once.
			MonoSingleton<CoroutinesHolder>.Instance.AfterFrames(1, () => 
				{
					GameData.TutorialStage = TutorialStage.None;
				});
		}

		/// <summary>
		/// Only chest slots subscribe this handler, so the sender is cast back to ChestSlot. The
		/// next step depends on the stage: LockedChestSlots goes to the unlock button, and
		/// LockedChestInProgress goes to the close button.
		/// </summary>
		private void ChestSlotOnClick(ButtonComponent buttonComponent)
		{
			var chestSlot = (ChestSlot) buttonComponent;
			chestSlot.Click -= ChestSlotOnClick;

		    _blocker.Animator.speed = 1;

			StopFakingPosition(chestSlot.gameObject);
			RemoveObjectHighlight(chestSlot.transform);

			if (GameData.TutorialStage == TutorialStage.LockedChestSlots)
			{
				HighlightObject(_unlockChestButton.transform);
				_unlockChestButton.onClick.AddListener(UnlockChestButtonOnClick);
                // Play with layer -1 and time 0 restarts the state from its start.
                _blocker.Animator.Play("SlowAppearance", -1, 0);
				GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlock_Button_Highlighted", "1");
			}
			else if (GameData.TutorialStage == TutorialStage.LockedChestInProgress)
			{
				LockedChestsHighlightCloseButton();
			}
		}

		/// <summary>
		/// Hides the blocker and waits. The flow resumes from ChestSlotStateOnChanged or from a
		/// later LaunchTutorial with the LockedChestInProgress stage.
		/// </summary>
		private void UnlockChestButtonOnClick()
		{
			_unlockChestButton.onClick.RemoveListener(UnlockChestButtonOnClick);
			RemoveObjectHighlight(_unlockChestButton.transform);
			HideBlocker();
			GameData.TutorialStage = TutorialStage.LockedChestInProgress;
			GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Unlock_Button_Clicked", "1");
		}

		/// <summary>
		/// Closes whichever of the permissions window, the parallel unlock window and the
		/// not-enough-crowns screen is open, then highlights the chest window's close button. The
		/// blocker animation is restarted and held still for 2 s.
		/// </summary>
		private void LockedChestsHighlightCloseButton()
		{
		    if (MonoSingleton<GameController>.Instance.UIController.PermissionsExplanationWindow.IsShown)
		    {
				MonoSingleton<GameController>.Instance.UIController.PermissionsExplanationWindow.Close();
		    }

            if (_parallelChestUnlockWindow.gameObject.activeSelf)
            {
                _parallelChestUnlockWindow.Hide(true);
            }

		    if (MonoSingleton<NotEnoughCrownsScreen>.Instance.gameObject.activeSelf)
		    {
				MonoSingleton<NotEnoughCrownsScreen>.Instance.Hide();
		    }

			HighlightObject(_closeChestWindowButton.transform);
			_closeChestWindowButton.onClick.AddListener(CloseChestWindowButtonOnClick);
            _blocker.Animator.Play("SlowAppearance", -1, 0);
            _blocker.Animator.speed = 0;

            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2f, () =>
            {
                _blocker.Animator.speed = 1;
            });
			// With more than one collected character (for example two), the stage becomes Helmets,
			// which also passes LaunchTutorial's reset check. The LaunchTutorial called on close
			// then starts the helmets flow. Otherwise the stage stays as it was.
			if (GameData.Characters.Collected.Count() > 1)
			{
				GameData.TutorialStage = TutorialStage.Helmets;
			}
			GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Close_Button_Highlighted", "1");
		}

		/// <summary>
		/// Reacts only when a watched slot becomes Unlocked or Empty. It then unsubscribes from
		/// every slot in the panel, so it acts once.
		/// </summary>
		private void ChestSlotStateOnChanged(ChestSlot.SlotState slotState)
		{
		    if (slotState == ChestSlot.SlotState.Unlocked || slotState == ChestSlot.SlotState.Empty)
		    {
			    foreach (var slot in _chestPanel.Slots)
			    {
				    slot.State.Changed -= ChestSlotStateOnChanged;
			    }

                if (!GameController.isGameStarted && !MonoSingleton<GameController>.Instance.isGameOver && StartMenuScreen.IsShown)
                {
                    // If the chest window is open, the flow goes straight to its close button. If
                    // it is closed, LaunchTutorial picks the step from the stage.
                    if (_chestWindow.gameObject.activeSelf)
				    {
						ShowBlocker();
					    LockedChestsHighlightCloseButton();
				    }
				    else
				    {
					    LaunchTutorial();
				    }
                }
		    }
		}

		/// <summary>
		/// Ends the chest flow and relaunches, so the next flow (helmets or another) can start at
		/// once.
		/// </summary>
		private void CloseChestWindowButtonOnClick()
		{
			_closeChestWindowButton.onClick.RemoveListener(CloseChestWindowButtonOnClick);
			RemoveObjectHighlight(_closeChestWindowButton.transform);
			HideBlocker();
			LaunchTutorial();
			GameAnalytics.NewDesignEvent("LockedChests_Tutorial_Close_Button_Click", "1");
		}

		/// <summary>
		/// Shared by the Tower and TowerGetFreeSpell stages. The level-0 block is looked up only
		/// while the cached control is null. If the block is missing, the tutorial stops with stage
		/// None.
		/// </summary>
		private void OpenTowerScreenButtonOnClick()
		{
			_openTowerScreenButton.onClick.RemoveListener(OpenTowerScreenButtonOnClick);
            RemoveObjectHighlight(_openTowerScreenButton.transform);

			if (GameData.TutorialStage == TutorialStage.Tower)
			{
				if (_buildTowerLevelButton == null)
				{
					var levelBlock = _levelBlocksContainer.GetComponentsInChildren<TowerLevelBlock>(true).FirstOrDefault(b => b.Level == 0);
					if (levelBlock == null)
					{
						Debug.LogError("Unable to find TowerLevelBlock! Terminating tutorial");
						GameData.TutorialStage = TutorialStage.None;
						return;
					}
					_buildTowerLevelButton = levelBlock.BuildButton;
				}
                FakeGameObjectPosition(_buildTowerLevelButton.gameObject);
                HighlightObject(_buildTowerLevelButton.transform);
                _buildTowerLevelButton.Click += BuildTowerLevelButtonOnClick;
				GameAnalytics.NewDesignEvent("Tower_Tutorial_Build_Tower_Level_Highlighted", "1");
			}
			else if (GameData.TutorialStage == TutorialStage.TowerGetFreeSpell)
			{
				if (_selectFirstSpellToggle == null)
				{
					var levelBlock = _levelBlocksContainer.GetComponentsInChildren<TowerLevelBlock>(true).FirstOrDefault(b => b.Level == 0);
					if (levelBlock == null)
					{
						Debug.LogError("Unable to find TowerLevelBlock! Terminating tutorial");
						GameData.TutorialStage = TutorialStage.None;
						return;
					}
					_selectFirstSpellToggle = levelBlock.GetComponentInChildren<ToggleComponent>(true);
				}

			    // Centering the tower screen on level 0 waits two frames. The clone and highlight
			    // below happen at once.
			    MonoSingleton<CoroutinesHolder>.Instance.AfterFrames(2,
			        () => { _towerScreen.CenterOnLevel(0); });

                FakeGameObjectPosition(_selectFirstSpellToggle.gameObject);
                HighlightObject(_selectFirstSpellToggle.transform);
				_selectFirstSpellToggle.State.Changed += SelectFirstSpellToggleStateOnChanged;
				GameAnalytics.NewDesignEvent("Tower_Tutorial_Get_Free_Spell_Highlighted", "1");
			}
		}

		/// <summary>
		/// Moves to TowerWatchNewSpell and waits for a touch on the blocker while the tap-to-start
		/// text is highlighted. OnDestroy covers the case where the controller goes away in this
		/// stage.
		/// </summary>
		private void BuildTowerLevelButtonOnClick(ButtonComponent buttonComponent)
		{
			_buildTowerLevelButton.Click -= BuildTowerLevelButtonOnClick;
			RemoveObjectHighlight(_buildTowerLevelButton.transform);
			StopFakingPosition(_buildTowerLevelButton.gameObject);
			GameData.TutorialStage = TutorialStage.TowerWatchNewSpell;
			InputManager.TouchStarted += InputManagerOnTouchStarted;
			HighlightObject(_tapToStart.transform);
			_blocker.Animator.Play("SlowAppearance");
			GameAnalytics.NewDesignEvent("Tower_Tutorial_Build_Tower_Level_Clicked", "1");
		}
		
		/// <summary>
		/// Acts only when the touch hit exactly one object and that object is the blocker. Other
		/// touches keep the subscription. The spell toggle is looked up again, and if it is missing
		/// the stage becomes None instead of TowerGetFreeSpell.
		/// </summary>
		private void InputManagerOnTouchStarted(GameObject[] gameObjects)
		{
			if (gameObjects.Length == 1 && IsBlocker(gameObjects[0]))
			{
				InputManager.TouchStarted -= InputManagerOnTouchStarted;

				var levelBlock = _levelBlocksContainer.GetComponentsInChildren<TowerLevelBlock>(true).FirstOrDefault(b => b.Level == 0);
				if (levelBlock != null)
				{
					_selectFirstSpellToggle = levelBlock.GetComponentInChildren<ToggleComponent>(true);
				}
				GameData.TutorialStage = _selectFirstSpellToggle == null ? TutorialStage.None : TutorialStage.TowerGetFreeSpell;
				RemoveObjectHighlight(_tapToStart.transform);
				HideBlocker();
				GameAnalytics.NewDesignEvent("Tower_Tutorial_Island_Shown", "1");
			}
		}

		/// <summary>
		/// Only a change to true advances the flow. The stage is cleared here, before the close
		/// click, so the tower tutorial counts as finished even if the screen is never closed
		/// through the highlight.
		/// </summary>
		private void SelectFirstSpellToggleStateOnChanged(bool flag)
		{
			if (flag)
			{
				_selectFirstSpellToggle.State.Changed -= SelectFirstSpellToggleStateOnChanged;
				RemoveObjectHighlight(_selectFirstSpellToggle.transform);
				StopFakingPosition(_selectFirstSpellToggle.gameObject);
				_blocker.Animator.Play("SlowAppearance", -1, 0);
				GameData.TutorialStage = TutorialStage.None;
				_closeTowerScreenButton.onClick.AddListener(CloseTowerScreenButtonOnClick);
				HighlightObject(_closeTowerScreenButton.transform);
				GameAnalytics.NewDesignEvent("Tower_Tutorial_Get_Free_Spell_Click", "1");
			}
		}

		/// <summary>
		/// Last tower step. It only cleans up, because the stage was already cleared when the spell
		/// was picked.
		/// </summary>
		private void CloseTowerScreenButtonOnClick()
		{
			HideBlocker();
			_closeTowerScreenButton.onClick.RemoveListener(CloseTowerScreenButtonOnClick);
			RemoveObjectHighlight(_closeTowerScreenButton.transform);
			GameAnalytics.NewDesignEvent("Tower_Tutorial_Close_Button_Click", "1");
		}

		private void OpenQuestWindowButtonInProgressOnClick()
		{
            _openQuestsWindowButton.onClick.RemoveListener(OpenQuestWindowButtonInProgressOnClick);
            RemoveObjectHighlight(_openQuestsWindowButton.transform);
		}

		/// <summary>
		/// If no view matches the completed model, nothing is shown. The slow blocker appearance
		/// plays only when the view is not IsFull.
		/// </summary>
		private void BlockQuestsWindow(DailyQuestModel completedQuestModel)
		{
		    var completedQuestView = MonoSingleton<GameController>.Instance.UIController.DailyQuestsWindow.GetViewByModel(completedQuestModel);
			if (completedQuestView != null)
			{
                ShowBlocker();

				if (!completedQuestView.IsFull)
				{
					_blocker.Animator.Play("SlowAppearance", -1, 0);
				}
				FakeGameObjectPosition(completedQuestView.AdditionalButton.gameObject);
				completedQuestView.AdditionalButton.onClick.AddListener(QuestButtonOnClicked);
				HighlightObject(completedQuestView.AdditionalButton.transform);
				GameAnalytics.NewDesignEvent("Quests_Tutorial_Completed_Quest_Highlighted", "1");
			}
		}

		private void QuestButtonOnClicked()
		{
			_blocker.Animator.Play("SlowAppearance", -1, 0);

			// Loops over a copy, because StopFakingPosition removes entries, and changing a
			// Dictionary while enumerating it throws. Every cloned object that has a Button is put
			// back, not only the quest button.
			foreach (var phantomButton in _phantomButtons.ToArray())
			{
				var button = phantomButton.Key.GetComponent<Button>();
				if (button == null) continue;

				button.onClick.RemoveListener(QuestButtonOnClicked);
				RemoveObjectHighlight(button.transform);
				StopFakingPosition(phantomButton.Key);
			}

            FakeGameObjectPosition(_takeQuestRewardButton.gameObject);
			_takeQuestRewardButton.onClick.AddListener(TakeQuestRewardButtonOnClick);
			HighlightObject(_takeQuestRewardButton.transform);
			GameAnalytics.NewDesignEvent("Quests_Tutorial_Get_Quest_Reward_Button_Highlighted", "1");
		}

		private void TakeQuestRewardButtonOnClick()
		{
			HideBlocker();
			RemoveObjectHighlight(_takeQuestRewardButton.transform);
			_takeQuestRewardButton.onClick.RemoveListener(TakeQuestRewardButtonOnClick);
			// The stage reset waits for the next frame, but the completion flag is set at once.
			CoroutinesHolder.NextFrame(() => GameData.TutorialStage = TutorialStage.None);
			GameData.IsQuestsTutorialComplete = true;
			StopFakingPosition(_takeQuestRewardButton.gameObject);
			_closeQuestsRewardWindowButton.onClick.AddListener(CloseQuestsRewardWindowButtonOnClick);
            _closeQuestsRewardWindowButtonAnimator.Play("TutorialFocus");
			// The close button is not reparented. It only gets the TutorialFocus animation, which
			// CloseQuestsRewardWindowButtonOnClick swaps back to Idle.
			RewardWindow.RewardReceived += QuestRewardWindowOnRewardReceived;
			GameAnalytics.NewDesignEvent("Quests_Tutorial_Get_Quest_Reward_Button_Clicked", "1");
		}

		private void QuestRewardWindowOnRewardReceived(Type type, List<RewardInformation> rewardInformations)
		{
			// Other reward windows are ignored and keep the subscription, so it ends only on a
			// DailyQuestRewardWindow reward.
			if (type == typeof(DailyQuestRewardWindow))
			{
				RewardWindow.RewardReceived -= QuestRewardWindowOnRewardReceived;
				GameAnalytics.NewDesignEvent("Quests_Tutorial_Close_Button_Highlighted", "1");
			}
		}

		private void CloseQuestsRewardWindowButtonOnClick()
		{
			_closeQuestsRewardWindowButton.onClick.RemoveListener(CloseQuestsRewardWindowButtonOnClick);
            _closeQuestsRewardWindowButtonAnimator.Play("Idle");
			GameAnalytics.NewDesignEvent("Quests_Tutorial_Close_Button_Clicked", "1");
		}

		/// <summary>
		/// Opening the quests window moves on to the hint, whose accept button is not highlighted.
		/// </summary>
		private void OpenQuestsWindowButtonOnClick()
		{
			_openQuestsWindowButton.onClick.RemoveListener(OpenQuestsWindowButtonOnClick);
            RemoveObjectHighlight(_openQuestsWindowButton.transform);

			_questsHintContainer.SetActive(true);
			_questsHintAcceptButton.onClick.AddListener(QuestsHintAcceptButtonOnClick);
			GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Highlighted", "1");
		}

		/// <summary>
		/// The blocker is hidden and the stage becomes QuestsInProgress. The next step comes from a
		/// later LaunchTutorial once a quest is complete.
		/// </summary>
		private void QuestsHintAcceptButtonOnClick()
		{
			_questsHintAcceptButton.onClick.RemoveListener(QuestsHintAcceptButtonOnClick);
			GameData.TutorialStage = TutorialStage.QuestsInProgress;
			HideBlocker();
			_questsHintContainer.SetActive(false);
			GameAnalytics.NewDesignEvent("Quests_Tutorial_Hint_Button_Clicked", "1");
		}

		/// <summary>
		/// Scrolling and the three helmet-screen buttons stay disabled until the zoom-in finishes.
		/// LevelControllerOnZoomedIn turns them back on on both of its paths.
		/// </summary>
		private void HelmetsButtonOnClick()
		{
			_helmetsButton.onClick.RemoveListener(HelmetsButtonOnClick);
			RemoveObjectHighlight(_helmetsButton.transform);
			_helmetsScrollRect.enabled = false;
			HideBlocker();
			_closeHelmetsScreenButton.interactable = false;
			_buyHelmetButton.interactable = false;
			_useHelmetButton.interactable = false;

			LevelController.ZoomedIn += LevelControllerOnZoomedIn;
			GameAnalytics.NewDesignEvent("Helmets_Tutorial_Open_Button_Clicked", "1");
		}

		/// <summary>
		/// Runs once per subscription. If the tutorial chest's character is not unlocked, the
		/// screen's controls are turned back on, the flow stops here and the stage stays Helmets.
		/// </summary>
		private void LevelControllerOnZoomedIn()
		{
			LevelController.ZoomedIn -= LevelControllerOnZoomedIn;
			if (!GameData.Characters.IsUnlocked(GameData.Tutorial.TutorialChestCharacterId, false))
			{
				_helmetsScrollRect.enabled = true;
				_closeHelmetsScreenButton.interactable = true;
				_buyHelmetButton.interactable = true;
				_useHelmetButton.interactable = true;
				return;
			}

			// Waits for the helmets screen animator's next animation to finish before the blocker
			// and highlight appear.
			CoroutinesHolder.Instance.AfterNewAnimationComplete(_helmetsScreenAnimator, () =>
			{
				ShowBlocker();
				_useHelmetButton.interactable = true;
				_helmetsScrollRect.enabled = true;
				_closeHelmetsScreenButton.interactable = true;
				_buyHelmetButton.interactable = true;
				MonoSingleton<GameController>.Instance.UIController.CenterArmorWindowOnHelmet(GameData.Tutorial.TutorialChestCharacterId, false);
					
				// The helmet is picked by position. The index of the tutorial character's id in
				// GameSettings.CharactersList is used as the index into ArmorWindowHelmets, so an
				// id at index 3 picks the fourth helmet.
				_highlightedHelmetButton = MonoSingleton<GameController>.Instance.UIController.ArmorWindowHelmets.ElementAt(GameSettings.CharactersList.FindIndex(c => c.Id == GameData.Tutorial.TutorialChestCharacterId)).GetComponent<Button>();
				var animator = _highlightedHelmetButton.GetComponent<Animator>();
				if (animator != null)
				{
					// The helmet's own Animator is switched off while it is highlighted.
					// UseHelmetButtonOnClick switches it back on.
					animator.enabled = false;
				}
				_highlightedHelmetButton.onClick.AddListener(OnHelmetSelected);
                FakeGameObjectPosition(_highlightedHelmetButton.gameObject);
                HighlightObject(_highlightedHelmetButton.transform);
				GameAnalytics.NewDesignEvent("Helmets_Tutorial_Helmet_Highlighted", "1");
			});
		}

		/// <summary>
		/// Picking the helmet moves the highlight to the use button, which was made interactable in
		/// the zoom callback.
		/// </summary>
		private void OnHelmetSelected()
		{
			_highlightedHelmetButton.onClick.RemoveListener(OnHelmetSelected);
			RemoveObjectHighlight(_highlightedHelmetButton.transform);
			StopFakingPosition(_highlightedHelmetButton.gameObject);
			_useHelmetButton.onClick.AddListener(UseHelmetButtonOnClick);
			HighlightObject(_useHelmetButton.transform);
			GameAnalytics.NewDesignEvent("Helmets_Tutorial_Use_Helmet_Button_Highlighted", "1");
		}

		/// <summary>
		/// Last helmets step. It turns the helmet animator back on, hides the blocker and clears
		/// the stage.
		/// </summary>
		private void UseHelmetButtonOnClick()
		{
			_useHelmetButton.onClick.RemoveListener(UseHelmetButtonOnClick);
			RemoveObjectHighlight(_useHelmetButton.transform);
			var animator = _highlightedHelmetButton.GetComponent<Animator>();
			if (animator != null)
			{
				animator.enabled = true;
			}
			HideBlocker();
			GameData.TutorialStage = TutorialStage.None;
			GameAnalytics.NewDesignEvent("Helmets_Tutorial_Use_Helmet_Button_Click", "1");
		}

		/// <summary>
		/// Swaps the main blocker for the shop blocker, and IsBlockerShown now tracks the shop
		/// blocker. The shop scroll stays disabled until the king reward button is clicked.
		/// </summary>
		private void ShopButtonOnClick()
		{
			_shopButton.onClick.RemoveListener(ShopButtonOnClick);
            RemoveObjectHighlight(_shopButton.transform);
			_shopScrollRect.enabled = false;
			HideBlocker();
			_shopBlocker.Show();
		    IsBlockerShown = true;
			_shopBlocker.Animator.Play("ShopBlockerAppearance");
			_kingRewardButton.Click += KingRewardButtonOnClick;
			GameAnalytics.NewDesignEvent("Shop_Tutorial_Open_Button_Clicked", "1");
		}

		private void KingRewardButtonOnClick(ButtonComponent buttonComponent)
		{
			_kingRewardButton.Click -= KingRewardButtonOnClick;
			_rewardWindowCloseButton.onClick.AddListener(KingRewardWindowCloseButtonOnClick);
		    // KingsShopComplete is handled like None by LaunchTutorial, so an interruption after
		    // this point does not replay the shop flow.
		    GameData.TutorialStage = TutorialStage.KingsShopComplete;
            _shopBlocker.Hide();
			IsBlockerShown = false;
			_shopScrollRect.enabled = true;

			RewardWindow.RewardReceived += KingsRewardWindowOnRewardReceived;
			GameAnalytics.NewDesignEvent("Shop_Tutorial_King_Reward_Opened", "1");
		}

		private void KingsRewardWindowOnRewardReceived(Type type, List<RewardInformation> rewardInformations)
		{
			// Only a KingsChestWindow reward starts the focus animation on the reward window's
			// close button.
			if (type == typeof(KingsChestWindow))
			{
				RewardWindow.RewardReceived -= KingsRewardWindowOnRewardReceived;
                _rewardWindowCloseButtonAnimator.Play("TutorialFocus");
            }
		}

		private void KingRewardWindowCloseButtonOnClick()
		{
			// Unsubscribes here too, in case the close button is clicked before any reward is
			// received.
			RewardWindow.RewardReceived -= KingsRewardWindowOnRewardReceived;
			_rewardWindowCloseButton.onClick.RemoveListener(KingRewardWindowCloseButtonOnClick);
			GameData.TutorialStage = TutorialStage.None;
			_shopCloseButton.onClick.AddListener(ShopScreenCloseButtonOnClick);
			HighlightObject(_shopCloseButton.transform);
			GameAnalytics.NewDesignEvent("Shop_Tutorial_King_Reward_Close_Button_Clicked", "1");
		}

		/// <summary>
		/// Ends the shop flow and relaunches so the next flow can start at once.
		/// </summary>
		private void ShopScreenCloseButtonOnClick()
		{
			_shopCloseButton.onClick.RemoveListener(ShopScreenCloseButtonOnClick);
			RemoveObjectHighlight(_shopCloseButton.transform);
			HideBlocker();
			GameAnalytics.NewDesignEvent("Shop_Tutorial_Close_Button_Clicked", "1");
			LaunchTutorial();
		}

        /// <summary>
        /// Marks the portal tutorial complete on the first start click. After that, the None case
        /// no longer sets the AdventuresPortal stage.
        /// </summary>
        private void StartAdventureOnClick(ButtonComponent buttonComponent)
        {
            GameData.Tutorial.IsAdventuresPortalTutorialComplete = true;
            GameData.TutorialStage = TutorialStage.None;
            _startAdventure.Click -= StartAdventureOnClick;
            RemoveObjectHighlight(_startAdventure.transform);
            HideBlocker();
        }

        /// <summary>
        /// Places a clone in the original's parent at the same sibling index and position, so the
        /// layout keeps its slot while the original is lifted. Callers make the clone before
        /// HighlightObject reparents the original. Each original gets at most one clone, and
        /// LateUpdate is switched back on.
        /// </summary>
        private void FakeGameObjectPosition(GameObject originalGameObject)
		{
			if (!_phantomButtons.ContainsKey(originalGameObject))
			{
				var buttonClone = UnityEngine.Object.Instantiate(originalGameObject);
				buttonClone.transform.SetParent(originalGameObject.transform.parent, false);
				buttonClone.transform.SetSiblingIndex(originalGameObject.transform.GetSiblingIndex());
				buttonClone.transform.position = originalGameObject.transform.position;
				_phantomButtons.Add(originalGameObject, buttonClone);
				enabled = true;
			}
		}

		/// <summary>
		/// Before the clone is destroyed, its rect size, anchors, offsets and anchored position are
		/// copied back to the original, so the original keeps the placement of its layout slot.
		/// Nothing happens for an object that has no clone.
		/// </summary>
		private void StopFakingPosition(GameObject originalGameObject)
		{
			if (_phantomButtons.ContainsKey(originalGameObject))
			{
				var originalRectTransform = originalGameObject.GetComponent<RectTransform>();
				var cloneRectTransform = _phantomButtons[originalGameObject].GetComponent<RectTransform>();
				if (originalRectTransform != null && cloneRectTransform != null)
				{
					originalRectTransform.sizeDelta = new Vector2(cloneRectTransform.rect.width, cloneRectTransform.rect.height);
					originalRectTransform.anchorMin = cloneRectTransform.anchorMin;
					originalRectTransform.anchorMax = cloneRectTransform.anchorMax;
					originalRectTransform.offsetMax = cloneRectTransform.offsetMax;
					originalRectTransform.offsetMin = cloneRectTransform.offsetMin;
					originalRectTransform.anchoredPosition = cloneRectTransform.anchoredPosition;
				}

				UnityEngine.Object.Destroy(_phantomButtons[originalGameObject]);
				_phantomButtons.Remove(originalGameObject);
			}
		}

		/// <summary>
		/// The original parent is recorded only the first time. worldPositionStays true keeps the
		/// object at the same spot on screen while it moves under _content.
		/// </summary>
		private void HighlightObject(Transform obj)
		{
			if (!_previousParentInfos.ContainsKey(obj))
			{
				_previousParentInfos.Add(obj, new PreviousParentInfo { ParentTransform = obj.transform.parent, SiblingIndex = obj.transform.GetSiblingIndex() });
			}

			obj.transform.SetParent(_content, true);
		}

		/// <summary>
		/// Nothing happens for a transform that was never highlighted. The saved entry is kept, so
		/// highlighting the same transform again reuses it.
		/// </summary>
		private void RemoveObjectHighlight(Transform obj)
		{
			if (_previousParentInfos.ContainsKey(obj))
			{
				obj.transform.SetParent(_previousParentInfos[obj].ParentTransform, true);
				obj.transform.SetSiblingIndex(_previousParentInfos[obj].SiblingIndex);
			}
		}

		/// <summary>
		/// Both helpers keep IsBlockerShown in step with the main blocker.
		/// </summary>
		private void ShowBlocker()
		{
			_blocker.Show();
			IsBlockerShown = true;
		}

		private void HideBlocker()
		{
			_blocker.Hide();
			IsBlockerShown = false;
		}

		/// <summary>
		/// The place a highlighted transform is returned to: its parent and its index among that
		/// parent's children.
		/// </summary>
		private class PreviousParentInfo
		{
			public Transform ParentTransform { get; set; }
			public int SiblingIndex { get; set; }
		}
	}
}
