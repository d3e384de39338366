/*
 * Fills and clears the level blocks that LevelController reports as current and previous.
 * MonstersSet puts one object at each spawn point of the current block and GoldSet places gold by
 * chance, while the destroy methods remove them from the previous block or from both. Each point's
 * object follows a fixed priority: a requested chest, then the one-shot chest and scroll flags,
 * then a pool chosen by world and score or by phase. Start must run before MonstersSet so that
 * Phases is filled.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using UnityEngine;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;

public class SpawnController : MonoBehaviour
{
    public GameController GameController;
    public GameObject[] Monsters;
    public GameObject[] MonstersPhase2;
    public GameObject[] MonstersPhase3;
    public GameObject[] MonstersPhase4;
    public GameObject[] MonstersPhase5;
    public GameObject[] MonstersPhase6;
    public GameObject[] MonstersPhase7;
    public GameObject[] MonstersPhase8;
    public GameObject[] MonstersPhase9;
    public GameObject[] MonstersPhase10;
    public GameObject Chest;
    public GameObject Scroll;
    public bool IsChestTime;
    public bool IsScrollTime;

    /// <summary>
    /// Indexed by GameController.Phase, which must be 0–9, and the chosen array must be non-empty.
    /// </summary>
    public GameObject[][] Phases = new GameObject[10][];

    /// <summary>
    /// Shared by every instance; MonsterMockery reads it and MonstersReset clears it.
    /// </summary>
    public static List<Monster> AllMonsters = new List<Monster>();

    private int _monsterNum;

    //SettingsTropics
    [SerializeField] private GameObject _flGold;
    [SerializeField] private List<GameObject> _piratesPrefsPhase1;
    [SerializeField] private List<GameObject> _piratesPrefsPhase2;
    [SerializeField] private List<GameObject> _piratesPrefsPhase3;
    [SerializeField] private GameObject _pirateSmallChestPref;
    [SerializeField] private float _pirateSmallChestSpawnProbability;

    void Start()
    {
        Phases[0] = Monsters;
        Phases[1] = MonstersPhase2;
        Phases[2] = MonstersPhase3;
        Phases[3] = MonstersPhase4;
        Phases[4] = MonstersPhase5;
        Phases[5] = MonstersPhase6;
        Phases[6] = MonstersPhase7;
        Phases[7] = MonstersPhase8;
        Phases[8] = MonstersPhase9;
        Phases[9] = MonstersPhase10;
    }

    public void MonstersSet()
    {
        // Without a current block there are no spawn points, so nothing is placed.
        if (MonoSingleton<LevelController>.Instance.CurrentBlock == null)
        {
            return;
        }

        foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.CurrentBlock.SpawnPointList)
        {
            // A chest handed back here takes the point first; the flags or monster pools apply
            // only when none comes.
            var chest = MonoSingleton<LockedChestsSpawner>.Instance.RequestChest();

            if (chest != null)
            {
                spawnPoint.Monster = Instantiate(chest, spawnPoint.transform.position, Quaternion.identity);
            }
            else if (IsChestTime)
            {
                // The flag is cleared after one use, so each time it is set one chest appears, on
                // the first point that reaches this branch.
                spawnPoint.Monster = Instantiate(Chest, spawnPoint.transform.position, Quaternion.identity);
                IsChestTime = false;
            }
            else if (IsScrollTime)
            {
                spawnPoint.Monster = Instantiate(Scroll, spawnPoint.transform.position, Quaternion.identity);
                IsScrollTime = false;
            }
            else
            {
                if (MonoSingleton<LevelController>.Instance.CurrentWorld == WorldName.Tropics)
                {
                    // Random.Range(0, 100) yields 0–99, so the probability is a percentage: a
                    // value of 15 covers 15 of the 100 outcomes.
                    bool isPirateSmallChest = Random.Range(0, 100) < _pirateSmallChestSpawnProbability;
                    if (isPirateSmallChest)
                    {
                        spawnPoint.Monster = Instantiate(_pirateSmallChestPref, spawnPoint.transform.position, Quaternion.identity);
                    }
                    else if (GameController.Points < 100)
                    {
                        // Score tiers: below 100 uses the phase 1 pirates, 100–199 phase 2, and
                        // 200 or more phase 3, so Points 150 picks from phase 2.
                        _monsterNum = Random.Range(0, _piratesPrefsPhase1.Count);
                        spawnPoint.Monster = Instantiate(_piratesPrefsPhase1[_monsterNum], spawnPoint.transform.position, Quaternion.identity);
                    }
                    else if (GameController.Points < 200)
                    {
                        _monsterNum = Random.Range(0, _piratesPrefsPhase2.Count);
                        spawnPoint.Monster = Instantiate(_piratesPrefsPhase2[_monsterNum], spawnPoint.transform.position, Quaternion.identity);
                    }
                    else
                    {
                        _monsterNum = Random.Range(0, _piratesPrefsPhase3.Count);
                        spawnPoint.Monster = Instantiate(_piratesPrefsPhase3[_monsterNum], spawnPoint.transform.position, Quaternion.identity);
                    }   
                }
                else
                {
                    // The int Random.Range excludes its max, so the index falls inside a non-empty
                    // array.
                    _monsterNum = Random.Range(0, Phases[GameController.Phase].Length);
                    spawnPoint.Monster = Instantiate(Phases[GameController.Phase][_monsterNum], spawnPoint.transform.position, Quaternion.identity);
                }

              
            }
        }
    }

    public void MonstersDestroy()
    {
        if (MonoSingleton<LevelController>.Instance.PreviousBlock == null)
        {
            return;
        }

        foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.PreviousBlock.SpawnPointList)
        {
            // Objects tagged Monster are left alone here; only MonstersReset removes them.
            if (spawnPoint.Monster && (spawnPoint.Monster.gameObject.tag != "Monster"))
            {
                // This destroys the referenced object itself, while MonstersReset destroys its
                // gameObject.
                Destroy(spawnPoint.Monster);
            }
        }
    }

    public void MonsterMockery()
    {
        foreach (var monster in AllMonsters)
        {
            // The Unity bool check skips destroyed entries, and inactive monsters get no message.
            if (monster && monster.gameObject.activeInHierarchy)
            {
                // SendMessage calls any Mockery method on the monster's components and reports an
                // error if none has one.
                monster.SendMessage("Mockery");
            }
        }
    }

    public void MonstersReset()
    {
        // Each block is checked on its own, so a missing block still lets the other be cleared.
        if (MonoSingleton<LevelController>.Instance.CurrentBlock != null)
        {
            foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.CurrentBlock.SpawnPointList)
            {
                if (spawnPoint.Monster)
                {
                    Destroy(spawnPoint.Monster.gameObject);
                }
            }
        }

        if (MonoSingleton<LevelController>.Instance.PreviousBlock != null)
        {
            foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.PreviousBlock.SpawnPointList)
            {
                if (spawnPoint.Monster)
                {
                    Destroy(spawnPoint.Monster.gameObject);
                }
            }
        }

        // Clearing the static list keeps MonsterMockery from reaching monsters of the reset
        // blocks.
        AllMonsters.Clear();
    }

    public void GoldSet()
    {
        if (MonoSingleton<LevelController>.Instance.CurrentBlock == null)
        {
            return;
        }

        foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.CurrentBlock.GoldSpawnPointList)
        {
            // The float Random.Range includes both ends, so a probability of 1 spawns gold at
            // every point and 0.3 at about 30%.
            var rnd = Random.Range(0f, 1f);
            if (rnd <= MonoSingleton<LevelController>.Instance.CurrentBlock.GoldSpawPrbability)
            {
                spawnPoint.FlGold =
                    Instantiate(_flGold, spawnPoint.transform.position, Quaternion.identity);
                // Parenting to the spawn point makes the gold follow it and be destroyed along
                // with it.
                spawnPoint.FlGold.gameObject.transform.parent = spawnPoint.gameObject.transform;
            }
        }
    }

    public void GoldDestroy()
    {
        if (MonoSingleton<LevelController>.Instance.PreviousBlock == null)
        {
            return;
        }

        // Only the previous block is cleared; GoldFullDestroy also clears the current one.
        foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.PreviousBlock.GoldSpawnPointList)
        {
            if (spawnPoint.FlGold)
            {
                Destroy(spawnPoint.FlGold);
            }
        }
    }

    public void GoldFullDestroy()
    {
        if (MonoSingleton<LevelController>.Instance.CurrentBlock != null)
        {
            foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.CurrentBlock.GoldSpawnPointList)
            {
                if (spawnPoint.FlGold)
                {
                    Destroy(spawnPoint.FlGold);
                }
            }
        }

        if (MonoSingleton<LevelController>.Instance.PreviousBlock != null)
        {
            foreach (var spawnPoint in MonoSingleton<LevelController>.Instance.PreviousBlock.GoldSpawnPointList)
            {
                if (spawnPoint.FlGold)
                {
                    Destroy(spawnPoint.FlGold);
                }
            }
        }
    }
}
