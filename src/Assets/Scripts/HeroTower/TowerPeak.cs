using UnityEngine;

namespace Assets.Scripts.HeroTower
{
    /// <summary>
    /// The top of the hero's tower; the hero starts a round beside its connection point.
    /// </summary>
    public class TowerPeak : MonoBehaviour
    {
        [SerializeField] private Transform _connection;

        public Transform Connection { get { return _connection; } }
    }
}
