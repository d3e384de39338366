using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using UnityEngine;

/// <summary>
/// Builds the level as the hero goes: every _pointsPerBlock points the hero enters the next block,
/// which is instantiated DistDelta ahead of it (a boss or unlockable block when one is due) and
/// filled by SpawnController. Also plays the intro blocks, places background objects and zooms the
/// camera for the helmets screen.
/// </summary>
public class LevelController : MonoSingleton<LevelController>
{
    /// <summary>
    /// Raised when a zoom in has finished.
    /// </summary>
    public static event Action ZoomedIn;

    public SpawnController SpawnController;
    public CloudController CloudController;
    public bool IsUnlockableTime;
    public bool IsBossTime;
    public int NewTowerLevel;

    /// <summary>
    /// How far ahead of the hero new blocks and background objects appear.
    /// </summary>
    public float DistDelta = 20f;

    public bool _zooming;
    public bool _zoomingOut;

    [SerializeField] private WorldName _currentWorld;
    [SerializeField] private List<LevelBlock> _blocks;
    [SerializeField] private LevelBlock _bossBlock;
    [SerializeField] private LevelBlock _unlockableBlock;
    [SerializeField] private int _pointsPerBlock = 5;
    [SerializeField] private List<GameObject> _thirdPlanObjects;
    [SerializeField] private List<GameObject> _introBlocks;
    [SerializeField] private float _introTime = 3f;
    [SerializeField] private Camera _camera;
    [SerializeField] private float _zoomedInSize = 3f;
    [SerializeField] private float _zoomTime = 0.5f;
    [SerializeField] private float _heroGravityScale = 1f;

    private readonly List<GameObject> _placedThirdPlanObjects = new List<GameObject>();
    private int _pointsToNextBlock;
    private GameObject _introBlock;
    private float _defaultCameraSize;

    public WorldName CurrentWorld { get { return _currentWorld; } }

    /// <summary>
    /// The block being filled, ahead of the hero.
    /// </summary>
    public LevelBlock CurrentBlock { get; private set; }

    /// <summary>
    /// The block the hero has left.
    /// </summary>
    public LevelBlock PreviousBlock { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        _defaultCameraSize = _camera.orthographicSize;
        GameController.Reset += GameControllerOnReset;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameController.Reset -= GameControllerOnReset;
    }

    /// <summary>
    /// A round starts: its first block is placed.
    /// </summary>
    public void GameStart()
    {
        _pointsToNextBlock = _pointsPerBlock;
        NextBlock();
    }

    /// <summary>
    /// Runs once per point.
    /// </summary>
    public void BlockCheck()
    {
        _pointsToNextBlock--;
        if (_pointsToNextBlock > 0)
        {
            return;
        }

        _pointsToNextBlock = _pointsPerBlock;
        NextBlock();
    }

    private void NextBlock()
    {
        LevelBlock prefab;
        if (IsBossTime)
        {
            // The boss block takes the phase on, which GameController leaves to it.
            prefab = _bossBlock;
            IsBossTime = false;
            MonoSingleton<GameController>.Instance.UpdatePhase();
        }
        else if (IsUnlockableTime)
        {
            prefab = _unlockableBlock;
            IsUnlockableTime = false;
        }
        else
        {
            prefab = _blocks[UnityEngine.Random.Range(0, _blocks.Count)];
        }

        SpawnController.MonstersDestroy();
        SpawnController.GoldDestroy();
        if (PreviousBlock)
        {
            // The monsters that MonstersDestroy left standing go with their block.
            foreach (var spawnPoint in PreviousBlock.SpawnPointList)
            {
                if (spawnPoint.Monster)
                {
                    Destroy(spawnPoint.Monster);
                }
            }

            Destroy(PreviousBlock.gameObject);
        }

        PreviousBlock = CurrentBlock;
        CurrentBlock = Instantiate(prefab, AheadOfHero(prefab.transform.position), Quaternion.identity);
        SpawnController.MonstersSet();
        SpawnController.GoldSet();
    }

