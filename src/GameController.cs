using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Game;
using Assets.Scripts.HeroTower;
using Assets.Scripts.Localization;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using UnityEngine;
using Client = Assets.Scripts.Services.ServerAPI.Client;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

public class GameController : MonoSingleton<GameController>
{
    public float Version;
    public ItemsManager ItemsManager;
    public GirlScript Princess;
    public float PrincessStealTimeout;
    public static CharacterController PlayerCharacter;
    public static bool isGameStarted;
    public bool isGameOver;
    public static int Points;
    public ScoreScript ScoreScript;
    public int Phase;
    public int[] PhaseBorders;
    private int _curPointsToChest = 10;
    private int _curPointsToScroll = 100;
    public CameraScript CameraScript;
    public static SecureInt32 Coins;
    public int PointsToChest;
    public int PointsToScroll;
    public int PointsToThirdPlanObj;
    public int PointsToThirdPlanObjVolcano;
    private int _curPointsToThirdPlanObj;
    public UIController UIController;
    public bool IsTutorial;
    public bool IsCameraInertionOn;
    public HeroTower HeroTower;
    public bool TowerJump;
    [SerializeField]
    private NativeLeaderboards _nativeLeaderboards;
    public bool IsIntroPlayed;
    public bool IsIntroPlaying;
    public bool IsIntroPause;
    public int IntroBlock;
    public int TestDriveCounter;
    public int FollowersTestDriveCounter;
    public static event Action<CharacterController> PlayerDashed;
    public static event Action Reset;
    public static event Action TutorialFinished;
    public static bool IsGamePaused { get; set; }
    public static event Action RoundStarted;
    public static event Action RoundFinished;
    public static bool IsNoBlood;
    public ExclamScript Exclam;
    public GameObject BigEyes;
    public GameObject TowerChestSpawn;
    public ChestScript GiftTowerChestPref;
    public ChestScript TowerChestPref;
    public ChestScript TowerChest;
    public GameObject TutorialSpawn;
    public LevelBlock LevelBlock_Tutorial;
    public LevelBlock LevelBlock_Tutorial_Pref;

    [SerializeField]
    private ShareLastMomentsWindow _shareLastMomentsWindow;

    public GameObject InvulnerabilityEffect
    {
        get { return _invulnerabilityEffect; }
    }

    public TutorialController TutorialController
    {
        get { return _tutorialController; }
    }

    private DateTime? _pauseTimer;
    [SerializeField]
    private Color _volcanoColor;

    public static Color VolcanoColorStatic;

    [SerializeField]
    private Color _defaultColor;

    public static Color DefaultColorStatic;

    [SerializeField]
    private float _piggyBankEarnedGoldMultiplier;

    [SerializeField]
    private string _piggyBankId;

    [SerializeField]
    private TutorialController _tutorialController;

    [SerializeField]
    private int _nextBorder;

    [SerializeField]
    private GameObject _invulnerabilityEffect;

    [SerializeField]
    private string _energyRestoredKey;

    [SerializeField]
    private BackButtonHandler _backButtonHandler;

    [SerializeField]
    private ButtonComponent _yesQuestButton;

    protected override void Awake()
    {
        base.Awake();

        // The first character in the list is always kept unlocked, so SelectedCharacterId can fall
        // back to it.
        if (!GameData.Characters.IsUnlocked(GameSettings.CharactersList[0].Id))
        {
            GameData.Characters.Unlock(GameSettings.CharactersList[0].Id);
        }

        // A test drive left active from a previous session is ended at startup so the borrowed
        // character does not stay unlocked.
        for (int i = 0; i < GameSettings.CharactersList.Count; i++)
        {
            if (GameData.Characters.IsUnlocked(GameSettings.CharactersList[i].Id) 
                && GameData.Characters.IsInUse(GameSettings.CharactersList[i].Id) 
                && GameData.Characters.IsTestDriveActive)
            {
                StopTestDrive();
            }
        }

        // A follower test drive left over from a previous session is cleared along with the
        // follower selection.
        if (GameData.Followers.TestDriveFollowerType != null)
        {
            GameData.Followers.SelectedFollowerType.Value = null;

            GameData.Followers.TestDriveFollowerType = null;
        }

        Coins = GameData.Resources.Coins;

        Client.Instance.ReceivedSetHighscoreResponse += OnReceivedSetHighscoreResponse;

        InputManager.TouchStarted += InputManagerOnTouchStarted;

        _backButtonHandler.CloseMethod = () => ButtonOnClick(_yesQuestButton);

        // Energy is credited after every round and once at startup. Unsubscribing in OnDestroy
        // keeps the static event from calling a destroyed instance.
        RoundFinished += UpdateEnergy;
        GameData.Resources.Energy.Changed += EnergyOnChanged;
        UpdateEnergy();

        Assets.Scripts.StatisticsTracker.Initialize();
    }

