// The meta game (locked chests, quests, followers, shop, currencies, tutorial flows,
// game over, sharing), run as a person plays it through the host.
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.LockedChests;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Meta-game tests play the start menu's systems through a GameSession from FreshGame.Play:
    /// chest slots, quests, followers, shop, currencies, tutorial stages, game over and sharing. No
    /// lambda captures a local, because Play finds the method again by name in a new load context
    /// and invokes it on a new instance, where captured values would be missing. Many tests write
    /// GameData or GameSettings before the first wait, then click and tap named objects. They
    /// assert on stored values and on game.Screen() text, where a child is indented under its
    /// parent and a label's text follows in quotes. Tests that give one folder to two Play calls
    /// check what a relaunch keeps.
    /// </summary>
    public class MetaGameTests
    {
        /// <summary>A tap starts a round with a few dashes; the hero dies and the player restarts.</summary>
        private static void Round(GameSession game, int dashes = 3)
        {
            // Play.Dash taps too, so the round must already run before it; this first tap and
            // half-second wait start it, and the default 3 dashes then score 3 points.
            game.Tap();
            game.Wait(0.5f);
            Play.Dash(game, dashes);
            Play.Die(game);
            // Asserting Click's result makes a missing restart button fail here, not at a later
            // step; the 1 s wait leaves the start menu ready for the caller's next tap.
            Assert.True(game.Click("RestartButton"));
            game.Wait(1);
        }

        /// <summary>Dashes on until a locked chest lies ahead, runs into it, dies and restarts.</summary>
        private static void GatherChest(GameSession game)
        {
            // The search stops after 100 dashes; if no locked chest has appeared by then, the
            // lookup below yields null and the test fails there.
            for (var i = 0; i < 100 && Object.FindObjectOfType<LockedChestPickup>() == null; i++)
            {
                Play.Dash(game, 1);
            }
            // The hero's name is read from GameController rather than Play.Hero, because a helmet
            // change swaps the character, as the helmets test shows with Ninja(Clone).
            game.Contact(GameController.PlayerCharacter.name, Object.FindObjectOfType<LockedChestPickup>().name);
            // The chest gathered in this round shows in a chest slot once the round has ended and
            // the player has restarted, which is where callers click next.
            Play.Die(game);
            game.Click("RestartButton");
            game.Wait(1);
        }

        /// <summary>In the shop the player takes the king's gift (200 coins, 5 crowns) and goes back to the start menu.</summary>
        private static void TakeKingsGift(GameSession game)
        {
            // Each click needs the window that the click before it opened; closing the king's
            // chest window and then the shop returns to the start menu.
            game.Click("ShopButton");
            game.Click("KingRewardButton");
            game.Click("KingsChestWindow/CloseButton");
            game.Click("ShopCloseButton");
        }

        /// <summary>Each step of the tutorial flows was taken once: its design event was sent once.</summary>
        private static void AssertEachTutorialStepOnce()
        {
            // Tutorial design events are picked out by their "_Tutorial_" infix among all events
            // sent in this game.
            var steps = UnityHelper.Events.Where(e => e.Contains("_Tutorial_")).ToList();
            // Comparing the list with its Distinct() in order fails on any repeat: [A, B, A]
            // against [A, B] differ in length.
            Assert.Equal(steps.Distinct(), steps);
        }

        /// <summary>The first round, whose first block holds the tutorial chest.</summary>
        private static void ToStartMenuWithTutorialChest(GameSession game)
        {
            Play.ToFirstRound(game);
            GatherChest(game);
        }

        /// <summary>
        /// Two launches share one folder: the first uses the free tutorial unlock on slot 0, and
        /// the second gathers a second chest and tries to unlock it while slot 0's unlock has begun
        /// and no coins are held.
        /// </summary>
        [Fact]
        public void ChestsUnlockOneAtATimeForTheirPriceAndForceTouchStartsTheFreeTutorialUnlock()
        {
            // The folder is created here so that both Play calls receive it; the second launch
            // reads what the first one stored.
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                // The tutorial lifts the chest's slot above its blocker; a force touch there unlocks it free.
                ToStartMenuWithTutorialChest(game);
                game.Tap("ChestSlot0", force: true);
                game.Wait(0.5f);
                Assert.True(GameData.Tutorial.IsFreeLockedChestUsed);
                // The unlock-in-progress background shows that the free unlock has started, not
                // finished.
                Assert.Contains("UnlockInProgressBackground", game.Screen());
            }, folder);
            // That step's blocker stays up until the app is launched again.
            FreshGame.Play(game =>
            {
                // No ToFirstRound here: the first launch already played its first round, so after
                // the launcher's second a plain tap starts a round.
                game.Wait(1);
                game.Tap();
                game.Wait(0.5f);
                GatherChest(game);
                // ElementAt(1) is the second slot, where this new chest landed; the price is read
                // from its description so the check follows whichever chest was gathered.
                var price = ChestPanel.Instance.Slots.ElementAt(1).Description.UnlockPrice;
                Assert.Contains("UnlockPrice \"" + price + "\"", game.Screen());
                game.Click("ChestSlot1");
                game.Click("UnlockButton");
                // Slot 0's unlock began in the first launch, so asking to unlock slot 1 brings up
                // the parallel-unlock window, not the price check.
                Assert.Contains("ParallelChestUnlockWindow", game.Screen());

                game.Pause();
                // The device clock is moved 20 while the session is paused; the half-second wait
                // after Resume comes before the window is checked.
                game.Clock(20);
                game.Resume();
                game.Wait(0.5f);
                Assert.DoesNotContain("ParallelChestUnlockWindow", game.Screen());
                game.Click("ChestSlot1");
                game.Click("UnlockButton");
                // The retry now reaches the price check, and with 0 coins it shows the
                // not-enough-coins message.
                Assert.Contains("NotEnoughCoins \"Not enough coins\"", game.Screen());
                Assert.Equal(0, (int)GameData.Resources.Coins.Value);
            }, folder);
        }

        [Fact]
        public void AChestSlotsAdButtonShowsOneAdWhetherShownAtLaunchOrOnceCoinsArrive()
        {
            FreshGame.Play(game =>
            {
                // A rare chest (300 coins) and an epic one (600) wait in their slots; the player has no coins.
                GameSettings.GameSessionsAmount = 1;
                GameData.LockedChests.SetLockedChestRarityBySlotIndex(0, LockedChestRarity.Rare);
                GameData.LockedChests.GetChestSlotState(0).Value = ChestSlot.SlotState.Occupied;
                GameData.LockedChests.SetLockedChestRarityBySlotIndex(1, LockedChestRarity.Epic);
                GameData.LockedChests.GetChestSlotState(1).Value = ChestSlot.SlotState.Occupied;
                var ads = new System.Collections.Generic.List<string>();
                // AdManager.AdFinished adds each finished ad's name to the list, so the asserts
                // count ads exactly; the handler goes with this game's fresh static state.
                Assets.Scripts.Services.Ads.AdManager.AdFinished += ads.Add;
                game.Wait(1);
                game.Click("ChestSlot0/AdButton");
                // The ad name ends with the slot index, here 0; with no coins, the ad is how this
                // chest starts unlocking.
                Assert.Equal(new[] { "ChestUnlockingStartNow0" }, ads);
                Assert.Equal(ChestSlot.SlotState.UnlockInProgress, GameData.LockedChests.GetChestSlotState(0).Value);
                game.Pause();
                // The clock jumps 121 while paused before the coins arrive, so the second half
                // runs after time has passed.
                game.Clock(121);
                game.Resume();
                game.Wait(0.5f);

                // The king's gift brings 200 coins: the epic chest is 400 short, which an ad may cover.
                TakeKingsGift(game);
                // As elsewhere, a coin gain is only relied on after a wait.
                game.Wait(2);
                game.Click("ChestSlot1/AdButton");
                // An exact list fails on a repeated ad as well as on a missing one: an ad shown
                // twice for this click would leave three entries.
                Assert.Equal(new[] { "ChestUnlockingStartNow0", "ChestUnlockingStartNow1" }, ads);
                Assert.Equal(ChestSlot.SlotState.UnlockInProgress, GameData.LockedChests.GetChestSlotState(1).Value);
            });
        }

        [Fact]
        public void AHelmetsTutorialWithoutTheChestsCharacterLeavesTheHelmetsScreenUsable()
        {
            FreshGame.Play(game =>
            {
                // Two characters are collected, but not the tutorial chest's.
                GameSettings.GameSessionsAmount = 1;
                GameData.Characters.Unlock("Ninja");
                // The stage is forced to Helmets before the launcher finishes, so the start menu
                // opens inside that tutorial step.
                GameData.TutorialStage = TutorialStage.Helmets;
                game.Wait(1);
                // HelmetsButton indented under TutorialContent shows the button raised into the
                // tutorial layer, where it can still be clicked.
                Assert.Contains("TutorialContent\n    HelmetsButton", game.Screen());
                game.Click("HelmetsButton");
                game.Wait(2);
                Assert.Contains("ArmorWindow", game.Screen());
                game.Click("CloseHelmetsButton");
                Assert.DoesNotContain("ArmorWindow", game.Screen());
            });
        }

        [Fact]
        public void QuestsCountDashesUpToTheirTargetBlinkAndAFinishedQuestGivesItsReward()
        {
            FreshGame.Play(game =>
            {
                // Which quests are dealt is random: the player holds these three.
                foreach (var quest in new[] { 1, 2, 5 }.Select((id, slot) => new { id, slot }))
                {
                    GameData.DailyQuests.SetQuestId(quest.slot, quest.id);
                }
                Play.ToFirstRound(game);
                // The first round ends in a death and restart; Round then plays 52 dashes from the
                // start menu.
                Play.Die(game);
                game.Click("RestartButton");
                game.Wait(1);
                Round(game, 52);

                Assert.Contains("QuestsButton (Blinking)", game.Screen());
                game.Click("QuestsButton");
                var screen = game.Screen();
                // 52 dashes were made, but the label reads 50/50, so progress stops at the target.
                Assert.Contains("ProgressLabel \"50/50\"", screen);
                Assert.Contains("ProgressLabel \"0/3\"", screen);
                game.Click("AdditionalButton[2]");
                // No crowns are held at this point, so this quest's button is refused with the
                // crowns message.
                Assert.Contains("NotEnoughCrowns \"Not enough crowns\"", game.Screen());
                // Coins are read now so the reward is checked as a difference, whatever the
                // earlier rounds paid.
                var coins = (int)GameData.Resources.Coins.Value;
                game.Click("AdditionalButton[1]");
                game.Wait(2);
                Assert.Contains("DailyQuestRewardWindow", game.Screen());
                // Opening the reward window pays nothing; the coins rise by 100 only after Take
                // and a wait.
                Assert.Equal(coins, (int)GameData.Resources.Coins.Value);
                game.Click("TakeRewardButton");
                game.Wait(2);
                Assert.Equal(coins + 100, (int)GameData.Resources.Coins.Value);
                // Splitting on the view name gives one piece more than there are views: 3 pieces,
                // so 2 quest views remain.
                Assert.Equal(2, game.Screen().Split("DailyQuestView(Clone)").Length - 1);

                // Taken once; a reward window closed before Take still grants as it closes.
                game.Click("DailyQuestRewardWindow/CloseButton");
                GameData.Resources.Crowns.Value = 15;
                // With 15 crowns the first click buys this quest complete, and the second opens
                // its reward window, which is then closed without Take.
                game.Click("AdditionalButton[1]");
                game.Click("AdditionalButton[1]");
                game.Click("DailyQuestRewardWindow/CloseButton");
                game.Wait(2);
                // 250 is the earlier 100 plus 150 paid when this window closed.
                Assert.Equal(coins + 250, (int)GameData.Resources.Coins.Value);
            });
        }

        [Fact]
        public void FollowersAreBoughtForStarsAfterConfirmationAndTheToggleSelectsThem()
        {
            FreshGame.Play(game =>
            {
                // Stars come from rare chests and quests only: the player has saved up 60.
                GameData.Resources.Stars.Value = 60;
                game.Wait(1);
                game.Click("FollowerButton");
                var screen = game.Screen();
                Assert.Contains("PrincessItem", screen);
                Assert.Contains("BuyPriceLabel \"50\"", screen);
                // BuyButton only opens the confirmation, where a TestDriveButton shows; the stars
                // are checked when MainButton confirms, and Fay's price is above 60.
                game.Click("FayItem/BuyButton");
                Assert.Contains("TestDriveButton", game.Screen());
                game.Click("MainButton");
                Assert.Contains("NotEnoughStars \"Not enough stars\"", game.Screen());
                game.Click("NotEnoughCrownsScreen/CloseButton");

                game.Click("FalconItem/BuyButton");
                // Stars stay at 60 while the confirmation is open; confirming takes 50, leaving
                // 10.
                Assert.Equal(60, (int)GameData.Resources.Stars.Value);
                game.Click("MainButton");
                Assert.Equal(10, (int)GameData.Resources.Stars.Value);
                game.Click("FalconItem/AvailableBackground/SelectionToggle");
                Assert.Contains("Icon [image FalconIconButton]", game.Screen());
                // A second click on the same toggle clears the choice: the icon returns to none
                // and SelectedFollowerType is null.
                game.Click("FalconItem/AvailableBackground/SelectionToggle");
                Assert.Contains("NoFollowerIcon", game.Screen());
                Assert.Null(GameData.Followers.SelectedFollowerType.Value);
            });
        }

        [Fact]
        public void ShopSellsCoinsForCrownsAfterConfirmationAndSendsCrownPacksToTheStore()
        {
            FreshGame.Play(game =>
            {
                // Crowns come a few at a time from the king's chest: the player has saved up 30.
                GameData.Resources.Crowns.Value = 30;
                game.Wait(1);
                game.Click("ShopButton");
                // Splitting on the item name gives 6 pieces, so the shop lists 5 items.
                Assert.Equal(5, game.Screen().Split("ShopItem(Clone)").Length - 1);
                game.Click("ShopItem(Clone)[3]");
                game.Click("BuyItemConfirmationDialog/ShopItem");
                // Buying takes a click on the item and one on the dialog's copy; crowns drop from
                // 30 to 10 at once, while the 500 coins show only after the wait.
                Assert.Equal(10, (int)GameData.Resources.Crowns.Value);
                game.Wait(2);
                Assert.Equal(500, (int)GameData.Resources.Coins.Value);
                game.Click("ShopItem(Clone)[3]");
                game.Click("BuyItemConfirmationDialog/ShopItem");
                // With 10 crowns left, the same 20-crown item is refused.
                Assert.Contains("NotEnoughCrowns \"Not enough crowns\"", game.Screen());

                game.Click("ShopItem(Clone)[1]");
                // The crown pack goes to the store, whose purchase is logged as not paid, so
                // crowns stay at 10.
                Assert.Contains("Purchase of crowns_pack_small was not paid", Engine.LogEntries.Last());
                Assert.Equal(10, (int)GameData.Resources.Crowns.Value);
                game.Click("KingRewardButton");
                Assert.Contains("KingsChestWindow", game.Screen());
                game.Click("KingsChestWindow/CloseButton");
                game.Click("ShopCloseButton");
                // Closing the king's window and then the shop brings back the start menu's
                // TapToStart.
                Assert.Contains("TapToStart", game.Screen());
            });
        }

        [Fact]
        public void CrownLabelFollowsTheStoredCrownsWithASoundOnGains()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // The audio source's Played clips are read before the gift, and the currency sound
                // is then looked up among them by clip name.
                var sounds = game.Find("UiAudioManager/AudioSource").GetComponent<AudioSource>().Played;
                Assert.Contains("CrownsValueLabel \"0\"", game.Screen());
                game.Click("ShopButton");
                game.Click("KingRewardButton");
                game.Wait(2);
                // The label follows the stored crowns from 0 to 5, the king's gift.
                Assert.Contains("CrownsValueLabel \"5\"", game.Screen());
                Assert.Contains(sounds, clip => clip.name == "CollectCurrencySound");
            });
        }

        [Fact]
        public void TutorialLeadsThroughTheFreeChestItsTimerAndRewardOnToTheHelmetsAndTheKingsShop()
        {
            FreshGame.Play(game =>
            {
                ToStartMenuWithTutorialChest(game);
                // A tap on empty space lands on the blocker and starts no round.
                game.Tap();
                Assert.False(GameController.isGameStarted);
                Assert.Contains("TutorialContent\n    ChestSlot0", game.Screen());
                // The tutorial chest's unlock is labelled Free.
                Assert.Contains("FreeUnlockLabel \"Free\"", game.Screen());
                game.Click("ChestSlot0");
                game.Click("UnlockButton");
                Assert.Equal(TutorialStage.LockedChestInProgress, GameData.TutorialStage);
                // Unlocking moves the stage to LockedChestInProgress and shows the timer; the 10.5
                // s wait lets it run out, so the slot shows unlocked.
                Assert.Contains("RemainingTimeLabel \"0:00:09\"", game.Screen());
                game.Wait(10.5f);
                Assert.Contains("UnlockedBackground", game.Screen());

                // Coins are read before the chest is opened, so the 100 reward is checked as a
                // difference once the window closes and a wait passes.
                var coins = (int)GameData.Resources.Coins.Value;
                game.Click("ChestSlot0");
                Assert.Contains("RewardsLabel \"+100 Coins\"", game.Screen());
                game.Click("CloseButton");
                game.Wait(1);
                Assert.Equal(coins + 100, (int)GameData.Resources.Coins.Value);
                game.Click("HelmetsButton");
                game.Wait(2);
                game.Click("VikingHelmet");
                game.Click("UseHelmetButton");
                // Wearing the Viking helmet ends the helmets step, so the stage drops to None.
                Assert.Equal(TutorialStage.None, GameData.TutorialStage);
                game.Click("CloseHelmetsButton");

                // With another chest in a slot and no king's chest taken yet, the king's shop is next.
                game.Tap();
                game.Wait(0.5f);
                GatherChest(game);
                // After a round that gathers another chest, the stage is KingsShop.
                Assert.Equal(TutorialStage.KingsShop, GameData.TutorialStage);
                game.Click("ShopButton");
                game.Click("KingRewardButton");
                game.Click("KingsChestWindow/CloseButton");
                // Closing the king's chest window raises the shop's close button into the tutorial
                // layer.
                Assert.Contains("TutorialContent\n    ShopCloseButton", game.Screen());
                game.Click("ShopCloseButton");
                Assert.Equal(5, (int)GameData.Resources.Crowns.Value);
                // The gift's 5 crowns are stored, and the stage moves on to Quests.
                Assert.Equal(TutorialStage.Quests, GameData.TutorialStage);
                game.Click("QuestsButton");
                Assert.Contains("QuestsHint", game.Screen());
                game.Click("QuestsHintAcceptButton");
                Assert.Equal(TutorialStage.QuestsInProgress, GameData.TutorialStage);

                // A quest bought complete: back on the start menu the tutorial leads to its reward.
                GameData.Resources.Crowns.Value = 20;
                // 20 crowns let this button buy the quest complete.
                game.Click("AdditionalButton[1]");
                game.Click("DailyQuestsWindow/CloseButton");
                game.Click("QuestsButton");
                // The finished quest's button is clicked through its copy under TutorialContent.
                game.Click("TutorialContent/AdditionalButton");
                game.Click("TakeRewardButton");
                // Take highlights the reward window's close button, and that event is the last one
                // sent.
                Assert.Equal("Quests_Tutorial_Close_Button_Highlighted|1", UnityHelper.Events.Last());
                game.Click("DailyQuestRewardWindow/CloseButton");
                // Over the whole flow, no tutorial step event was sent twice.
                AssertEachTutorialStepOnce();
            });
        }

        [Fact]
        public void TheHelmetsScreenWearsAnUnlockedHelmetForGoodAndSendsALockedOneToTheStore()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                game.Wait(1);
                GameData.Characters.Unlock("Ninja");
                game.Click("HelmetsButton");
                game.Click("NinjaHelmet");
                game.Click("UseHelmetButton");
                Assert.Equal("Ninja(Clone)", GameController.PlayerCharacter.name);
                game.Click("SamuraiHelmet");
                game.Click("UseHelmetButton");
                Assert.Equal("Ninja(Clone)", GameController.PlayerCharacter.name);
                game.Click("BuyHelmetButton");
                Assert.Contains("Purchase of Samurai was not paid", Engine.LogEntries.Last());
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.Equal("Ninja(Clone)", GameController.PlayerCharacter.name);
            }, folder);
        }

        [Fact]
        public void FollowersTutorialHighlightsInsideTheFollowersWindowOnceThePrincessIsSaved()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                // 100 dashes reach the princess, whose progress slider runs to 100 after a round;
                // the 12 s wait comes before the saved window is checked.
                Play.Dash(game, 100);
                game.Wait(12);
                Assert.Contains("Text \"Princess saved!\"", game.Screen());
                game.Click("ShareLastMomentsWindow/CloseButton");
                game.Wait(1);
                // Closing the saved window starts the followers tutorial step.
                Assert.Equal(TutorialStage.Followers, GameData.TutorialStage);

                Assert.Contains("TutorialContent\n    FollowerButton", game.Screen());
                game.Click("FollowerButton");
                Assert.Contains("TutorialContent\n    SelectionToggle", game.Screen());
                // The toggle raised by the tutorial is clicked; the princess becomes the follower,
                // as the icon below shows.
                game.Click("SelectionToggle[1]");
                game.Click("TutorialContent/CloseButton");
                Assert.True(GameData.IsFollowersTutorialComplete);
                Assert.Contains("Icon [image PrincessIconButton]", game.Screen());
                AssertEachTutorialStepOnce();
            });
        }

        [Fact]
        public void GameOverAfterTheFifthSessionShowsBestScoreAndCurrenciesWithAtMostOneOfferAndRestartHidesThem()
        {
            FreshGame.Play(game =>
            {
                // Marking the quests tutorial done keeps its step out of the game-over screens.
                GameData.IsQuestsTutorialComplete = true;
                // One king's gift taken: the fifth session's game over still offers the restart.
                game.Wait(1);
                TakeKingsGift(game);
                Play.ToFirstRound(game);
                Play.Die(game);
                game.Click("RestartButton");
                game.Wait(1);
                // A first round, four Round calls, and then a last round played by hand, which
                // stays on its game-over screen because Round would restart.
                for (var i = 0; i < 4; i++)
                {
                    Round(game);
                }
                game.Tap();
                game.Wait(0.5f);
                Play.Dash(game, 3);
                Play.Die(game);

                // Offer windows that a game-over screen may show: at most one at a time, and none
                // after restart.
                var offers = new[] { "KingRewardButton", "TestDriveButtons", "BuySkinButton", "BuyPiggyBankButton", "NoAdButton", "PremiumPacksView",
                    "DailyCrownsOffer", "WatchAdButton", "LastMoments", "DailyQuestsWindow" };
                var screen = game.Screen();
                Assert.Contains("RestartButton", screen);
                Assert.Contains("BestScore\n    ScoreLabel", screen);
                Assert.True(game.Find("GameOverScreen/CurrencyBack").activeInHierarchy);
                // Count passes each name to screen.Contains, so two offers on screen would give 2
                // and fail.
                Assert.True(offers.Count(screen.Contains) <= 1);
                game.Click("RestartButton");
                game.Wait(1);
                screen = game.Screen();
                Assert.DoesNotContain("RestartButton", screen);
                // With a predicate, DoesNotContain fails if any offer name is still in the text.
                Assert.DoesNotContain(offers, screen.Contains);
                Assert.Contains("TapToStart", screen);
            });
        }

        [Fact]
        public void PastSessionTwentyAGameOverOffersNoAdsWhoseClickReachesTheStoreUnpaid()
        {
            FreshGame.Play(game =>
            {
                GameData.IsQuestsTutorialComplete = true;
                Play.ToFirstRound(game);
                Play.Die(game);
                // The session count is raised to 20 only after the first death, so the rounds
                // below run past session twenty.
                GameSettings.GameSessionsAmount = 20;
                // The no-ads offer does not come on every game over, so each pass restarts and
                // dies again until it shows, capped at 400 passes.
                for (var i = 0; i < 400 && !game.Find("NoAdButton").activeInHierarchy; i++)
                {
                    game.Click("RestartButton");
                    game.Wait(1);
                    game.Tap();
                    Play.Die(game);
                }
                Assert.Contains("PriceLabel \" - \"", game.Screen());
                var payments = new System.Collections.Generic.List<string>();
                // PaymentFinished reports a product id and whether it was paid; the single "no_ads
                // unpaid" entry shows that one click sent one store request, and that it came back
                // unpaid.
                UnityHelper.PaymentFinished += (productId, paid) => payments.Add(productId + (paid ? " paid" : " unpaid"));
                game.Click("NoAdButton");
                Assert.Equal(new[] { "no_ads unpaid" }, payments);
            });
        }

        [Fact]
        public void ShareButtonOfTheGameOverOpensTheLastMomentsAndHandsTheLastFrameToTheShareSheet()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Dash(game, 3);
                Play.Die(game);
                game.Click("ShareButton");
                // The last-moments window shows the round's points as its high score.
                Assert.Contains("HighscoreLabel \"" + GameController.Points + "\"", game.Screen());
                Assert.NotEmpty(FramesRecorder.Instance.Frames);
                game.Click("ShareLastMomentsWindow/ShareButton");
                Assert.NotNull(SharingManager.Instance.LastSharedImage);
                // Assert.Same requires the very frame object that the recorder holds last, not an
                // equal copy.
                Assert.Same(FramesRecorder.Instance.LastFrame, SharingManager.Instance.LastSharedImage);
                game.Click("ShareLastMomentsWindow/CloseButton");
                game.Wait(1);
                // Closing the window returns to the game-over screen's restart button.
                Assert.Contains("RestartButton", game.Screen());
            });
        }

        [Fact]
        public void TowerTutorialBuildsLevelZeroForStarsShowsItsIslandOnTheNextTapAndMovesToTheFreeSpell()
        {
            FreshGame.Play(game =>
            {
                GameData.IsQuestsTutorialComplete = true;
                // 10 stars are held for building; after the build, they are all spent.
                GameData.Resources.Stars.Value = 10;
                Play.ToFirstRound(game);
                Play.Die(game);
                game.Click("RestartButton");
                game.Wait(1);
                // After the first round, four more one-dash rounds bring the tower tutorial stage.
                for (var round = 0; round < 4; round++)
                {
                    Round(game, 1);
                }
                Assert.Equal(TutorialStage.Tower, GameData.TutorialStage);
                game.Click("TowerButton");
                game.Click("BuildButton");
                // Building spends the 10 stars and CurrentLevel reads 1.
                Assert.Equal(1, (int)GameData.Tower.CurrentLevel);
                Assert.Equal(0, (int)GameData.Resources.Stars.Value);
                game.Tap();
                // The stage moves on only with the next tap, which also shows the tower's island
                // in the intro block.
                Assert.Equal(TutorialStage.TowerGetFreeSpell, GameData.TutorialStage);
                Assert.Contains("IntroBlock1 [sprite TowerIsland1]", game.Screen());
            });
        }
    }
}
