using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// A locked chest lying on the level: the hero's touch puts it into a free chest slot.
    /// </summary>
    public class LockedChestPickup : MonoBehaviour
    {
        [SerializeField]
        private LockedChestRarity _rarity;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponentInParent<CharacterController>() == null)
            {
                return;
            }

            ChestPanel.Instance.AddChest(_rarity);
            Destroy(gameObject);
        }
    }
}