    private void ButtonOnClick(ButtonComponent buttonComponent)
    {
        UnityHelper.Unity_ExitApp();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Client.Instance.ReceivedSetHighscoreResponse -= OnReceivedSetHighscoreResponse;

        InputManager.TouchStarted -= InputManagerOnTouchStarted;

        RoundFinished -= UpdateEnergy;

        GameData.Resources.Energy.Changed -= EnergyOnChanged;
    }

    void Start()
    {
        if (PlayerPrefs.GetFloat("Version", 0) < Version)
        {
            PlayerPrefs.SetFloat("Version", Version);
            GameSettings.IsRateButtonPressed = false;
        }

        LocalizationText.Initialize();

        // The tutorial runs only on a first session that has never scheduled an intro.
        // isGameStarted is set so scoring logic treats the tutorial as live.
        if (GameSettings.GameSessionsAmount == 0 && !PlayerPrefs.HasKey("NextIntroTime"))
        {
            IsTutorial = true;
            isGameStarted = true;
            GameAnalytics.NewDesignEvent("Tutorial_started", "1");
        }

        if (GameSettings.GameSessionsAmount > 4)
        {
            Phase = 1;
        }

        _nextBorder = PhaseBorders[Phase];
        Application.targetFrameRate = 60;

        UIController.BestScore.SetParams(GameData.GetWorldHighscore(LevelController.Instance.CurrentWorld));
        IsNoBlood = GameData.Settings.IsBloodTurnedOff;
        if (!FollowersManager.Instance.CheckFollowers())
        {
            IsIntroPlayed = true;
            UIController.ShowStartMenu();
        }

        VolcanoColorStatic = _volcanoColor;
        DefaultColorStatic = _defaultColor;

        SetHero();

        FollowersManager.Instance.ResetFollowers();
    }

    public static bool IsGoButtonActive { get; set; }

    private void InputManagerOnTouchStarted(GameObject[] touchedObjects)
    {
        if (IsGoButtonActive)
        {
            // A tap on empty space starts the game. The single exception is the tower-spell
            // tutorial stage, where one tap on the tutorial blocker also counts.
            if (touchedObjects.Length == 0 || GameData.TutorialStage == TutorialStage.TowerWatchNewSpell && touchedObjects.Length == 1 && _tutorialController.IsBlocker(touchedObjects[0]))
            {
                Go();
            }
        }
    }

