// The services, run as a person plays through the host, or called as their only caller would.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.Services.ProgressSavingSystem;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.LockedChests;
using Host;
using PartaGames.Android;
using ServerSharedCode.Highscores;
using ServerSharedCode.ProgressSaving;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void AGoldAdAfterGameOverCountsRewardsAndRestartsItsCountdown()
        {
            FreshGame.Play(game =>
            {
                Veteran();
                game.Wait(1);
                RoundToDeath(game);
                // WaitToSee polls for up to fifteen seconds, so the button can show up late after
                // game over without the test failing there; the Contains check after it is what
                // fails if the button never appears.
                WaitToSee(game, "WatchAdButton");
                Assert.Contains("Interstitial_show|1", UnityHelper.Events);
                Assert.Contains("WatchAdButton", game.Screen());
                string tag = null;
                // The handler is attached just before the click, so tag holds the value AdFinished
                // reports for this ad, and the test expects that value to be "gold".
                AdManager.AdFinished += t => tag = t;
                game.Click("WatchAdButton");
                Assert.Equal("gold", tag);
                Assert.False(AudioListener.pause);
                Assert.Equal(1, GameSettings.AdsCompleted.Value);
                // The next interstitial is due 180 seconds after the ad. The one-second tolerance
                // covers the gap between the ad finishing and this read of UnbiasedTime.
                Assert.Equal(UnbiasedTime.Instance.Now().AddSeconds(180), GameData.NextInterstitialAdTime, TimeSpan.FromSeconds(1));
                Assert.Contains("AdRewardWindow", game.Screen());
                // The reward window pays out over the next three seconds of frames: 100 coins,
                // plus a coin event tagged with its ad source.
                game.Wait(3);
                Assert.Equal(100, (int)GameData.Resources.Coins);
                Assert.Subset(new HashSet<string>(UnityHelper.Events), new HashSet<string> { "Video_completed|1", "AdsCompleted_1|1", "Coins|100ADS_RewardCoins" });
                var button = Object.FindObjectOfType<WatchAdButton>(true);
                Assert.False(button.IsFull);
                // Clock moves the game clock forward by 600 seconds. IsFull is false right after
                // the ad and true once that time has passed, so watching the ad restarted the
                // button's countdown.
                game.Clock(600);
                Assert.True(button.IsFull);
            });
        }

        [Fact]
        public void NoInterstitialFollowsAGameOverOnceSomethingWasBought()
        {
            FreshGame.Play(game =>
            {
                Veteran();
                // The purchase flag is set after Veteran, so this run differs from the test above
                // in this one value only.
                GameData.HasSomethingPurchased = true;
                game.Wait(1);
                RoundToDeath(game);
                Assert.Contains("RestartButton", game.Screen());
                // The restart button shows that game over was reached, so the missing event means
                // no interstitial was shown, not that the round hadn't ended.
                Assert.DoesNotContain("Interstitial_show|1", UnityHelper.Events);
            });
        }

        [Fact]
        public void PremiumPacksAppearHandOverAreBoughtAndTheirIdsSurviveARestart()
        {
            // Both sessions get the same data folder, so the second Play starts from whatever the
            // first one saved.
            var folder = FreshGame.NewDataFolder();
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // Gathering one common and one rare locked chest is enough, in this run, for the
                // two packs below to become available after a tenth of a second.
                GameData.LockedChests.IncreaseGatheredLockedChestsCount(LockedChestRarity.Common);
                GameData.LockedChests.IncreaseGatheredLockedChestsCount(LockedChestRarity.Rare);
                game.Wait(0.1f);
                Assert.Equal(new[] { "summer_pack", "limited_time_offer" }, Packs());
                // The limited offer expires 48 hours after it appears, checked to within a second.
                Assert.Equal(UnbiasedTime.Instance.Now().AddHours(48), GameData.PremiumPacks.GetExpirationTime("limited_time_offer"), TimeSpan.FromSeconds(1));
                // One second past those 48 hours, the limited offer drops out of the list. Another
                // 24 hours then brings in starter_pack after summer_pack, and Packs keeps that
                // order.
                game.Clock(48 * 3600 + 1);
                game.Wait(0.1f);
                Assert.Equal(new[] { "summer_pack" }, Packs());
                game.Clock(24 * 3600);
                game.Wait(0.1f);
                Assert.Equal(new[] { "summer_pack", "starter_pack" }, Packs());

                // AnswersPaid makes the store report the purchase as paid. Without it the purchase
                // stays unpaid, as the store test below shows.
                UnityHelper.AnswersPaid = true;
                game.Find("PremiumPacksView").SetActive(true);
                game.Click("PremiumPacksView/OpenButton");
                game.Click("SummerPackWindow/BuyButton");
                game.Wait(3);
                // Paying for the summer pack gives the Viking character and 200 crowns, and
                // removes the pack from the available list.
                Assert.True(GameData.Characters.IsCollected("Viking"));
                Assert.Equal(200, (int)GameData.Resources.Crowns.Value);
                Assert.Equal(new[] { "starter_pack" }, Packs());
                // Another 48 hours and a second later, warrior_pack joins the list after
                // starter_pack.
                game.Clock(48 * 3600 + 1);
                game.Wait(0.1f);
                Assert.Equal(new[] { "starter_pack", "warrior_pack" }, Packs());
            }, folder);
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // The second session shows the same two ids without any extra clock time, so the
                // pack list was saved with the progress.
                Assert.Equal(new[] { "starter_pack", "warrior_pack" }, Packs());
            }, folder);
        }

        [Fact]
        public void APacksTryButtonLendsThatPacksCharacterAfterItsAdAndSetsThatPacksCooldownAlone()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                GameData.LockedChests.IncreaseGatheredLockedChestsCount(LockedChestRarity.Common);
                GameData.LockedChests.IncreaseGatheredLockedChestsCount(LockedChestRarity.Rare);
                game.Wait(0.1f);
                game.Find("PremiumPacksView").SetActive(true);
                game.Click("PremiumPacksView/OpenButton");
                // The screen dump nests TryButton under TestDrive, so this checks that the limited
                // offer's window has a try button.
                Assert.Contains("TestDrive\n      TryButton", game.Screen());
                game.Click("TempOfferWindow/CloseButton");

                // After the limited offer expires, the view is switched off and on and opened
                // again. This time it leads to the summer pack's window.
                game.Clock(48 * 3600 + 1);
                game.Wait(0.1f);
                game.Find("PremiumPacksView").SetActive(false);
                game.Find("PremiumPacksView").SetActive(true);
                game.Click("PremiumPacksView/OpenButton");
                game.Click("SummerPackWindow/TestDrive/TryButton");
                // Pressing Try with no purchase lends the pack's character, Viking, for a test
                // drive.
                Assert.Equal("Viking", GameData.Characters.TestDriveCharacterId);
                // Only summer_pack gets a next test-drive time in the future. The limited offer's
                // time stays in the past, so each pack keeps its own cooldown.
                Assert.True(GameData.PremiumPacks.GetNextTestDriveDateTime("summer_pack") > UnbiasedTime.Instance.Now());
                Assert.True(GameData.PremiumPacks.GetNextTestDriveDateTime("limited_time_offer") < UnbiasedTime.Instance.Now());
            });
        }

        [Fact]
        public void AStorePurchaseIsUnpaidUnlessTheStoreAnswersPaidAndThenCreditsOnce()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                game.Click("ShopButton");
                // The first attempt is made while the store answers unpaid: no crowns arrive and
                // the purchase flag stays false.
                ClickShopItem(game, "50");
                game.Wait(3);
                Assert.Equal(0, (int)GameData.Resources.Crowns.Value);
                Assert.False(GameData.HasSomethingPurchased);
                UnityHelper.AnswersPaid = true;
                ClickShopItem(game, "50");
                game.Wait(3);
                // Exactly 50 crowns arrive after the paid attempt, not 100, so the earlier unpaid
                // attempt was never credited later.
                Assert.Equal(50, (int)GameData.Resources.Crowns.Value);
                Assert.True(GameData.HasSomethingPurchased);
                // Calling BuyProductId directly, with the game_over source, adds the Ninja
                // character at once, with no frames in between.
                Purchaser.Instance.BuyProductId("Ninja", "game_over");
                Assert.True(GameData.Characters.IsCollected("Ninja"));
            });
        }

        [Fact]
        public void NotificationsReachThePluginAndReplaceTheEarlierOneOfTheirId()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // Scheduled is read by notification id. Id 1 fires one day ahead, within two
                // seconds.
                Assert.Equal(DateTime.Now.AddDays(1), LocalNotificationUnity.Scheduled[1].FireDateTime, TimeSpan.FromSeconds(2));
                // After a pause, 3601 seconds of game clock and a resume, id 1 again fires one day
                // after DateTime.Now. Its entry was replaced, not kept.
                game.Pause();
                game.Clock(3601);
                game.Resume();
                Assert.Equal(DateTime.Now.AddDays(1), LocalNotificationUnity.Scheduled[1].FireDateTime, TimeSpan.FromSeconds(2));
                game.Click("ShopButton");
                game.Click("ShopScreen/KingRewardButton");
                game.Wait(3);
                // After the first reward claim, 300 seconds pass before the button is pressed
                // again.
                game.Clock(300);
                game.Wait(0.1f);
                game.Click("ShopScreen/KingRewardButton");
                // After the second press, id 2 fires 900 seconds ahead and id 3 fires 4500 seconds
                // ahead.
                Assert.Equal(DateTime.Now.AddSeconds(900), LocalNotificationUnity.Scheduled[2].FireDateTime, TimeSpan.FromSeconds(2));
                Assert.Equal(DateTime.Now.AddSeconds(4500), LocalNotificationUnity.Scheduled[3].FireDateTime, TimeSpan.FromSeconds(2));
            });
        }

        [Fact]
        public void RoundsTutorialRewardsAndPurchasesBecomeAnalyticsEvents()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                game.Click("ShopButton");
                UnityHelper.AnswersPaid = true;
                ClickShopItem(game, "50");
                game.Click("ShopScreen/KingRewardButton");
                game.Wait(3);
                game.Click("ShopCloseButton");
                // Play.ToFirstRound runs the tutorial up to the first round, which gives the
                // tutorial and game-number events.
                Play.ToFirstRound(game);
                RoundToDeath(game);
                // Subset ignores the order of events and any others recorded along the way. Each
                // string must match a recorded entry exactly.
                Assert.Subset(new HashSet<string>(UnityHelper.Events), new HashSet<string>
                {
                    "Tutorial_started|1", "Fifnish_Tutorial|1", "GameNum_1|1", "Camera_portrait|1", "USD|0Armorcrowns_pack_smallcart", "Coins|200GiftCoins"
                });
            });
        }

        [Fact]
        public void TheClientTalksToTheServerAndReportsNullWhenARequestFails()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                // Ninja is unlocked before saving, so the progress loaded later lists Knight and
                // Ninja.
                GameData.Characters.Unlock("Ninja");
                var client = Client.Instance;
                SetHighscoreResponseModel set = null;
                GetFacebookFriendsHighscoresResponseModel scores = null;
                SetGameProgressResponseModel saved = null;
                GetGameProgressResponseModel loaded = null;
                // Handlers are attached before the requests are sent. The waits let frames run so
                // each reply gets handled before the next request that relies on it.
                client.ReceivedSetHighscoreResponse += r => set = r;
                client.ReceivedHighscores += r => scores = r;
                client.SetHighscore("me", 42, WorldName.Tropics);
                game.Wait(0.1f);
                client.RequestHighscores("friend", 7, new List<string> { "me" }, WorldName.Tropics);
                client.SaveGameProgress("me", GameProgress.Local, r => saved = r);
                game.Wait(0.1f);
                client.LoadGameProgress("me", r => loaded = r);
                client.SetUsername("me", "Hero");
                game.Wait(0.1f);
                Assert.Equal(42, set.SetValue);
                // The highscore list includes the score of 42 that was just set, which shows the
                // set reached the server before the list was requested.
                Assert.Equal(42, scores.Highscores.Single(h => h.Id == "me").Highscore);
                Assert.True(saved.IsSaved);
                Assert.Equal(new[] { "Knight", "Ninja" }, GameProgress.FromByteArray(loaded.GameProgress).AvailableHelmetsIds);
                // No log entry may contain a WWW error, so every request in the first half must
                // have succeeded.
                Assert.DoesNotContain(Engine.LogEntries, e => e.Contains("WWW Error"));

                // Reflection points the private server address field at a local port where nothing
                // answers. The next request fails, and its callback receives null.
                typeof(Client).GetField("_serverAdress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(client, "http://127.0.0.1:1/");
                var answered = false;
                client.LoadGameProgress("me", r => answered = r == null);
                game.Wait(0.1f);
                Assert.True(answered);
            });
        }

        [Fact]
        public void EveryProgressRevisionFromOneToNineReadsItsLayout()
        {
            FreshGame.Play(game =>
            {
                game.Wait(1);
                GameData.Characters.Unlock("Ninja");
                GameData.SetWorldHighscore(WorldName.Summerland, 42);
                GameData.IsFollowersTutorialComplete = true;
                GameData.HasSomethingPurchased = true;
                GameData.Tower.TakeSpell(Assets.Scripts.Player.Spells.SpellType.Shield);
                // The progress is captured as bytes while all the flags are set.
                var now = GameProgress.Local.ToByteArray();
                // The two flags are cleared after the snapshot, so any true value asserted below
                // must come from the rewritten bytes, not from the live game state.
                GameData.IsFollowersTutorialComplete = false;
                GameData.HasSomethingPurchased = false;
                // Block rebuilds the snapshot in the layout of each revision from 1 to 9, and
                // FromByteArray reads it back.
                for (ushort revision = 1; revision <= 9; revision++)
                {
                    var read = GameProgress.FromByteArray(Block(now, revision));
                    Assert.Equal(revision, read.Revision);
                    Assert.Equal(42, read.SummerlandVolcanoHighscore);
                    Assert.Equal(new[] { "Knight", "Ninja" }, read.AvailableHelmetsIds);
                    // The followers tutorial flag reads true only from revision 5 on, and the
                    // purchase flag only from revision 7 on. The shorter headers of earlier
                    // revisions give false for both.
                    Assert.Equal(revision >= 5, read.IsFollowersTutorialComplete);
                    Assert.False(read.IsChestsTutorialComplete);
                    Assert.Equal(revision >= 7, read.HasSomethingPurchased);
                    Assert.Equal(new[] { Assets.Scripts.Player.Spells.SpellType.Shield }, read.AvailableSpells);
                }
            });
        }

        [Fact]
        public void PublisherSignInAndRedeemCodesReachTheSdkWhichRefusesThem()
        {
            FreshGame.Play(game =>
            {
                var refused = 0;
                // Each LoginFinished call that reports failure adds one to refused. Successful
                // calls add nothing.
                UnityHelper.LoginFinished += (channel, ok) => refused += ok ? 0 : 1;
                EventSystem.Click(game.Find("TencentQQ"));
                game.Click("TencentWeChat");
                // Both sign-in buttons reach the SDK in order, and both are refused.
                Assert.Equal(new[] { "QQ", "WX" }, UnityHelper.LoginAttempts);
                Assert.Equal(2, refused);
                game.Wait(1);
                game.Click("RedeemButton");
                game.Type("AlvaRaInputField", "GIFT2024");
                game.Click("AlvaRaConvertButton");
                Assert.Equal(new[] { "GIFT2024" }, UnityHelper.RedeemAttempts);
                game.Click("CloseConvertWindowButton");
                // Closing the convert window clears the typed code and hides the window.
                Assert.Equal("", game.Find("AlvaRaInputField").GetComponent<TMP_InputField>().text);
                Assert.False(game.Find("ConvertWindow").activeInHierarchy);
            });
        }

        [Fact]
        public void AVeryTallScreenInsetsBothUiRootsAndTheShopGridShrinksToFit()
        {
            FreshGame.Play(game =>
            {
                // The screen size is set before the first frame, so the layout is first built at
                // 1080x2400.
                game.SetScreen("1080x2400");
                game.Wait(1);
                Assert.Equal(new Vector2(1000, 2340), ((RectTransform)game.Find("Canvas").transform).rect.size);
                Assert.Equal(new Vector2(1000, 2340), ((RectTransform)game.Find("Windows").transform).rect.size);
                game.Click("ShopButton");
                // The 220-wide cell is scaled by 1000/1200, giving about 183.33. The screen dump
                // rounds this to 183.3.
                Assert.Equal(220f * 1000 / 1200, game.Find("Grid").GetComponent<GridLayoutGroup>().cellSize.x, 2);
                Assert.Contains("Windows [1000x2340]", game.Screen());
                Assert.Contains("Grid [cells 183.3x260]", game.Screen());
            });
        }

        [Fact]
        public void AnOrdinaryLandscapeScreenKeepsTheRootsAndTheGridsFullCells()
        {
            FreshGame.Play(game =>
            {
                // At 1920x1080 the canvas fills the whole screen with no inset, and the shop cells
                // keep their full 220 width.
                game.SetScreen("1920x1080");
                game.Wait(1);
                Assert.Equal(new Vector2(1920, 1080), ((RectTransform)game.Find("Canvas").transform).rect.size);
                game.Click("ShopButton");
                Assert.Equal(220f, game.Find("Grid").GetComponent<GridLayoutGroup>().cellSize.x, 2);
                Assert.Contains("Grid [cells 220x260]", game.Screen());
            });
        }

        /// <summary>A player past ten rounds with every tutorial done and a best score above the next round's.</summary>
        private static void Veteran()
        {
            // Ten sessions and the finished tutorials keep tutorial steps out of the round.
            // Setting the next daily crowns offer to DateTime.MaxValue means that offer never
            // comes due.
            GameSettings.GameSessionsAmount = 10;
            GameData.IsQuestsTutorialComplete = true;
            GameData.IsFollowersTutorialComplete = true;
            GameData.Tutorial.IsReviveUsed = true;
            GameData.Tutorial.IsAdventuresPortalTutorialComplete = true;
            GameData.Tower.CurrentLevel.Value = 1;
            GameData.SetWorldHighscore(WorldName.Summerland, 100);
            GameData.NextDailyCrownsOfferTime = DateTime.MaxValue;
        }

        /// <summary>A round: a tap starts it, the hero dashes and runs into the saw; the game-over screen follows.</summary>
        private static void RoundToDeath(GameSession game)
        {
            // The tap starts the round, and half a second later the hero dashes three times before
            // Die. The last 1.5 seconds let the game-over screen build.
            game.Tap();
            game.Wait(0.5f);
            Play.Dash(game, 3);
            Play.Die(game);
            game.Wait(1.5f);
        }

        /// <summary>An offer of the game-over screen may wait for the quests window to be shown first.</summary>
        private static void WaitToSee(GameSession game, string name)
        {
            // The loop stops as soon as the name appears, or after fifteen one-second waits. It
            // never fails by itself.
            for (var i = 0; i < 15 && !game.Screen().Contains(name); i++)
            {
                game.Wait(1);
            }
        }

        private static void ClickShopItem(GameSession game, string count)
        {
            // Single throws unless exactly one TitleResourceCount label shows this text, so count
            // must match one shop item only. One frame is then waited so the click is handled.
            var label = Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.name == "TitleResourceCount" && t.text == count);
            EventSystem.Click(label.gameObject);
            game.Wait(GameSession.FrameTime);
        }

        private static string[] Packs()
        {
            // The ids come back in the order of AvailablePackDescriptions, and the tests compare
            // that order.
            return PremiumPackManager.Instance.AvailablePackDescriptions.Select(d => d.ProductId).ToArray();
        }

        /// <summary>The current block rewritten in the layout of an earlier revision: the header that
        /// revision had, then its sections (followers, spells, helmets), as FromByteArray reads them.</summary>
        private static byte[] Block(byte[] now, ushort revision)
        {
            // Byte 70 holds the follower count f, followed by f bytes. Byte 71+f holds the spell
            // count s, followed by s bytes. Everything after those is helmets. For example, with f
            // = 0 and s = 1, followers is [0], spells is [1, now[72]], and helmets start at byte
            // 73.
            int f = now[70], s = now[71 + f];
            var followers = new[] { (byte)f }.Concat(now.Skip(71).Take(f));
            var spells = new[] { (byte)s }.Concat(now.Skip(72 + f).Take(s));
            var helmets = now.Skip(72 + f + s);
            // The header length comes from the table by revision - 1, so revision 1 keeps the
            // first 26 bytes of the current block, and revision 9 keeps 70.
            var header = new[] { 26, 27, 35, 39, 57, 57, 58, 66, 70 }[revision - 1];
            // Followers are included only from revision 7 and spells only from revision 6. Helmets
            // are always appended.
            var block = now.Take(header)
                .Concat(revision >= 7 ? followers : new byte[0])
                .Concat(revision >= 6 ? spells : new byte[0])
                .Concat(helmets).ToArray();
            // The revision's two bytes from BitConverter overwrite the start of the block, and
            // FromByteArray's Revision is read back from there.
            BitConverter.GetBytes(revision).CopyTo(block, 0);
            return block;
        }
    }
}
