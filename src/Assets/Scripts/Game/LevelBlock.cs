using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// One stretch of level, instantiated ahead of the hero by LevelController and filled by
    /// SpawnController through its spawn points.
    /// </summary>
    public class LevelBlock : MonoBehaviour
    {
        [SerializeField] private List<SpawnPoint> _spawnPoints;
        [SerializeField] private List<GoldSpawnPoint> _goldSpawnPoints;
        [SerializeField] private float _goldSpawnProbability = 0.3f;

        public IEnumerable<SpawnPoint> SpawnPointList { get { return _spawnPoints; } }

        public IEnumerable<GoldSpawnPoint> GoldSpawnPointList { get { return _goldSpawnPoints; } }

        /// <summary>
        /// The chance, 0 to 1, that each gold spawn point gets a coin.
        /// </summary>
        public float GoldSpawPrbability { get { return _goldSpawnProbability; } }
    }
}