    void Update()
    {
        // Each point needs the character's Dist to pass four times the current score, so one point
        // is awarded per 4 units of distance. For example, Points = 10 is followed by point 11
        // only once Dist exceeds 40. At most one point is added per frame, so a big jump in
        // distance is paid out over several frames.
        if (PlayerCharacter.Dist / 2 > Points * 2 && !IsTutorial)
        {
            PlayerCharacter.UpdateScrollCooldown();
            LevelController.Instance.BlockCheck();
            PlayerDashed.SafeInvoke(PlayerCharacter);
            Points++;
            MusicScript.Instance.DistUpdate(Points);
            ScoreScript.Score = Points;
            _curPointsToChest--;
            _curPointsToScroll--;
            if (_curPointsToChest == 0)
            {
                LevelController.Instance.SpawnController.IsChestTime = true;
                _curPointsToChest = PointsToChest;
            }
            if (_curPointsToScroll == 0)
            {
                if ((int)GameData.Tower.CurrentLevel > 0)
                {
                    if (GameData.Tower.GetRandomAvailableSpellData() != null)
                    {
                        LevelController.Instance.SpawnController.IsScrollTime = true;
                    }
                }
                _curPointsToScroll = PointsToScroll;
            }
            
            _curPointsToThirdPlanObj--;
            if (_curPointsToThirdPlanObj <= 0)
            {
                LevelController.Instance.ThirdPlanObjSet();
                _curPointsToThirdPlanObj = LevelController.Instance.CurrentWorld == WorldName.Volcano
                    ? UnityEngine.Random.Range(25, PointsToThirdPlanObjVolcano)
                    : PointsToThirdPlanObj;
            }
        }
        // Phase equals PhaseBorders.Length only if it was set there from outside. UpdatePhase
        // never raises Phase past Length - 1.
        if (Points > _nextBorder && Phase != PhaseBorders.Length)
        {
            // Odd phases from 1 to 5 flag an unlockable in Summerland and Tropics and move on at
            // once. Even phases and 7 to 9 in those two worlds only set IsBossTime, so the phase
            // does not advance here. Phase 0 and phases above 9 always advance.
            if (Phase == 1)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 2)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 3)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 4)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 5)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 6)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 7)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 8)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 9)
            {
                if (LevelController.Instance.CurrentWorld == WorldName.Summerland ||
                    LevelController.Instance.CurrentWorld == WorldName.Tropics)
                {
                    LevelController.Instance.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else
            {
                UpdatePhase();
            }
        }
    }

    private void EnergyOnChanged(SecureInt32 value)
    {
        // The restore timer runs only while energy is below the cap. At or above the cap it is
        // cleared and the full-energy notification is cancelled.
        if ((int)GameData.Resources.Energy < GameSettings.MaxEnergyCount)
        {
            float energyRestorePeriodLeft = GameSettings.EnergyRestorePeriod;

            if (GameData.Resources.NextEnergyRestoreTime != null)
            {
                // A positive secondsPassed means the stored restore moment is already behind us;
                // UpdateEnergy has paid a unit per whole period of it, so only the rest is taken
                // off the next period. A negative value means a restore is still pending, so the
                // schedule is kept and only the notification moves.
                double secondsPassed = (UnbiasedTime.Instance.Now() - GameData.Resources.NextEnergyRestoreTime.Value).TotalSeconds;

                energyRestorePeriodLeft = secondsPassed < 0
                    ? (float)-secondsPassed
                    : energyRestorePeriodLeft - (float)(secondsPassed % GameSettings.EnergyRestorePeriod);
            }

            GameData.Resources.NextEnergyRestoreTime = UnbiasedTime.Instance.Now().AddSeconds(energyRestorePeriodLeft);

            // The old notification is cancelled before the new one is registered, so only one
            // full-energy notification is ever queued.
            MonoSingleton<PushNotifications>.Instance.CancelNotification(PushNotificationId.EnergyRestoredCompletely);

            // Energy is full when the last missing unit arrives, Max - Energy - 1 periods after the
            // next one.
            MonoSingleton<PushNotifications>.Instance.RegisterNotification(PushNotificationId.EnergyRestoredCompletely, _energyRestoredKey,
                GameData.Resources.NextEnergyRestoreTime.Value.AddSeconds((GameSettings.MaxEnergyCount - GameData.Resources.Energy.Value - 1) * GameSettings.EnergyRestorePeriod), 0);
        }
        else
        {
            GameData.Resources.NextEnergyRestoreTime = null;

            MonoSingleton<PushNotifications>.Instance.CancelNotification(PushNotificationId.EnergyRestoredCompletely);
        }
    }

    /// <summary>
    /// This credits one unit once the stored restore moment has passed, plus one more for each full
    /// period elapsed after it. The result is capped at MaxEnergyCount. For example, with a 300 s
    /// period and 650 s elapsed, 1 + floor(650/300) = 3 units are added.
    /// </summary>
    public static void UpdateEnergy()
    {
        if (GameData.Resources.NextEnergyRestoreTime != null)
        {
            double secondsPassed = (UnbiasedTime.Instance.Now() - GameData.Resources.NextEnergyRestoreTime.Value).TotalSeconds;

            // Writing Energy.Value here fires Energy.Changed, and EnergyOnChanged then reschedules
            // NextEnergyRestoreTime from the remaining overrun.
            if (secondsPassed > 0)
            {
                GameData.Resources.Energy.Value = Mathf.Min(
                    GameData.Resources.Energy.Value + 1 + Mathf.FloorToInt((float)secondsPassed / GameSettings.EnergyRestorePeriod), GameSettings.MaxEnergyCount);
            }
        }
    }

    /// <summary>
    /// Past the last border, the phase stops growing and each further border comes 100 points after
    /// the previous one. For example, a last border of 500 is followed by 600, then 700.
    /// </summary>
    public void UpdatePhase()
    {
        // The guard keeps the PhaseBorders[Phase] index inside the array.
        if (Phase < PhaseBorders.Length - 1)
        {
            Phase++;
            _nextBorder = PhaseBorders[Phase];
        }
        else
        {
            _nextBorder += 100;
        }
    }

    private void OnReceivedSetHighscoreResponse(ServerSharedCode.Highscores.SetHighscoreResponseModel model)
    {
        if (model == null)
        {
            return;
        }

        try
        {
            // Enum.Parse throws on a world name it does not know. The catch logs the error and
            // leaves the stored highscore as it was.
            var worldName = (WorldName) Enum.Parse(typeof (WorldName), model.WorldName);

            GameData.SetWorldHighscore(worldName, model.SetValue);

            UIController.BestScore.SetParams(model.SetValue.ToString());
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    public void OnGameOver(bool withDelay)
    {
        RoundFinished.SafeInvoke();

        // In the tutorial a death only restarts the scene after a short pause. No coins are saved
        // and no game-over UI is shown.
        if (IsTutorial)
        {
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.7f, () => GameReset());
        }
        else
        {
            // Coins holds the running in-round total. Only the gain over the saved amount is
            // multiplied by the piggy bank. With a multiplier of 1.5 and a gain of 40, the bonus
            // is floor(40 * 0.5) = 20.
            if (Coins > GameData.Resources.Coins)
            {
                if (GameData.Characters.IsCollected(_piggyBankId))
                {
                    AddPiggyBankBonus(Mathf.FloorToInt((Coins - GameData.Resources.Coins.Value) * (_piggyBankEarnedGoldMultiplier - 1)));
                }

                // The saved total is written after the bonus is added, so the bonus is included.
                // GameReset repeats this check but finds no difference once the two match.
                GameData.Resources.Coins.Value = Coins;
            }
            isGameStarted = false;
            isGameOver = true;
            UIController.IsUiActive = true;
            if (withDelay)
            {
                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1f, UIController.GameOver);
            }
            else
            {
                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.1f, UIController.GameOver);
            }
            MusicScript.Instance.GameOver();
        }
    }

    public void OfferRevive()
    {
        if (IsTutorial)
        {
            OnGameOver(true);
        }
        else if (Phase < 2 && LevelController.Instance.CurrentWorld != WorldName.Tropics ||
            GameSettings.GameSessionsAmount < GameSettings.ReviveUnlockRound)
        {
            OnGameOver(true);
        }
        else
        {
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1f, UIController.OfferRevive);
            MusicScript.Instance.GameOver();
        }
    }

    public void OnRevive()
    {
        isGameStarted = true;
        isGameOver = false;
        UIController.IsUiActive = false;
        PlayerCharacter.Revive();
        MusicScript.Instance.GameStart();
    }

    public void ScoreApply()
    {
        if (Points > GameData.GetWorldHighscore(LevelController.Instance.CurrentWorld))
        {
            GameData.SetWorldHighscore(LevelController.Instance.CurrentWorld, Points);

            if (GameSettings.IsLocalSocialAutoAuthenticationRequired)
            {
                _nativeLeaderboards.ReportScore(Points, LevelController.Instance.CurrentWorld);
            }

            // Only the highest threshold passed is reported, and only when a new world record is
            // set.
            if (Points > 300)
            {
                GameAnalytics.NewDesignEvent("300_Score_Passed", "1");
            }
            else if (Points > 250)
            {
                GameAnalytics.NewDesignEvent("250_Score_Passed", "1");
            }
            else if (Points > 200)
            {
                GameAnalytics.NewDesignEvent("200_Score_Passed", "1");
            }
            else if (Points > 150)
            {
                GameAnalytics.NewDesignEvent("150_Score_Passed", "1");
            }
            else if (Points > 100)
            {
                GameAnalytics.NewDesignEvent("100_Score_Passed", "1");
            }
            else if (Points > 75)
            {
                GameAnalytics.NewDesignEvent("75_Score_Passed", "1");
            }
            else if (Points > 50)
            {
                GameAnalytics.NewDesignEvent("50_Score_Passed", "1");
            }
            else if (Points > 20)
            {
                GameAnalytics.NewDesignEvent("20_Score_Passed", "1");
            }
        }
    }

    public void GameReset()
    {
        GameController.Reset.SafeInvoke();

        MusicScript.Instance.GameReset();

        // A test-drive character is dropped only after all three counted rounds are used up, and
        // only when a reset happens.
        if (GameData.Characters.IsTestDriveActive && TestDriveCounter == 0)
        {
            StopTestDrive();
        }

        SetHero();

        FollowersManager.Instance.ResetFollowers();

        // Players with more than four sessions skip phase 0 and start each round at phase 1.
        if (GameSettings.GameSessionsAmount > 4)
        {
            Phase = 1;
            _nextBorder = PhaseBorders[Phase];
        }
        else
        {
            Phase = 0;
            _nextBorder = PhaseBorders[Phase];
        }

        isGameOver = false;
        Points = 0;
        ScoreScript.Score = Points;
        TowerJump = false;
        Resources.UnloadUnusedAssets();

        // This covers rounds that reach a reset without OnGameOver, such as the first princess
        // rescue. When OnGameOver already synced the coins, the condition is false.
        if (Coins > GameData.Resources.Coins)
        {
            SecureInt32 delta = Coins - GameData.Resources.Coins.Value;
            GameAnalytics.NewResourceEvent("Gameplay Coins ", delta + "Gameplay Coins");

            if (GameData.Characters.IsCollected(_piggyBankId))
            {
                // The multiplier minus one is the extra share. The base gain itself comes through
                // Coins.
                AddPiggyBankBonus(Mathf.FloorToInt((int)delta * (_piggyBankEarnedGoldMultiplier - 1)));
            }

            GameData.Resources.Coins.Value = Coins;
        }
    }

    public void SetHero()
    {
        CharacterController character = GameSettings.CharactersList.Find(c => c.Id == GameData.Characters.SelectedCharacterId);
        if (character == null)
        {
            Debug.LogError("Not found characterId: " + GameData.Characters.SelectedCharacterId);
            return;
        }
        if (IsTutorial == true)
        {
            if (LevelBlock_Tutorial == null)
            {
                LevelBlock_Tutorial =
                    Instantiate(LevelBlock_Tutorial_Pref, LevelBlock_Tutorial_Pref.transform.position, Quaternion.identity);
            }
            if (PlayerCharacter)
            {
                Destroy(PlayerCharacter.gameObject);
            }
            PlayerCharacter = Instantiate(character, TutorialSpawn.transform.position, Quaternion.identity);
        }
        else
        {
            if (LevelBlock_Tutorial)
            {
                Destroy(LevelBlock_Tutorial.gameObject);
            }
            if (PlayerCharacter)
            {
                Destroy(PlayerCharacter.gameObject);
            }
            PlayerCharacter = Instantiate(character, GetHeroStartPosition(), Quaternion.identity);
        }

        if (TowerChest != null)
        {
            Destroy(TowerChest.gameObject);
        }

        // The gift chest appears until it has been opened once, or until every character after the
        // first two is unlocked.
        if (GameData.IsTowerGiftChestOpened || GameSettings.CharactersList.Skip(2).All(c => GameData.Characters.IsUnlocked(c.Id)))
        {
            TowerChest = Instantiate(TowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
        }
        else
        {
            TowerChest = Instantiate(GiftTowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
            TowerChest.IsGiftTowerChest = true;
        }
        
        TowerChest.GameController = this;

        LevelController.Instance.SetRigidBody();
        CameraScript.PlayerCharacter = PlayerCharacter;

        // Before the intro has played, the hero shows an exclamation mark and any tap may start
        // the intro.
        if (IsIntroPlayed == false && !IsTutorial)
        {
            SetExclam();
            IsGoButtonActive = true;
        }
    }

    public Vector3 GetHeroStartPosition()
    {
        // On tower level 0 a fixed ground spot is used. On higher levels the hero is placed 0.7
        // left of the tower peak's connection point.
        if (GameData.Tower.CurrentLevel.Value == 0)
        {
            return new Vector3(-2.55f, -3, -0.1f);
        }

        Vector3 linkPrevLevelPosition = HeroTower.TowerPeak.Connection.transform.position;
        return new Vector3(linkPrevLevelPosition.x - 0.7f, linkPrevLevelPosition.y, -0.1f);
    }

    public void StopTutorial()
    {
        isGameStarted = false;
        SetExclam();
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1.5f, () => ShowTapText());
        LevelController.Instance.HeightCorrect();
        UIController.CoinCounter.gameObject.SetActive(false);
        UIController.CoinImage.gameObject.SetActive(false);
        UIController.ShowCurtains();
        TutorialFinished.SafeInvoke();
    }

    /// <summary>
    /// The distance origin is reset so the distance walked in the tutorial does not turn into score
    /// points in the first real round.
    /// </summary>
    void ShowTapText()
    {
        PlayerCharacter.StartX = PlayerCharacter.CachedTransform.position.x;
        PlayerCharacter.Dist = 0;
        IsTutorial = false;
        UIController.IsUiActive = true;
        Go();
        IsGoButtonActive = true;
        LevelController.Instance.StopVertCorrect();
        Points = 0;
    }

    /// <summary>
    /// The checks run in order: tutorial start, first intro start, intro-pause rewind, then a
    /// normal round start. The first one that matches returns or runs alone.
    /// </summary>
    public void Go()
    {
        if (PlayerCharacter)
        {
            // Taps are ignored while the camera is zooming in or out.
            if (LevelController.Instance._zooming || LevelController.Instance._zoomingOut)
            {
                return;
            }
            if (IsTutorial)
            {
                UIController.IsUiActive = false;
                UIController.GameStart();
                RoundStarted.SafeInvoke();
                return;
            }
            if (!IsIntroPlayed && !IsIntroPlaying && UIController.IsUiActive)
            {
                UIController.HideStartMenu();
                UIController.IsUiActive = false;
                LevelController.Instance.ShowIntroBlock(IntroBlock);
                IsIntroPlaying = true;
                IsGoButtonActive = true;
                MusicScript.Instance.GameStart();
                UIController.HideBotPanel();
                IntroBlock = 0;
                return;
            }

            if (!IsIntroPlayed && IsIntroPlaying && IsIntroPause && UIController.IsUiActive)
            {
                LevelController.Instance.ReturnToBegin();
                UIController.HideUnlockLine();
                UIController.CustomShareButton.gameObject.SetActive(false);
                UIController.IsUiActive = true;
                UIController.HideStartMenu();
                UIController.HideBotPanel();
                return;
            }

            // TowerJump blocks a second start in the same round until GameReset clears it.
            if (!isGameStarted && !isGameOver && !TowerJump && IsIntroPlayed && UIController.IsUiActive)
            {
                UIController.IsUiActive = false;
                UIController.GameStart();

                LevelController.Instance.GameStart();

                isGameStarted = true;
                TowerJump = true;

                GameSettings.GameSessionsAmount++;
                MusicScript.Instance.GameStart();

                RoundStarted.SafeInvoke();

                ParticlesManager.Instance.GameStart();

                // Rounds played on a test drive are not added to the character's played-round
                // count.
                if (TestDriveCounter > 0)
                {
                    TestDriveCounter--;
                }
                else
                {
                    GameData.Characters.SetPlayedRoundCount(PlayerCharacter.Id, GameData.Characters.GetPlayedRoundCount(PlayerCharacter.Id) + 1);
                }

                if (FollowersTestDriveCounter > 0)
                {
                    FollowersTestDriveCounter--;

                    // The follower test drive and the follower selection end together once the
                    // counter reaches zero.
                    if (FollowersTestDriveCounter == 0)
                    {
                        GameData.Followers.SelectedFollowerType.Value = null;

                        GameData.Followers.TestDriveFollowerType = null;
                    }
                }
            }
        }
    }

    public static void AddCoin(int coinsNum)
    {
        Coins += coinsNum;
    }

    /// <summary>
    /// This adds directly to the in-round total, so it is saved when the caller next writes Coins
    /// to GameData.
    /// </summary>
    public static void AddPiggyBankBonus(int count)
    {
        Coins += count;

        GameController.Instance.UIController.PiggyBankBonus.Bonus = count;
        GameController.Instance.UIController.PiggyBankBonus.Show();
    }

    public void ResetPrefs()
    {
        Coins = 0;
        UIController.BestScore.SetParams(0);
        // Collected is replaced before DeleteAll. Whether that list survives the wipe depends on
        // how GameData stores it.
        GameData.Characters.Collected = new List<string> { GameSettings.CharactersList[0].Id };

        PlayerPrefs.DeleteAll();
    }

    public void ScheduleGift()
    {
        GameSettings.KingChestsAmount.Value++;

        int interval = MonoSingleton<PushNotifications>.Instance.GetKingsChestSpawnInterval(GameSettings.KingChestsAmount);

        GameData.NextGiftTime.Value = UnbiasedTime.Instance.Now().AddSeconds(interval);
        // No notification is scheduled for the first king's chest.
        if (GameSettings.KingChestsAmount > 1)
        {
            MonoSingleton<PushNotifications>.Instance.ScheduleNotifications(interval);
        }
    }

    public void CharacterFitting(string characterId)
    {
        CharacterController character = GameSettings.CharactersList.Find(c => c.Id == characterId);
        if (character == null)
        {
            Debug.LogError("CharacterFitting: unable to find character with id: " + characterId);
            return;
        }

        if (PlayerCharacter)
        {
            Destroy(PlayerCharacter.gameObject);
        }
        PlayerCharacter = Instantiate(character, GetHeroStartPosition(), Quaternion.identity);

        LevelController.Instance.SetRigidBody();
        CameraScript.PlayerCharacter = PlayerCharacter;
    }

    /// <summary>
    /// The test-drive character is unlocked and equipped for three counted rounds. StopTestDrive
    /// locks it again.
    /// </summary>
    public void StartTestDrive(string characterId)
    {
        GameData.Characters.TestDriveCharacterId = characterId;
        GameData.Characters.Unlock(characterId);
        GameData.Characters.Use(characterId);
        TestDriveCounter = 3;

        GameReset();
        UIController.GameReset();

        GameAnalytics.NewDesignEvent("TestDrive", GameSettings.CharactersList.FindIndex(c => c.Id == characterId));
    }

    /// <summary>
    /// With no test-drive id stored, the lock step is skipped and only the selected character is
    /// equipped again.
    /// </summary>
    public void StopTestDrive()
    {
        if (!string.IsNullOrEmpty(GameData.Characters.TestDriveCharacterId))
        {
            GameData.Characters.Lock(GameData.Characters.TestDriveCharacterId);
        }
        GameData.Characters.TestDriveCharacterId = string.Empty;
        GameData.Characters.Use(GameData.Characters.SelectedCharacterId);
    }

    public void SetIntroBlock(int introBlockNum)
    {
        IsIntroPlaying = false;
        IsIntroPlayed = false;
        IntroBlock = introBlockNum;
        LevelController.Instance.NewTowerLevel = introBlockNum;
    }

    public void SetExclam()
    {
        var exclam = Instantiate(Exclam, PlayerCharacter.transform.position, Quaternion.identity);
        exclam.parent = PlayerCharacter;
    }

    #region Follower methods

    /// <summary>
    /// isFirstTimeSave is set only when the princess has never been saved. It is never cleared.
    /// </summary>
    public void FollowerSaving()
    {
        isGameStarted = false;
        if (!GameData.Followers.GetWasFollowerSaved(FollowerType.Princess))
        {
            isFirstTimeSave = true;
        }
        FollowersManager.Instance.Saving(Phase);
        PlayerCharacter.WalkForward();
    }

    private bool isFirstTimeSave;

    /// <summary>
    /// The return value is true when play should simply go on. On the first rescue it is false, and
    /// the round is reset and the share screen follows.
    /// </summary>
    public bool PrincessSaved()
    {
        if (isFirstTimeSave)
        {
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(5f, FirstPrSavingReset);
            UIController.HideUi();
        }
        else
        {
            isGameStarted = true;
        }

        return !isFirstTimeSave;
    }

    /// <summary>
    /// The score is applied before GameReset because GameReset sets Points to zero.
    /// </summary>
    void FirstPrSavingReset()
    {
        ScoreApply();
        GameReset();
        IsGoButtonActive = false;
        UIController.IsUiActive = false;
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2f, PrincessSaveShareScreen);
    }

    void PrincessSaveShareScreen()
    {
        MonoSingleton<FramesRecorder>.Instance.TakeScreenshot(() =>
        {
            Debug.Log("PrincessSaveShareScreen share ");
            _shareLastMomentsWindow.Show(false, true);
            UIController.IsUiActive = true;
        }, true);
    }

    private void OnApplicationPause(bool status)
    {
        if (status)
        {
            // Local time is used here, so the one-hour check can be thrown off by clock changes.
            _pauseTimer = DateTime.Now;
        }
        else
        {
            if (_pauseTimer != null)
            {
                // The princess state is checked again only after more than an hour in the
                // background.
                if ((DateTime.Now - _pauseTimer.Value).TotalSeconds > 3600)
                {
                    PrincessCheck();
                }
                _pauseTimer = null;
            }
        }
    }

    void PrincessCheck()
    {
        // While the steal time is still ahead, the deadline is pushed out by a full
        // PrincessStealTimeout from now. Once it has passed, the princess is removed and the intro
        // is set to play again.
        if (GameData.Followers.GetWasFollowerSaved(FollowerType.Princess) && GameData.Followers.IsPrincessStealTimeSet)
        {
            if (GameData.Followers.PrincessNextStealTime > UnbiasedTime.Instance.Now())
            {
                var savedNextPrincessStealTime = UnbiasedTime.Instance.Now().AddSeconds(PrincessStealTimeout);

                // The notification is set 60 seconds after the new steal deadline.
                MonoSingleton<PushNotifications>.Instance.RegisterNotification(PushNotificationId.PrincessStolenNotification, "Princess stolen", DateTime.Now.AddSeconds(PrincessStealTimeout + 60f), 0);

                GameData.Followers.PrincessNextStealTime = savedNextPrincessStealTime;
            }
            else
            {
                if (Princess != null && Princess.gameObject)
                {
                    Destroy(Princess.gameObject);
                    Princess = null;
                }

                GameData.Followers.RemovePrincessStealTime();
                IsIntroPlayed = false;
            }
        }
    }

    #endregion
}
