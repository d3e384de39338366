using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// A place on a level block that SpawnController fills with one monster, chest or scroll.
    /// </summary>
    public class SpawnPoint : MonoBehaviour
    {
        public GameObject Monster { get; set; }
    }
}
