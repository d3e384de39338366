// The "main_optim" scene, built as the engine's scene loader would build it: every object a script
// of the scene references through a serialized field, wired, with the scene's values; what the
// scene does not set explicitly gets an object of its own, named after the field (SceneKit.Wire).
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enviroment;
using Assets.Scripts.Game;
using Assets.Scripts.HeroTower;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Ads;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Components.StartScreen;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI.Tower;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the main scene's objects in code. Every object is created through SceneKit's Add,
    /// AddShared, Node and UiNode, and its serialized fields are filled through Set. Wire then
    /// gives an object to each field the code leaves empty. The object names also matter outside
    /// this class, because GameSession.Find and Tap look objects up by name or by hierarchy path.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// The order of steps matters. Fields that Wire is to skip are marked before it runs.
        /// Values that only Wire creates are read back with Get only after the first Wire pass. The
        /// objects added after that pass are covered by a second pass at the end.
        /// </summary>
        public static void Build()
        {
            // Shared and the unset-field list belong to the static SceneKit. Without these two
            // calls, entries from an earlier build of this scene would carry over into this one.
            Shared.Clear();
            ClearUnset();
            var systems = Node("Systems").transform;
            var level = Node("Level").transform;
            // The two UI roots are stretched over the screen by Fill. Almost all the UI below
            // hangs under either Canvas (the HUD and start menu) or Windows (the pop-up screens).
            var canvas = Fill(UiNode("Canvas")).transform;
            var windows = Fill(UiNode("Windows")).transform;

            // ------------------------------------------------------------ the scene's single objects
            var game = AddShared<GameController>("GameController");
            var ui = AddShared<UIController>("UIController", canvas);
            var tutorial = AddShared<TutorialController>("TutorialController");
            var levelController = AddShared<LevelController>("LevelController", level);
            var spawn = AddShared<SpawnController>("SpawnController", level);
            var clouds = AddShared<CloudController>("Clouds", level);
            var heroTower = AddShared<HeroTower>("HeroTower", level);
            var camera = AddShared<CameraScript>("MainCamera", level);
            AddShared<ItemsManager>("ItemsManager", systems);
            AddShared<NativeLeaderboards>("NativeLeaderboards", systems);
            var startMenu = AddShared<StartMenuScreen>("StartMenu", canvas);
            var score = AddShared<ScoreScript>("Score", canvas);
            AddShared<BestScoreView>("BestScore", canvas);
            // Passing false as the last argument here creates the object hidden. The scene's later
            // logic decides when it is shown.
            AddShared<PiggyBankBonusView>("PiggyBankBonus", canvas, false);
            var chestPanel = AddShared<ChestPanel>("ChestPanel", startMenu.transform);
            var gameOver = AddShared<GameOverScreen>("GameOverScreen", windows);
            var share = AddShared<ShareLastMomentsWindow>("ShareLastMomentsWindow", windows, false);
            var chestWindow = AddShared<ChestWindow>("ChestWindow", windows, false);
            AddShared<ParallelChestUnlockWindow>("ParallelChestUnlockWindow", windows, false);
            AddShared<NotificationRemindWindow>("NotificationRemindWindow", windows, false);
            var towerScreen = AddShared<TowerScreen>("TowerScreen", windows);
            var followersWindow = AddShared<FollowersWindow>("FollowersWindow", windows, false);
            AddShared<BuyFollowerConfirmationDialog>("BuyFollowerConfirmationDialog", windows, false);
            var questsWindow = AddShared<DailyQuestsWindow>("DailyQuestsWindow", windows, false);
            var questRewardWindow = AddShared<DailyQuestRewardWindow>("DailyQuestRewardWindow", windows, false);
            var adRewardWindow = AddShared<AdRewardWindow>("AdRewardWindow", windows, false);
            var kingsChestWindow = AddShared<KingsChestWindow>("KingsChestWindow", windows, false);
            var adventures = AddShared<AdventuresWindow>("AdventuresWindow", windows, false);
            AddShared<PermissionsExplanationWindow>("PermissionsExplanationWindow", windows, false);
            var revive = AddShared<ReviveOffer>("ReviveOffer", gameOver.transform, false);
            var notEnough = AddShared<NotEnoughCrownsScreen>("NotEnoughCrownsScreen", windows, false);
            // Makes one label per resource and stores it in the matching field. For example,
            // "Crowns" gives an object named NotEnoughCrowns, the text "Not enough crowns", and
            // the field "_crowns".
            foreach (var resource in new[] { "Coins", "Crowns", "Stars" })
            {
                var label = Add<TextMeshProUGUI>("NotEnough" + resource, notEnough.transform);
                label.text = "Not enough " + resource.ToLowerInvariant();
                Set(notEnough, "_" + resource.ToLowerInvariant(), label.gameObject);
            }
            var lastMoments = Add<LastMoments>("LastMoments", gameOver.transform);
            lastMoments.gameObject.AddComponent<Animator>();

            // ------------------------------------------------------------ services and effects
            Add<InputManager>("InputManager", systems);
            Add<AdManager>("AdManager", systems);
            Add<Purchaser>("Purchaser", systems);
            Add<SharingManager>("SharingManager", systems);
            Add<FollowersManager>("FollowersManager", systems);
            Add<LockedChestsSpawner>("LockedChestsSpawner", systems);
            Add<UiAudioManager>("UiAudioManager", systems);
            Add<ScreenController>("ScreenController", systems);
            // Set returns its target, so a call to Add can be wrapped directly. Calls to Set can
            // also be chained, as the pools and the screen controller do further down.
            Set(Add<FramesRecorder>("FramesRecorder", systems), "_frameTime", 0.1f);
            Set(Add<PushNotifications>("PushNotifications", systems), "_kingsChestSpawnIntervals", new object[] { 300, 900, 1800, 3600, 7200, 14400 });
            // Child finds the object PushNotifications, which was just added, and returns its
            // first MonoBehaviour. Here that is the PushNotifications script, so this sets a
            // second field on that same script.
            Set(Child(systems, "PushNotifications"), "_getBackToGameNotificationDelay", 86400);
            Set(Add<MusicScript>("Music", systems), "_roundMusic", new object[] { new AudioClip { name = "RoundMusic" } });
            Set(Add<ParticlesManager>("Particles", systems), "_roundParticles", new object[] { Add<ParticleSystem>("RoundParticles", systems) });
            var speech = Add<SpeechControllerScript>("Speech", systems);
            // Three cries each, named HeroCry0 to HeroCry2 and OrkCry0 to OrkCry2.
            speech.HeroLastCries = Clips("HeroCry", 3);
            speech.OrkLastCries = Clips("OrkCry", 3);
            var packs = Add<PremiumPackManager>("PremiumPacks", systems);
            // The four packs differ only in the arguments shown here. The test-drive offset and
            // the discount rate are the same for all of them, because Pack sets those itself.
            Set(packs, "_tempOffer", Pack("limited_time_offer", "Samurai", 48, 0, true, ResourceType.Crowns, 300));
            Set(packs, "_starterPack", Pack("starter_pack", "PiggyBank", 0, 24, false, ResourceType.Crowns, 100));
            Set(packs, "_warriorPack", Pack("warrior_pack", "Ninja", 0, 48, true, ResourceType.Crowns, 500));
            Set(packs, "_summerPack", Pack("summer_pack", "Viking", 0, 0, true, ResourceType.Crowns, 200));
            Set(Add<AshesPull>("AshesPool", systems), "Object", Prefabs.Ash);
            Set(Child(systems, "AshesPool"), "_pullSize", 40);
            Set(Add<BloodBlockPull>("BloodPool", systems), "BloodCube", Prefabs.BloodCube);
            Set(Add<BoulderPartsPullScript>("BoulderPartsPool", systems), "BoulderPart", Prefabs.BoulderPart);
            Set(Set(Add<BubblesPull>("BubblesPool", systems), "Object", Prefabs.Bubble), "_pullSize", 40);
            // DayNight has to run before the clouds are wired. That wiring looks up
            // Level/Decorations/NightBalloon, which only DayNight creates.
            DayNight(level);

            // ------------------------------------------------------------ the level
            game.Version = 1.1f;
            // These borders are used as they stand. The spawn controller gets matching fields for
            // phases 2 to 10 further down.
            game.PhaseBorders = new[] { 15, 30, 50, 75, 100, 130, 160, 200, 250, 300 };
            game.PointsToChest = 10;
            game.PointsToScroll = 25;
            game.PointsToThirdPlanObj = 10;
            game.PointsToThirdPlanObjVolcano = 40;
            game.PrincessStealTimeout = 86400;
            game.Exclam = Prefabs.Exclam;
            game.TowerChestPref = Prefabs.TowerChest;
            game.GiftTowerChestPref = Prefabs.GiftTowerChest;
            game.LevelBlock_Tutorial_Pref = Prefabs.TutorialBlock;
            game.TowerChestSpawn = Place("TowerChestSpawn", level, -1f, -3f);
            game.TutorialSpawn = Place("TutorialSpawn", level, -12f, -3f);
            game.Princess = Add<GirlScript>("Princess", level);
            var girl = Add<SpriteRenderer>("Girl", game.Princess.transform);
            girl.sprite = new Sprite { name = "Princess" };
            Set(game.Princess, "_girl", girl.gameObject);
            Set(game, "_volcanoColor", new Color(1f, 0.6f, 0.5f, 1f));
            Set(game, "_defaultColor", Color.white);
            Set(game, "_piggyBankEarnedGoldMultiplier", 1.5f);
            Set(game, "_piggyBankId", "PiggyBank");
            Set(game, "_invulnerabilityEffect", Prefabs.InvulnerabilityEffect);
            Set(game, "_energyRestoredKey", "Energy restored");
            // These two game fields are excluded from Wire, so they stay empty instead of getting
            // placeholder objects.
            LeaveUnset(game, "TowerChest", "LevelBlock_Tutorial");
            // The quit dialog starts hidden under GameController. Its yes button goes into the
            // field named "_yesQuestButton".
            Set(game, "_yesQuestButton", Add<ButtonComponent>("QuitYesButton", Node("QuitDialog", game.transform, false).transform));

            levelController.DistDelta = 20;
            Set(levelController, "_blocks", Prefabs.Blocks.Cast<object>().ToArray());
            Set(levelController, "_bossBlock", Prefabs.BossBlock);
            Set(levelController, "_unlockableBlock", Prefabs.UnlockableBlock);
            Set(levelController, "_thirdPlanObjects", new object[] { Prefabs.Tree });
            // Four hidden intro blocks are created. Index 0 shows the art "PrincessIsland" and
            // indexes 1 to 3 show "TowerIsland1" to "TowerIsland3".
            Set(levelController, "_introBlocks", Enumerable.Range(0, 4).Select(i => (object)Sprite(Node("IntroBlock" + i, level, false), i == 0 ? "PrincessIsland" : "TowerIsland" + i)).ToArray());
            // The Camera component goes on the CameraScript object, which is then tagged
            // MainCamera. The level controller and any MainCamera lookup therefore reach the same
            // object.
            Set(levelController, "_camera", camera.gameObject.AddComponent<Camera>());
            camera.tag = "MainCamera";
            // Phase 1 spawns only the first two monster prefabs. Phases 2 to 10 each get the whole
            // list.
            spawn.Monsters = Prefabs.Monsters.Take(2).ToArray();
            foreach (var phase in new[] { "MonstersPhase2", "MonstersPhase3", "MonstersPhase4", "MonstersPhase5", "MonstersPhase6", "MonstersPhase7", "MonstersPhase8", "MonstersPhase9", "MonstersPhase10" })
            {
                Set(spawn, phase, Prefabs.Monsters.Cast<object>().ToArray());
            }
            spawn.Chest = Prefabs.Chest;
            spawn.Scroll = Prefabs.Scroll;
            Set(spawn, "_flGold", Prefabs.Gold);
            foreach (var field in new[] { "_piratesPrefsPhase1", "_piratesPrefsPhase2", "_piratesPrefsPhase3" })
            {
                Set(spawn, field, Prefabs.Pirates.Cast<object>().ToArray());
            }
            Set(spawn, "_pirateSmallChestPref", Prefabs.PirateSmallChest);
            Set(spawn, "_pirateSmallChestSpawnProbability", 15f);
            // Three clouds, Cloud0 to Cloud2, are created as children of the cloud controller.
            Set(clouds, "_clouds", Enumerable.Range(0, 3).Select(i => (object)Add<Cloud>("Cloud" + i, clouds.transform)).ToArray());
            Set(clouds, "_nightBaloons", new object[] { level.Find("Decorations").Find("NightBalloon").GetComponent<SpriteRenderer>() });
            heroTower.transform.position = new Vector3(-3, -3, 0);
            // Three tower levels are created as children, named TowerLevel1 to TowerLevel3.
            Set(heroTower, "_levels", Enumerable.Range(1, 3).Select(i => (object)Node("TowerLevel" + i, heroTower.transform)).ToArray());
            var peak = Add<TowerPeak>("TowerPeak", heroTower.transform);
            Set(peak, "_connection", Node("Connection", peak.transform).transform);
            Set(heroTower, "_towerPeak", peak);
            var startTrigger = Add<StartTrigger>("StartTrigger", level);
            // A trigger collider makes StartTrigger reachable by contacts, such as those
            // GameSession.Contact reports against it.
            startTrigger.gameObject.AddComponent<Collider2D>().isTrigger = true;
            startTrigger.transform.position = new Vector3(-4, -3, 0);
            Add<ForVisibleTrigger>("VisibleZone", level).gameObject.AddComponent<Collider2D>().isTrigger = true;
            // The traps stand on the level; touching one kills the hero, as a monster does.
            var press = Add<Press>("Press", level);
            press.transform.position = new Vector3(30, 0, 0);
            // The "Monster" tag is what gives the press, and the saw further down, the killing
            // touch of a monster. The Rigidbody2D lets the press take part in physics contacts.
            press.tag = "Monster";
            press.gameObject.AddComponent<Rigidbody2D>();
            press.IsIdle = true;
            press.IdleTimeout = 2;
            press.DownTimeout = 1;
            press.LiftSpeed = 2;
            // An empty object tagged "Floor" sits just below the spawn points, at a height of -4.
            Place("Floor", level, 0, -4).tag = "Floor";
            var saw = Set(Set(Add<SawController>("Saw", level), "_pauseTop", 1f), "_pauseBot", 1f);
            saw.gameObject.AddComponent<Animator>();
            saw.transform.position = new Vector3(40, -3, 0);
            saw.tag = "Monster";

            // ------------------------------------------------------------ the start menu and HUD
            canvas.gameObject.AddComponent<CanvasScaler>();
            windows.gameObject.AddComponent<CanvasScaler>();
            // The screen controller gets both UI roots and their CanvasScalers as its two screens.
            // The scalers must already be added to those roots, because GetComponent reads them
            // back here.
            var screens = Child(systems, "ScreenController");
            Set(screens, "_screen1", canvas);
            Set(screens, "_screen2", windows);
            Set(screens, "_canvasScaler1", canvas.GetComponent<CanvasScaler>());
            Set(screens, "_canvasScaler2", windows.GetComponent<CanvasScaler>());
            Set(Set(Set(screens, "_portraitSideOffsetS8", 40), "_portraitBotOffsetS8", 60), "_landscapeSideOffsetS8", 80);
            Set(Set(screens, "_portraitScalerMatchGalaxy", 0.2f), "_landscapeScalerMatchGalaxy", 0.8f);
            Label("TapToStart", startMenu.transform, "Tap to start");
            var shop = Add<ShopController>("ShopController", windows);
            // This is the start-menu shop button. The game-over screen's OpenShopButton calls
            // ShowShop with "over" instead.
            var shopButton = Btn("ShopButton", startMenu.transform, () => shop.ShowShop("in"));
            var questsButton = Add<DailyQuestsButton>("QuestsButton", startMenu.transform);
            questsButton.gameObject.AddComponent<Animator>();
            // This button gets no listener here. It is given to TowerScreen as _openButton and to
            // the tutorial, so what a click on it does comes from those scripts.
            var towerButton = Btn("TowerButton", startMenu.transform, null);
            var followerButton = Add<FollowerButton>("FollowerButton", startMenu.transform);
            Btn("AdventuresButton", startMenu.transform, adventures.Show);
            var convert = Add<ConvertWindow>("ConvertWindow", windows, false);
            Btn("RedeemButton", startMenu.transform, () => convert.gameObject.SetActive(true));
            // Two listeners are added to this button. CloseWindow is added first and the hide
            // second, so a click calls them in that order.
            Btn("CloseConvertWindowButton", convert.transform, convert.CloseWindow).onClick.AddListener(() => convert.gameObject.SetActive(false));
            Set(Set(chestPanel, "_slotPrefab", Prefabs.ChestSlot), "_slotsCount", 3);
            Set(chestWindow, "_unlockButton", Btn("UnlockButton", chestWindow.transform, null));
            // The label is made a child of the unlock button that was set just above, which is
            // read back through Field. Swapping these two lines would fail.
            Set(chestWindow, "_unlockButtonLabel", Add<TextLocalizator>("UnlockButtonLabel", Field<Button>(chestWindow, "_unlockButton").transform));
            Set(chestPanel, "_slotsContainer", UiNode("Slots", chestPanel.transform).transform);
            Set(ui, "_botPanel", UiNode("BotPanel", canvas));
            Set(ui, "_dailyQuestsButton", questsButton);
            var currencies = Add<CurrenciesController>("Currencies", canvas);
            Set(currencies, "_crownsValueLabel", Add<TextMeshProUGUI>("CrownsValueLabel", currencies.transform));
            Set(currencies, "_starsValueLabel", Add<TextMeshProUGUI>("StarsValueLabel", currencies.transform));
            // The game-over screen and the currency panel share one crowns label object and one
            // stars label object. They are not given separate copies.
            Set(gameOver, "_crowns", Field<TextMeshProUGUI>(currencies, "_crownsValueLabel").gameObject);
            Set(gameOver, "_starsText", Get(currencies, "_starsValueLabel"));
            Set(ui, "_currencyPanel", currencies.gameObject);
            var coinImage = UiNode("CoinImage", canvas);
            Set(ui, "_coinImage", coinImage);
            var curtains = Add<Image>("Curtains", canvas, false);
            Set(ui, "_curtains", curtains.gameObject.AddComponent<Animator>());
            var finding = Add<DisplayableComponent>("Finding", canvas, false);
            Set(ui, "_finding", finding);
            Set(ui, "_findingLabel", Add<TextMeshProUGUI>("FindingLabel", finding.transform));
            // ArmorWindow builds the whole helmets screen and returns its scroll content, which
            // becomes _armorWindowContent.
            Set(ui, "_armorWindowContent", ArmorWindow(windows, tutorial, ui, levelController));
            Add<HeartsPanel>("Hearts", canvas, false);
            var scrollInterface = Add<ScrollInterface>("ScrollInterface", canvas);
            var flash = Add<Image>("FlashImage", scrollInterface.transform);
            flash.gameObject.AddComponent<Animator>();
            Set(scrollInterface, "_flashImage", flash);
            Set(scrollInterface, "_beacon", Add<Image>("Beacon", scrollInterface.transform).gameObject);
            Add<ScrollButton>("ScrollButton", canvas);
            var progress = Add<RoundProgressView>("RoundProgress", canvas);
            // The panel starts hidden. Everything from ProgressHero to FinishText is added under
            // it, so all of it is hidden along with it.
            var progressPanel = UiNode("RoundProgressPanel", progress.transform, false).transform;
            Set(progress, "_roundProgressView", progressPanel.gameObject);
            Set(progress, "_curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            Set(progress, "_updateTime", 1f);
            Set(progress, "_hero", Add<Image>("ProgressHero", progressPanel).gameObject);
            Field<GameObject>(progress, "_hero").AddComponent<Animator>();
            Set(progress, "_finishTarget", Add<Image>("FinishTarget", progressPanel));
            ((Image)Get(progress, "_finishTarget")).gameObject.AddComponent<Animator>();
            Set(progress, "_pointsLable", Add<TextMeshProUGUI>("PointsLabel", progressPanel, false));
            Set(progress, "_slider", Add<Slider>("Slider", progressPanel));
            Set(progress, "_finishText", Add<TextLocalizator>("FinishText", progressPanel));
            var spawner = Add<ResourcesSpawner>("ResourcesSpawner", canvas);
            // Resources fly to three targets: the HUD coin image, and the crown and star icons on
            // the currency panel.
            Set(spawner, "_goldIconRectTransform", coinImage.transform);
            Set(spawner, "_crownsIconRectTransform", UiNode("CrownIcon", currencies.transform).transform);
            Set(spawner, "_starsIconRectTransform", UiNode("StarIcon", currencies.transform).transform);
            Set(spawner, "_canvasTransform", canvas);
            Set(spawner, "_coinPrefab", Prefabs.Coin);
            Set(spawner, "_crownPrefab", Prefabs.Crown);
            Set(spawner, "_starPrefab", Prefabs.Star);
            Set(score, "_animator", score.gameObject.AddComponent<Animator>());

            // ------------------------------------------------------------ windows
            foreach (var window in windows.GetComponentsInChildren<Window>(true))
            {
                LeaveUnset(window, "_windowAnimator", "_takeButton");
            }
            // The shop screen starts hidden, is stretched over Windows, and is moved to sibling
            // index 1.
            var shopScreen = Fill(UiNode("ShopScreen", windows, false));
            shopScreen.transform.SetSiblingIndex(1);
            shopScreen.AddComponent<Animator>();
            var grid = UiNode("Grid", shopScreen.transform);
            ((RectTransform)grid.transform).sizeDelta = new Vector2(1200, 800);
            var cells = grid.AddComponent<GridLayoutGroup>();
            cells.cellSize = new Vector2(220, 260);
            cells.spacing = new Vector2(25, 20);
            // The GridScaler gets the grid layout, the grid's rect and the shop screen as its
            // parent rect.
            var scaler = Set(Set(grid.AddComponent<GridScaler>(), "_grid", cells), "_rectTransform", grid.transform);
            Set(scaler, "_parentRect", shopScreen.transform);
            Set(shop, "_startMenu", startMenu.gameObject);
            Set(shop, "_shopScreen", shopScreen);
            Set(shop, "_shopButton", shopButton);
            Set(shop, "_shopItemPrefab", Prefabs.ShopItem);
            Set(shop, "_grid", grid.transform);
            var shopKingButton = Add<KingRewardButton>("KingRewardButton", shopScreen.transform);
            Set(shop, "_kingRewardButton", shopKingButton);
            var dialog = Add<BuyItemConfirmationDialog>("BuyItemConfirmationDialog", shopScreen.transform, false);
            // The confirmation dialog's _animator is excluded from Wire.
            LeaveUnset(dialog, "_animator");
            Set(shop, "_confirmationDialog", dialog);
            Set(shop, "_botPanel", UiNode("ShopBotPanel", shopScreen.transform, false));
            // The tutorial's listeners on the close button run before the shop hides.
            var shopClose = Btn("ShopCloseButton", shopScreen.transform, null);
            // The shop hides through the ButtonComponent's Click event. The plain Button's onClick
            // is left for the tutorial's listeners.
            shopClose.gameObject.AddComponent<ButtonComponent>().Click += closeButton => shop.HideShop();
            Set(gameOver, "_centralButtonsContainer", UiNode("CentralButtons", gameOver.transform));
            // Field reads back the container that was just set, so the shop button and the share
            // button become its children.
            Btn("OpenShopButton", Field<GameObject>(gameOver, "_centralButtonsContainer").transform, () => shop.ShowShop("over"));
            Set(gameOver, "_openShareLastMomentsButton", Add<ButtonComponent>("ShareButton", Field<GameObject>(gameOver, "_centralButtonsContainer").transform));

            // Only these two windows get a close button from CloseButton. The other windows'
            // _closeButton comes from Wire.
            var kingsClose = CloseButton(kingsChestWindow);
            var questRewardClose = CloseButton(questRewardWindow);
            // The king's chest grants 200 coins and 5 crowns. The ad reward grants 100 coins.
            Set(kingsChestWindow, "_rewards", new object[] { Reward(ResourceType.Coins, 200), Reward(ResourceType.Crowns, 5) });
            Set(adRewardWindow, "_rewards", new object[] { Reward(ResourceType.Coins, 100) });
            Set(towerScreen, "_openButton", towerButton);
            Set(towerScreen, "_screen", UiNode("TowerPanel", towerScreen.transform, false));
            Set(towerScreen, "_closeButton", Btn("CloseTowerButton", Field<GameObject>(towerScreen, "_screen").transform, null));
            // The LevelBlocks container is placed inside the TowerPanel that was stored in _screen
            // just above. That panel starts hidden, so the level blocks are hidden until it is
            // shown.
            var levelBlocks = UiNode("LevelBlocks", (Transform)((GameObject)Get(towerScreen, "_screen")).transform);
            Set(towerScreen, "_content", levelBlocks.transform);
            // The loop count and the length of the spells array must match. Block i gets level i
            // and spells[i]; for example, TowerLevelBlock2 gets level 2 and Shield.
            var spells = new[] { SpellType.Fireball, SpellType.Lightning, SpellType.Shield, SpellType.Magnet };
            for (var i = 0; i < 4; i++)
            {
                Set(Set(Add<TowerLevelBlock>("TowerLevelBlock" + i, levelBlocks.transform), "_level", i), "_spellType", spells[i]);
            }
            Set(questsWindow, "_viewPrefab", Prefabs.DailyQuestView);
            Set(followersWindow, "_item", Prefabs.FollowersWindowItem);
            Set(followersWindow, "_content", UiNode("Content", followersWindow.transform).transform);
            Set(ui, "_tempOfferWindow", Add<PremiumPackWindow>("TempOfferWindow", windows, false));
            Set(ui, "_summerPackWindow", Add<PremiumPackWindow>("SummerPackWindow", windows, false));
            Set(gameOver, "_testDriveButtonsContainer", UiNode("TestDriveButtons", gameOver.transform));
            Set(gameOver, "_testDriveButtons", Enumerable.Range(0, 2)
                .Select(i => (object)Add<TestDriveButton>("TestDriveButton" + i, ((GameObject)Get(gameOver, "_testDriveButtonsContainer")).transform)).ToArray());
            Set(gameOver, "_dailyQuestUpdatedDisplayTime", 3f);
            Set(gameOver, "_lastMoments", lastMoments);
            Set(share, "_lkNewHighscore", "New highscore!");
            Set(share, "_lkPrincessSaved", "Princess saved!");
            // The object must keep the name "Blocker". GameSession.Tap lands a tap on an active
            // Blocker when no object name is given.
            var blocker = Add<DisplayableComponent>("Blocker", windows, false);
            blocker.gameObject.AddComponent<Animator>();
            Set(tutorial, "_blocker", blocker);
            var hint = UiNode("QuestsHint", windows, false);
            Set(tutorial, "_questsHintContainer", hint);
            Set(tutorial, "_questsHintAcceptButton", Btn("QuestsHintAcceptButton", hint.transform, null));

            // This is the first Wire pass over the two UI roots. Every Get below that reads a
            // field the code never set, such as _watchAdButton, _closeButton of the chest window,
            // _useHeartButton or _startButton, depends on it.
            Wire(windows.gameObject);
            Wire(canvas.gameObject);
            // The watch-ad button's format takes three two-digit values. For example, 1, 5 and 9
            // give "01:05:09". Set returns the button, so its wired _textLabel can be read from it
            // directly.
            var watchAd = Set(Get(gameOver, "_watchAdButton"), "_format", "{0:00}:{1:00}:{2:00}");
            ((TextMeshProUGUI)Get(watchAd, "_textLabel")).text = "Watch an ad";
            Set(Get(gameOver, "_noAdButton"), "_productId", "no_ads");

            // ------------------------------------------------------------ the tutorial's controls
            Set(tutorial, "_content", UiNode("TutorialContent", windows).transform);
            // The tutorial is handed the very objects the windows already hold, so both react to
            // the same clicks.
            Set(tutorial, "_unlockChestButton", Get(chestWindow, "_unlockButton"));
            Set(tutorial, "_closeChestWindowButton", Get(chestWindow, "_closeButton"));
            Set(tutorial, "_shopBlocker", Add<DisplayableComponent>("ShopBlocker", shopScreen.transform, false));
            ((Component)Get(tutorial, "_shopBlocker")).gameObject.AddComponent<Animator>();
            Set(tutorial, "_shopButton", shopButton);
            Set(tutorial, "_shopScrollRect", shopScreen.AddComponent<ScrollRect>());
            Set(tutorial, "_kingRewardButton", shopKingButton);
            // The king's chest close button has both a Button and an Animator, because CloseButton
            // adds both to the same object.
            Set(tutorial, "_rewardWindowCloseButton", kingsClose.GetComponent<Button>());
            Set(tutorial, "_rewardWindowCloseButtonAnimator", kingsClose.GetComponent<Animator>());
            Set(tutorial, "_shopCloseButton", shopClose);
            // A plain Button is added to the quests button's object. The tutorial then has a
            // Button to listen to there.
            Set(tutorial, "_openQuestsWindowButton", questsButton.gameObject.AddComponent<Button>());
            var takeQuestReward = Btn("TakeRewardButton", questRewardWindow.transform, null);
            // The tutorial's listeners on the take button run before the window grants its rewards.
            Set(questRewardWindow, "_takeButton", takeQuestReward.gameObject.AddComponent<ButtonComponent>());
            // One object holds both a Button, given to the tutorial, and a ButtonComponent, given
            // to the window.
            Set(tutorial, "_takeQuestRewardButton", takeQuestReward);
            Set(tutorial, "_closeQuestsRewardWindowButton", questRewardClose.GetComponent<Button>());
            Set(tutorial, "_closeQuestsRewardWindowButtonAnimator", questRewardClose.GetComponent<Animator>());
            Set(tutorial, "_openTowerScreenButton", towerButton);
            // This finds the label that Label created under StartMenu. Renaming "TapToStart" there
            // would break this lookup.
            Set(tutorial, "_tapToStart", startMenu.transform.Find("TapToStart").GetComponent<TextMeshProUGUI>());
            Set(tutorial, "_levelBlocksContainer", levelBlocks.transform);
            Set(tutorial, "_closeTowerScreenButton", Get(towerScreen, "_closeButton"));
            Set(tutorial, "_useHeartButton", Get(revive, "_useHeartButton"));
            Set(tutorial, "_openFollowersWindowButton", followerButton);
            Set(tutorial, "_closeFollowersWindowButton", Get(followersWindow, "_closeButton"));
            Set(tutorial, "_FollowersGameobjec", followerButton.gameObject);
            // The wired KingRewardButton of the game-over screen gets a Button that opens the
            // king's chest window.
            Field<KingRewardButton>(gameOver, "_kingRewardButton").gameObject.AddComponent<Button>().onClick.AddListener(kingsChestWindow.Show);
            Set(tutorial, "_startAdventure", Get(adventures, "_startButton"));

            // Wire now runs over the non-UI roots and the tutorial. Windows is wired again so that
            // what was added under it since the first pass gets its fields as well, such as the
            // shop blocker and the quest reward take button.
            foreach (var root in new[] { systems, level, game.transform, tutorial.transform })
            {
                Wire(root.gameObject);
            }
            Wire(windows.gameObject);

            // ------------------------------------------------------------ what the scene starts with hidden
            foreach (var piece in new[] { "_restartButton", "_openLeaderboardButton", "_kingRewardButton", "_buySkinButton",
                "_rateButton", "_followUsButton", "_buyPiggyBankButton", "_watchAdButton", "_dailyCrownsOffer", "_noAdButton", "_testDriveButtonsContainer",
                "_centralButtonsContainer", "_premiumPacksView", "_crown", "_star", "_currencyBack", "_lastMoments" })
            {
                // A piece may be a Component or a GameObject. The 'as' test gives null for a
                // GameObject, so it falls through to the cast and both kinds are hidden the same
                // way.
                var value = Get(gameOver, piece);
                ((value as Component)?.gameObject ?? (GameObject)value).SetActive(false);
            }
            // These two UIController fields hold GameObjects and are hidden directly.
            foreach (var piece in new[] { "_unlockLine", "_customShareButton" })
            {
                ((GameObject)Get(ui, piece)).SetActive(false);
            }
            ((Component)Get(ui, "_coinCounter")).gameObject.SetActive(false);
            // Only the children of ScrollInterface are hidden, such as FlashImage, Beacon and
            // anything Wire put there. ScrollInterface itself stays active.
            foreach (Transform scrollPart in canvas.Find("ScrollInterface"))
            {
                scrollPart.gameObject.SetActive(false);
            }
            coinImage.SetActive(false);
            ((Component)Get(ui, "_bestScore")).gameObject.SetActive(false);
            ((Component)Get(ui, "_piggyBankBonus")).gameObject.SetActive(false);
            ((GameObject)Get(tutorial, "_questsHintContainer")).SetActive(false);
            // NotEnoughCrownsScreen is moved to the end of Windows, and then the tutorial content
            // is moved after it. Because later siblings draw over earlier ones, the tutorial
            // content ends up on top of everything in Windows.
            notEnough.transform.SetAsLastSibling();
            ((Component)Get(tutorial, "_content")).transform.SetAsLastSibling();
        }

        /// <summary>
        /// This is Get with a cast to T. If the stored value has a different type, the cast throws
        /// InvalidCastException.
        /// </summary>
        private static T Field<T>(object target, string field)
        {
            return (T)Get(target, field);
        }

        /// <summary>A UI root or full-screen panel: stretched over its parent (the screen for a root).</summary>
        private static GameObject Fill(GameObject go)
        {
            // The transform must be a RectTransform, as it is for the UiNode objects given here. A
            // plain transform would make this cast throw.
            var rect = (RectTransform)go.transform;
            // With anchors at 0 and 1 and a zero sizeDelta, the rect covers its parent exactly.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return go;
        }

        private static Component Child(Transform parent, string name)
        {
            // Transform.Find returns null for a missing child, and then this line throws. The
            // result is the object's first MonoBehaviour, so a child with more than one script
            // would return the first one only.
            return parent.Find(name).GetComponents<MonoBehaviour>()[0];
        }

        private static GameObject Place(string name, Transform parent, float x, float y)
        {
            var go = Node(name, parent);
            // This sets the world position, at z = 0.
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        private static GameObject Sprite(GameObject go, string art)
        {
            // The Sprite gets only a name, which comes from the art argument.
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = art };
            return go;
        }

        private static Button Btn(string name, Transform parent, UnityAction onClick)
        {
            var button = Add<Button>(name, parent);
            // A null onClick leaves the button with no listener. Other code can add listeners to
            // it, or scripts can take it over through their fields.
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        private static void Label(string name, Transform parent, string text)
        {
            // The TextMeshProUGUI component is added and its text is set in one step.
            Add<TextMeshProUGUI>(name, parent).text = text;
        }

        /// <summary>A window's close button that is also a plain button with an animator (for the tutorial),
        /// whose listeners run before the window hides.</summary>
        private static GameObject CloseButton(Window window)
        {
            // Each window's button is named "CloseButton", so a bare name lookup in
            // GameSession.Find matches several objects. A path such as
            // "KingsChestWindow/CloseButton" picks one of them.
            var close = Add<Button>("CloseButton", window.transform).gameObject;
            close.AddComponent<Animator>();
            // The ButtonComponent is the window's _closeButton. The Button and Animator on the
            // same object are the parts CloseButton's caller hands to the tutorial.
            Set(window, "_closeButton", close.AddComponent<ButtonComponent>());
            return close;
        }

        private static RewardInformation Reward(ResourceType type, int amount)
        {
            // This builds one reward of the given resource type and amount.
            return new RewardInformation { ResourceType = type, ResourceAmount = amount };
        }

        private static System.Collections.Generic.List<AudioClip> Clips(string name, int count)
        {
            // Creates count clips named name0 up to name(count-1). For example, ("HeroCry", 3)
            // gives HeroCry0, HeroCry1 and HeroCry2.
            return Enumerable.Range(0, count).Select(i => new AudioClip { name = name + i }).ToList();
        }

        private static PremiumPackDescription Pack(string productId, string helmetId, float expiration, float offset, bool testDrive, ResourceType type, int amount)
        {
            // Every pack shares the test-drive offset, the discount rate and a single reward. The
            // last Set returns the pack itself.
            var pack = new PremiumPackDescription();
            Set(pack, "_productId", productId);
            Set(pack, "_helmetId", helmetId);
            Set(pack, "_expirationTime", expiration);
            Set(pack, "_offsetTime", offset);
            Set(pack, "_hasTestDrive", testDrive);
            Set(pack, "_testDriveTimeOffset", 7200f);
            Set(pack, "_discountRate", 0.5f);
            return Set(pack, "_rewardInformations", new object[] { Reward(type, amount) });
        }

        /// <summary>The helmets screen: its scroll list of helmets (one per character) and its buttons.</summary>
        private static RectTransform ArmorWindow(Transform windows, TutorialController tutorial, UIController ui, LevelController level)
        {
            // The window starts hidden. The HelmetsButton listener shows it, and the
            // CloseHelmetsButton listener hides it.
            var window = UiNode("ArmorWindow", windows, false);
            var animator = window.AddComponent<Animator>();
            var armorWindow = window.AddComponent<ArmorWindow>();
            var content = UiNode("Content", window.transform);
            // One helmet button is made per hero name, named after the hero and ending in
            // "Helmet". Each gets an Animator.
            Set(ui, "_armorWindowHelmets", Prefabs.HeroNames.Select(n =>
            {
                var helmet = Btn(n + "Helmet", content.transform, null);
                helmet.gameObject.AddComponent<Animator>();
                return (object)helmet;
            }).ToArray());
            // The armor window gets the same helmet buttons as UIController, read back through
            // ArmorWindowHelmets. For this to work, the UIController Set must happen first.
            Set(armorWindow, "_helmets", ui.ArmorWindowHelmets.Cast<object>().ToArray());
            // StartMenuScreen is fetched from SceneKit.Shared, so AddShared must have created
            // StartMenu before this is called.
            Set(tutorial, "_helmetsButton", Btn("HelmetsButton", ((Component)SceneKit.Shared[typeof(StartMenuScreen)]).transform, () =>
            {
                window.SetActive(true);
                // Layer -1 with a normalized time of 0 restarts the "Appearance" state from its
                // start on each open.
                animator.Play("Appearance", -1, 0);
                level.Zoom(true);
            }));
            Set(tutorial, "_helmetsScrollRect", window.AddComponent<ScrollRect>());
            Set(tutorial, "_helmetsScreenAnimator", animator);
            var buy = Btn("BuyHelmetButton", window.transform, null);
            var use = Btn("UseHelmetButton", window.transform, null);
            Set(tutorial, "_buyHelmetButton", buy);
            Set(tutorial, "_useHelmetButton", use);
            Set(armorWindow, "_buyButton", buy);
            Set(armorWindow, "_useButton", use);
            // Closing undoes the opening zoom and then calls LaunchTutorial.
            Set(tutorial, "_closeHelmetsScreenButton", Btn("CloseHelmetsButton", window.transform, () =>
            {
                window.SetActive(false);
                level.Zoom(false);
                tutorial.LaunchTutorial();
            }));
            // The content rect is returned to Build, which stores it as _armorWindowContent.
            return (RectTransform)content.transform;
        }

        /// <summary>The sky, the decorations that follow the day, and a day cycle per world.</summary>
        private static void DayNight(Transform level)
        {
            var dayNight = Add<DayNightController>("DayNight", level);
            var sky = Add<SpriteRenderer>("Sky", level);
            Set(dayNight, "_skyBackground", sky);
            Set(dayNight, "_starsColor", Color.white);
            // The appearance curves rise from 0 to 1, and the matching disappearance curves fall
            // from 1 to 0.
            foreach (var curve in new[] { "_starsAppearanceAlpha", "_cloudsAppearanceAlpha", "_nightBaloonsAppearanceAlpha" })
            {
                Set(dayNight, curve, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            }
            foreach (var curve in new[] { "_starsDisappearanceAlpha", "_cloudsDisappearanceAlpha", "_nightBaloonsDisappearanceAlpha" })
            {
                Set(dayNight, curve, new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
            }
            // There are four colors, so each world gets four day parts. Adding a color adds a part
            // to every world.
            var colors = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(1f, 0.7f, 0.5f), new Color(0.5f, 0.8f, 1f), new Color(0.8f, 0.4f, 0.3f) };
            // There is one DayData per name in WorldName, each named after its world with "Day"
            // added, such as a world name followed by "Day".
            Set(dayNight, "_daysData", Enum.GetNames(typeof(WorldName)).Select(world =>
            {
                var day = Add<DayData>(world + "Day", dayNight.transform);
                return (object)Set(day, "_dayPartDescriptions", colors.Select(color =>
                {
                    var part = new DayPartDescription();
                    foreach (var field in new[] { "_skyColor", "_skyBottomColor", "_spritesColor" })
                    {
                        Set(part, field, color);
                    }
                    foreach (var curve in new[] { "_trailEffectCurve", "_particlesEffectCurve", "_colorEffectCurve", "_gradientOffset" })
                    {
                        Set(part, curve, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
                    }
                    // Each part is given a length of 20. With four parts, one day cycle adds up to
                    // 80.
                    return (object)Set(part, "_length", 20f);
                }).ToArray());
            }).ToArray());
            // Decorations and its child NightBalloon must keep these names. Build looks up
            // Level/Decorations/NightBalloon when it wires the clouds' night balloons.
            var decorations = Add<DayNightSpritesController>("Decorations", level);
            Add<SpriteRenderer>("Hills", decorations.transform).sprite = new Sprite { name = "Hills" };
            Add<ParticleSystem>("Leaves", decorations.transform);
            var trail = Add<TrailRenderer>("Comet", decorations.transform);
            Add<SpriteRenderer>("NightBalloon", decorations.transform).sprite = new Sprite { name = "NightBalloon" };
        }
    }
}
