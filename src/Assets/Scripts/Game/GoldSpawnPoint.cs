using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// A place on a level block where SpawnController may put a coin.
    /// </summary>
    public class GoldSpawnPoint : MonoBehaviour
    {
        public GameObject FlGold { get; set; }
    }
}
