using System.Collections.Generic;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.HeroTower
{
    /// <summary>
    /// The hero's tower beside the start: shows one level object per built tower level and keeps
    /// the peak on top of the highest.
    /// </summary>
    public class HeroTower : MonoBehaviour
    {
        [SerializeField] private List<GameObject> _levels;
        [SerializeField] private TowerPeak _towerPeak;
        [SerializeField] private float _levelHeight = 2f;

        public TowerPeak TowerPeak { get { return _towerPeak; } }

        private void Awake()
        {
            GameData.Tower.CurrentLevel.Changed += CurrentLevelOnChanged;
            CurrentLevelOnChanged(GameData.Tower.CurrentLevel.Value);
        }

        private void OnDestroy()
        {
            GameData.Tower.CurrentLevel.Changed -= CurrentLevelOnChanged;
        }

        private void CurrentLevelOnChanged(int level)
        {
            for (var i = 0; i < _levels.Count; i++)
            {
                _levels[i].SetActive(i < level);
            }

            _towerPeak.transform.position = transform.position + new Vector3(0, level * _levelHeight, 0);
        }
    }
}
