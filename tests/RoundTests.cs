// The round, run as a person plays it through the host.
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Host;
using PartaGames.Android;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Round tests play the core run through a GameSession: launch, the tutorial round, dashes and
    /// points, deaths and revives, energy, timers, traps and notifications. Some helpers work on
    /// the live scene: MonsterAhead picks the nearest living monster to the hero's right, and Touch
    /// reports a contact with that exact object and waits one frame. StrikeCries joins the two to
    /// tell whether a struck monster shows its speech text. InSeconds checks stored times against
    /// UnbiasedTime's now, with 5 s of slack. Tests that give one folder to two Play calls check
    /// what a relaunch keeps or ends.
    /// </summary>
    public class RoundTests
    {
        [Fact]
        public void LauncherGivesWayToTheMainSceneWithTheStartMenu()
        {
            FreshGame.Play(game =>
            {
                // The launcher canvas shows at once; after 1 s the start menu replaces it.
                Assert.Contains("LauncherCanvas", game.Screen());
                game.Wait(1);
                var screen = game.Screen();
                Assert.DoesNotContain("LauncherCanvas", screen);
                Assert.Contains("TapToStart \"Tap to start\"", screen);
                Assert.Contains("Knight(Clone)", screen);
                Assert.Contains("GiftTowerChest(Clone)", screen);
                // Back on the start menu quits the app.
                game.Back();
                Assert.True(game.HasQuit);
            });
        }

        [Fact]
        public void FirstSessionTutorialEndsAtTheStartTriggerAndTheFirstRoundStartsAtZero()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.True(GameController.Instance.IsTutorial);
                game.Tap();
                game.Wait(1);
                game.Contact(Play.Hero, "StartTrigger");
                // Touching the start trigger does not start the round at once: the curtains show
                // first, and the round is started only after the 2 s wait.
                Assert.False(GameController.isGameStarted);
                Assert.Contains("Curtains", game.Screen());
                game.Wait(2);
                Assert.False(GameController.Instance.IsTutorial);
                Assert.True(GameController.isGameStarted);
                // The finished tutorial counts as session 1, and the round starts at 0 points.
                Assert.Equal(1, GameSettings.GameSessionsAmount);
                Assert.Equal(0, GameController.Points);
            });
        }

        [Fact]
        public void EachDashOfFourUnitsEarnsAPoint()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                var start = GameController.PlayerCharacter.CachedTransform.position.x;
                Play.Dash(game, 5);
                // 5 dashes of 4 units give 20; with precision 1, Assert.Equal rounds both values
                // to one decimal place.
                Assert.Equal(20f, GameController.PlayerCharacter.CachedTransform.position.x - start, 1);
                Assert.Equal(5, GameController.Points);
            });
        }

        [Fact]
        public void ASecondRunOnTheSameDataFolderContinuesTheStoredProgress()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Dash(game, 3);
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // The relaunch opens with the first launch's session count and its tutorial done.
                Assert.Equal(1, GameSettings.GameSessionsAmount);
                Assert.False(GameController.Instance.IsTutorial);
            }, folder);
        }

        [Fact]
        public void ARoundFillsItsBlocksMovesThePhaseOnAndAMonsterKillsTheHero()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Assert.DoesNotContain("TapToStart", game.Screen());
                Play.Dash(game, 16);
                var hero = GameController.PlayerCharacter;
                // 16 dashes give 16 points and move the run into phase 1.
                Assert.Equal(16, GameController.Points);
                Assert.Equal(1, GameController.Instance.Phase);
                // No monster lies more than 10 units behind the hero.
                Assert.All(SpawnController.AllMonsters, m => Assert.True(m.transform.position.x > hero.transform.position.x - 10));
                // The chest ahead stays in its block until the hero has reached it, and opens on contact.
                var chest = game.Find("Chest(Clone)");
                // Dash until the hero is within 2 units of the chest.
                while (hero.transform.position.x < chest.transform.position.x - 2)
                {
                    Play.Dash(game, 1);
                }
                // Asserting on a GameObject uses Unity's bool conversion, which is false once the
                // object is destroyed, so the chest is still there when reached.
                Assert.True(chest);
                Touch(game, chest);
                Assert.NotEqual(WeaponType.None, hero.Weapons.Active.Type);
                // The monster contact kills the hero even with the chest's weapon in hand.
                Touch(game, MonsterAhead());
                Assert.True(hero.IsDead);
            });
        }

        [Fact]
        public void DeathSavesTheCoinsWithThePiggyBankBonusAndRestartStartsAfresh()
        {
            FreshGame.Play(game =>
            {
                GameData.Characters.Unlock("PiggyBank");
                Play.ToFirstRound(game);
                for (var i = 0; i < 50 && GameController.Coins < 3; i++)
                {
                    Play.Dash(game, 1);
                    // Where is evaluated lazily, so its coin check is made again at each point as
                    // the foreach runs, and touching stops within a block once 3 coins are held.
                    foreach (var point in LevelController.Instance.CurrentBlock.GoldSpawnPointList.Where(p => p.FlGold && GameController.Coins < 3))
                    {
                        Touch(game, point.FlGold);
                    }
                }
                var gained = (int)GameController.Coins;
                Assert.Equal(3, gained);
                Play.Die(game);
                // The piggy bank adds half, rounded down by integer division: 3 + 3 / 2 = 3 + 1 =
                // 4 coins saved.
                Assert.Equal(gained + gained / 2, (int)GameData.Resources.Coins);
                Assert.Contains("RestartButton", game.Screen());
                game.Click("RestartButton");
                Assert.Equal(0, GameController.Points);
                // Restart puts the hero back at x = -2.55, compared to 2 decimals, with points at
                // 0.
                Assert.Equal(-2.55f, GameController.PlayerCharacter.transform.position.x, 2);
                Assert.Contains("TapToStart", game.Screen());
                game.Tap();
                Play.Dash(game, 1);
                Assert.Equal(1, GameController.Points);
            });
        }

        [Fact]
        public void FromTheReviveRoundAndPhaseTwoADeathOffersTheHeartWhichRevives()
        {
            FreshGame.Play(game =>
            {
                // Marking the quests tutorial done keeps its window out of the game-over screens.
                GameData.IsQuestsTutorialComplete = true;
                Play.ToFirstRound(game);
                Play.Die(game);
                // The first death offers no revive; the offer comes in a later round once phase 2
                // is reached.
                Assert.DoesNotContain("ReviveOffer", game.Screen());
                NextRound(game);
                Play.Die(game);
                NextRound(game);
                // 31 dashes bring phase 2, and the death then shows the revive offer in place of
                // the restart button.
                Play.Dash(game, 31);
                Assert.Equal(2, GameController.Instance.Phase);
                Play.Die(game);
                Assert.Contains("ReviveOffer", game.Screen());
                Assert.DoesNotContain("RestartButton", game.Screen());
                // The revive tutorial lifts the heart above its blocker, which fades out after the click.
                game.Wait(1.5f);
                game.Click("UseHeartButton");
                Assert.False(GameController.PlayerCharacter.IsDead);
                Assert.True(GameController.isGameStarted);
                Assert.True(GameData.Tutorial.IsReviveUsed);
                game.Wait(1.5f);
                Play.Dash(game, 1);
                // The revive keeps the round's 31 points, and one more dash makes 32.
                Assert.Equal(32, GameController.Points);
            });
        }

        [Fact]
        public void ANewRecordIsKeptPerWorldShownAfterTheFifthRoundAndTakenFromTheServer()
        {
            FreshGame.Play(game =>
            {
                GameData.IsQuestsTutorialComplete = true;
                Play.ToFirstRound(game);
                Play.Dash(game, 3);
                Play.Die(game);
                // The 3 points are stored for Summerland only; Volcano stays at 0.
                Assert.Equal(3, GameData.GetWorldHighscore(WorldName.Summerland));
                Assert.Equal(0, GameData.GetWorldHighscore(WorldName.Volcano));
                for (var i = 0; i < 5; i++)
                {
                    NextRound(game);
                    Play.Die(game);
                }
                // Removing \r makes the newline in the expected text match on any platform.
                Assert.Contains("BestScore\n    ScoreLabel \"3\"", game.Screen().Replace("\r", ""));
                Assets.Scripts.Services.ServerAPI.Client.Instance.SetHighscore("player", 7, WorldName.Summerland);
                // The server's score arrives asynchronously; each pass sleeps 10 ms and advances
                // the game 0.02 s, up to 500 passes.
                for (var i = 0; i < 500 && GameData.GetWorldHighscore(WorldName.Summerland) != 7; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    game.Wait(0.02f);
                }
                Assert.Equal(7, GameData.GetWorldHighscore(WorldName.Summerland));
                Assert.Contains("ScoreLabel \"7\"", game.Screen());
            });
        }

        [Fact]
        public void EnergySpentOnAnAdventureComesBackAfterAPeriodAwayWithTheFullNotificationAtThatMoment()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Die(game);
                game.Click("RestartButton");
                game.Click("AdventuresButton");
                // Before the adventures unlock round, the button opens nothing.
                Assert.False(game.Find("AdventuresWindow").activeSelf);
                GameSettings.GameSessionsAmount = GameSettingsData.Instance.AdventuresUnlockRound;
                game.Tap();
                for (var i = 0; i < 2; i++)
                {
                    Play.Die(game);
                    game.Click("RestartButton");
                    game.Click("AdventuresButton");
                    game.Click("AdventuresWindow/StartButton");
                    Assert.True(GameController.isGameStarted);
                }
                // Two adventures started leave 3 energy.
                Assert.Equal(3, (int)GameData.Resources.Energy);
                var next = GameData.Resources.NextEnergyRestoreTime.Value;
                // Going from 3 to 5 takes two restores: the first at next, the second 300 s later,
                // which is when the full notification is set to fire.
                InSeconds(300, next);
                Assert.Equal(next.AddSeconds(300), LocalNotificationUnity.Scheduled[(int)PushNotificationId.EnergyRestoredCompletely].FireDateTime);
                // 601 s covers both restores, so the next round end shows 5, no restore time and
                // no notification.
                game.Clock(601);
                Play.Die(game);
                Assert.Equal(5, (int)GameData.Resources.Energy);
                Assert.Null(GameData.Resources.NextEnergyRestoreTime);
                Assert.False(LocalNotificationUnity.Scheduled.ContainsKey((int)PushNotificationId.EnergyRestoredCompletely));
            });
        }

        [Fact]
        public void TheKingsGiftCountsTheChestSetsTheNextTimeAndRemindsFromTheSecondChest()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                game.Click("ShopButton");
                game.Click("KingRewardButton");
                Assert.Equal(1, GameSettings.KingChestsAmount.Value);
                // The first gift sets the next one 300 s ahead and schedules no reminder.
                InSeconds(300, GameData.NextGiftTime.Value);
                Assert.False(LocalNotificationUnity.Scheduled.ContainsKey((int)PushNotificationId.FirstKingsRewardNotification));
                game.Click("KingsChestWindow/CloseButton");
                game.Clock(301);
                game.Wait(0.1f);
                game.Click("KingRewardButton");
                Assert.Equal(2, GameSettings.KingChestsAmount.Value);
                // The second gift, after the clock has moved past 300, sets 900 s ahead and
                // schedules all three reminders.
                InSeconds(900, GameData.NextGiftTime.Value);
                Assert.True(new[] { PushNotificationId.FirstKingsRewardNotification, PushNotificationId.SecondKingsRewardNotification, PushNotificationId.ThirdKingsRewardNotification }
                    .All(id => LocalNotificationUnity.Scheduled.ContainsKey((int)id)));
            });
        }

        [Fact]
        public void ATestDriveAfterTheAdWearsTheCharacterForThreeCountedRounds()
        {
            FreshGame.Play(game =>
            {
                GameData.IsQuestsTutorialComplete = true;
                Play.ToFirstRound(game);
                Play.Die(game);
                // OfferTestDrive forces the Viking onto the game-over screen's first test-drive
                // button.
                OfferTestDrive(game, "Viking");
                game.Click("TestDriveButton0");
                Assert.Contains("Viking(Clone)", game.Screen());
                Assert.True(GameData.Characters.IsUnlocked("Viking"));
                for (var i = 0; i < 3; i++)
                {
                    game.Tap();
                    Play.Die(game);
                    // The drive stays active through each of its three rounds.
                    Assert.True(GameData.Characters.IsTestDriveActive);
                    game.Click("RestartButton");
                }
                Assert.Contains("Knight(Clone)", game.Screen());
                Assert.False(GameData.Characters.IsUnlocked("Viking"));
                // Knight's count is 1, the round before the drive, so the drive's rounds are not
                // counted for it.
                Assert.Equal(1, GameData.Characters.GetPlayedRoundCount("Knight"));
            });
        }

        [Fact]
        public void ATestDriveLeftOverAtStartUpIsEnded()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Die(game);
                OfferTestDrive(game, "Viking");
                game.Click("TestDriveButton0");
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.Contains("Knight(Clone)", game.Screen());
                Assert.False(GameData.Characters.IsUnlocked("Viking"));
                // The relaunch finds the drive left over from the first launch and ends it.
                Assert.False(GameData.Characters.IsTestDriveActive);
            }, folder);
        }

        [Fact]
        public void ThePrincessSavedFirstResetsTheRoundAndAfterAnHourAwayIsKeptOrTaken()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Dash(game, 100);
                // After 100 dashes, the 11 s wait comes before the saved screen is checked, and
                // points are back at 0.
                game.Wait(11);
                Assert.Contains("Princess saved!", game.Screen());
                Assert.Contains("Girl [sprite Princess]", game.Screen());
                Assert.Equal(0, GameController.Points);
                game.Pause();
                game.Clock(3601);
                game.Resume();
                // An hour away sets the steal time a day ahead and schedules the stolen
                // notification.
                InSeconds(86400, GameData.Followers.PrincessNextStealTime);
                Assert.True(LocalNotificationUnity.Scheduled.ContainsKey((int)PushNotificationId.PrincessStolenNotification));
                game.Pause();
                game.Clock(86401);
                game.Resume();
                // Past that day, the steal time is cleared, the princess is gone, and the intro is
                // no longer marked played.
                Assert.False(GameData.Followers.IsPrincessStealTimeSet);
                Assert.False(GameController.Instance.IsIntroPlayed);
                Assert.DoesNotContain("Girl [sprite Princess]", game.Screen());
            });
        }

        [Fact]
        public void TheSkyCyclesToNightThePoolsBleedAndTheCrownGoesWithTheHero()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                var balloon = game.Find("NightBalloon").GetComponent<SpriteRenderer>();
                var hills = game.Find("Hills").GetComponent<SpriteRenderer>();
                var dayColor = hills.color;
                // The night balloon starts transparent, alpha 0.
                Assert.Equal(0f, balloon.color.a);
                game.Wait(40);
                Assert.True(balloon.color.a > 0);
                Assert.NotEqual(dayColor, hills.color);
                var crown = game.Find("Knight(Clone)/Crown");
                // The crown sits 0.5 to the right of the hero, compared to 1 decimal.
                Assert.Equal(GameController.PlayerCharacter.transform.position.x + 0.5f, crown.transform.position.x, 1);
                game.Contact(Play.Hero, "Saw");
                Assert.Contains("BloodCube(Clone)", game.Screen());
                game.Wait(1.5f);
                game.Click("RestartButton");
                game.Wait(0.1f);
                // Unity's bool conversion is false after restart: the crown object is destroyed
                // along with the hero.
                Assert.False(crown);
            });
        }

        [Fact]
        public void TheTrapsCycleAndTheVisibleZoneWidensTheDistanceAhead()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                var saw = game.Find("Saw").GetComponent<Animator>().CurrentState;
                game.Wait(1.1f);
                // The saw's animator state changes within 1.1 s.
                Assert.NotEqual(saw, game.Find("Saw").GetComponent<Animator>().CurrentState);
                var press = game.Find("Press").GetComponent<Press>();
                Assert.True(press.IsFalling);
                // A Stay contact with the floor stops the falling press, and 2 s later it falls
                // again.
                game.Contact("Press", "Floor", ContactKind.Stay);
                game.Wait(0.1f);
                Assert.True(press.IsIdle);
                game.Wait(2);
                Assert.True(press.IsFalling);
                game.Contact(Play.Hero, "VisibleZone");
                Assert.Equal(30, LevelController.Instance.DistDelta);
                game.Contact(Play.Hero, "VisibleZone", ContactKind.Exit);
                // Entering the visible zone widens DistDelta from 20 to 30, and leaving narrows it
                // back.
                Assert.Equal(20, LevelController.Instance.DistDelta);
            });
        }

        [Fact]
        public void TheSelectedSpellShowsAtRoundStartFillsAndCastsAndAChestHandsOverAWeapon()
        {
            FreshGame.Play(game =>
            {
                // The spell is taken before the launcher, so the round starts with its scroll and
                // beacon shown.
                GameData.Tower.TakeSpell(SpellType.Fireball);
                Play.ToFirstRound(game);
                Assert.Contains("ScrollImage [image FireballIcon]", game.Screen());
                Assert.Contains("Beacon", game.Screen());
                Play.Dash(game, 4);
                var monsters = SpawnController.AllMonsters.Count;
                game.Click("ScrollButton");
                // monsters counts every monster, living or dead; after the cast, fewer are living.
                Assert.True(SpawnController.AllMonsters.Count(m => !m.IsDead) < monsters);
                Assert.DoesNotContain("Beacon", game.Screen());
                Play.Dash(game, 5);
                // After 5 more dashes, the energy slider has filled to 0.25.
                Assert.Contains("EnergySlider [0.25 of 1]", game.Screen());
                var hero = GameController.PlayerCharacter;
                Assert.Equal(WeaponType.None, hero.Weapons.Active.Type);
                // With no weapon, the active weapon's object sits at the hero's position.
                Assert.Equal(hero.transform.position, hero.Weapons.Active.transform.position);
                Play.Dash(game, 7);
                game.Contact(Play.Hero, "Chest(Clone)");
                Assert.NotEqual(WeaponType.None, hero.Weapons.Active.Type);
                // The label names the weapon the chest handed over.
                Assert.Contains("FindingLabel \"" + hero.Weapons.Active.Type + "\"", game.Screen());
            });
        }

        [Fact]
        public void AfterARoundTheProgressViewFillsTowardThePrincess()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                Play.Dash(game, 3);
                Play.Die(game);
                game.Wait(1.5f);
                var screen = game.Screen();
                Assert.Contains("ProgressHero [image KnightPreview]", screen);
                Assert.Contains("FinishTarget [image PrincessIconProgressView]", screen);
                // A 3-point round fills the slider to 3 of 100 toward the princess.
                Assert.Contains("Slider [3 of 100]", screen);
                Assert.Contains("PointsLabel \"3\"", screen);
            });
        }

        [Fact]
        public void TheRateButtonFlagSurvivesARelaunchOfTheSameVersion()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // The flag is set after the launcher finishes and is read again by the relaunch on
                // the same folder.
                GameSettings.IsRateButtonPressed = true;
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                Assert.True(GameSettings.IsRateButtonPressed);
            }, folder);
        }

        [Fact]
        public void EnergyCreditedAtStartUpMovesTheNextRestoreOn()
        {
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                // The first launch runs 650 s behind the relaunch's clock.
                game.Clock(-650);
                game.Wait(1);
                GameData.Resources.Energy.Value = 2;
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // Worked example: 650 s is two 300 s restores plus 50 s, so 2 energy becomes 4 and
                // the next restore is 250 s away.
                Assert.Equal(4, (int)GameData.Resources.Energy);
                InSeconds(250, GameData.Resources.NextEnergyRestoreTime.Value);
            }, folder);
        }

        [Fact]
        public void EnergyPaidForTimeAwayIsNotPaidAgainAtTheNextRoundEnd()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                GameData.Resources.Energy.Value = 2;
                game.Clock(650);
                Play.Die(game);
                // 650 s passed mid-round pays 2 restores, leaving 4 energy and 250 s to the next.
                Assert.Equal(4, (int)GameData.Resources.Energy);
                InSeconds(250, GameData.Resources.NextEnergyRestoreTime.Value);
                NextRound(game);
                Play.Die(game);
                // The next round end does not pay for the same time again.
                Assert.Equal(4, (int)GameData.Resources.Energy);
            });
        }

        [Fact]
        public void AMonsterCriesOutWhenKilledThenKeepsQuietForItsCooldown()
        {
            FreshGame.Play(game =>
            {
                Play.ToFirstRound(game);
                // Three entries are held when the round starts.
                Assert.Equal(3, SpeechControllerScript.OrkLastCriesStatic.Count);
                Play.Dash(game, 4);
                Assert.NotNull(SpawnController.AllMonsters.FirstOrDefault(m => m.GetComponentInChildren<TextMeshProUGUI>(true).gameObject.activeSelf));
                game.Wait(2);
                // The first strike after the wait cries out, the one right after it stays quiet,
                // and after 10 s a strike cries again.
                Assert.True(StrikeCries(game));
                Assert.False(StrikeCries(game));
                game.Wait(10);
                Assert.True(StrikeCries(game));
            });
        }

        /// <summary>The hero dashes into the nearest monster ahead; true when it cries out.</summary>
        private static bool StrikeCries(GameSession game)
        {
            // The target is chosen before the tap, because the dash moves the hero and could
            // change which monster is ahead.
            var monster = MonsterAhead();
            game.Tap();
            Touch(game, monster);
            game.Wait(0.3f);
            // Unity's bool conversion turns a destroyed monster into false, without calling into
            // it.
            return monster && monster.GetComponentInChildren<TextMeshProUGUI>(true).gameObject.activeSelf;
        }

        private static GameObject MonsterAhead()
        {
            var x = GameController.PlayerCharacter.transform.position.x;
            // First() throws if no living monster is ahead.
            return SpawnController.AllMonsters.Where(m => !m.IsDead && m.transform.position.x > x).OrderBy(m => m.transform.position.x).First().gameObject;
        }

        /// <summary>Physics reports the hero touching the object, as the host's contact does (spawned objects share
        /// names, so a person could not name this one).</summary>
        private static void Touch(GameSession game, GameObject other)
        {
            // The contact is reported on this exact object, and waiting one frame lets the game
            // handle it before the caller asserts.
            Engine.ReportContact(GameController.PlayerCharacter.gameObject, other, ContactKind.Enter);
            game.Wait(GameSession.FrameTime);
        }

        /// <summary>The moment is the given seconds ahead on the device clock (real time runs on meanwhile).</summary>
        private static void InSeconds(double seconds, System.DateTime moment)
        {
            // The moment was set earlier in the test and real time has run on since, so the
            // remaining time falls in [seconds − 5, seconds].
            Assert.InRange((moment - UnbiasedTime.Instance.Now()).TotalSeconds, seconds - 5, seconds);
        }

        private static void NextRound(GameSession game)
        {
            // Unlike MetaGameTests.Round, there is no wait between restart and tap, and no dashes.
            game.Click("RestartButton");
            game.Tap();
        }

        /// <summary>The game-over screen offers a test drive of the character on its first button.</summary>
        private static void OfferTestDrive(GameSession game, string characterId)
        {
            var button = game.Find("TestDriveButton0").GetComponent<TestDriveButton>();
            // The button's parent is activated first so the button shows, whatever the game-over
            // screen chose.
            button.transform.parent.gameObject.SetActive(true);
            button.SetData(characterId);
        }
    }
}