    public void ThirdPlanObjSet()
    {
        var prefab = _thirdPlanObjects[UnityEngine.Random.Range(0, _thirdPlanObjects.Count)];
        _placedThirdPlanObjects.Add(Instantiate(prefab, AheadOfHero(prefab.transform.position), Quaternion.identity));
    }

    private Vector3 AheadOfHero(Vector3 position)
    {
        return new Vector3(GameController.PlayerCharacter.CachedTransform.position.x + DistDelta, position.y, position.z);
    }

    private void GameControllerOnReset()
    {
        SpawnController.MonstersReset();
        SpawnController.GoldFullDestroy();
        if (CurrentBlock)
        {
            Destroy(CurrentBlock.gameObject);
        }

        if (PreviousBlock)
        {
            Destroy(PreviousBlock.gameObject);
        }

        CurrentBlock = null;
        PreviousBlock = null;
        foreach (var placed in _placedThirdPlanObjects)
        {
            Destroy(placed);
        }

        _placedThirdPlanObjects.Clear();
        IsBossTime = false;
        IsUnlockableTime = false;
    }

    /// <summary>
    /// Every new hero gets the world's gravity.
    /// </summary>
    public void SetRigidBody()
    {
        GameController.PlayerCharacter.GetComponent<Rigidbody2D>().gravityScale = _heroGravityScale;
    }

    /// <summary>
    /// The camera eases to the hero's height (after the tutorial) until StopVertCorrect.
    /// </summary>
    public void HeightCorrect()
    {
        MonoSingleton<GameController>.Instance.CameraScript.IsVertCorrect = true;
    }

    public void StopVertCorrect()
    {
        MonoSingleton<GameController>.Instance.CameraScript.IsVertCorrect = false;
    }

    /// <summary>
    /// Shows intro block blockIndex (0 the princess intro, n the intro of tower level n); after
    /// _introTime the intro pauses and the next tap returns to the beginning.
    /// </summary>
    public void ShowIntroBlock(int blockIndex)
    {
        _introBlock = _introBlocks[blockIndex];
        _introBlock.SetActive(true);
        StartCoroutine(IntroPause());
    }

    private IEnumerator IntroPause()
    {
        yield return new WaitForSeconds(_introTime);
        MonoSingleton<GameController>.Instance.IsIntroPause = true;
        MonoSingleton<GameController>.Instance.UIController.IsUiActive = true;
    }

    /// <summary>
    /// Ends the paused intro: the intro block is hidden and the intro counts as played.
    /// </summary>
    public void ReturnToBegin()
    {
        var gameController = MonoSingleton<GameController>.Instance;
        _introBlock.SetActive(false);
        gameController.IsIntroPause = false;
        gameController.IsIntroPlaying = false;
        gameController.IsIntroPlayed = true;
        NewTowerLevel = 0;
    }

    /// <summary>
    /// Zooms the camera in (the helmets screen) or back out; _zooming or _zoomingOut is set
    /// meanwhile, and ZoomedIn is raised when a zoom in ends.
    /// </summary>
    public void Zoom(bool zoomIn)
    {
        StartCoroutine(Zooming(zoomIn));
    }

    private IEnumerator Zooming(bool zoomIn)
    {
        _zooming = zoomIn;
        _zoomingOut = !zoomIn;
        var from = _camera.orthographicSize;
        var to = zoomIn ? _zoomedInSize : _defaultCameraSize;
        for (var time = 0f; time < _zoomTime; time += Time.deltaTime)
        {
            _camera.orthographicSize = Mathf.Lerp(from, to, time / _zoomTime);
            yield return null;
        }

        _camera.orthographicSize = to;
        _zooming = false;
        _zoomingOut = false;
        if (zoomIn)
        {
            ZoomedIn.SafeInvoke();
        }
    }
}
