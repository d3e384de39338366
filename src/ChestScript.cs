using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// A chest the hero opens by touching it, once. The tower's gift chest holds the tutorial chest's
/// character; any other chest holds a weapon find.
/// </summary>
public class ChestScript : MonoBehaviour
{
    /// <summary>
    /// The chest, the hero who opened it and the weapon the hero held.
    /// </summary>
    public static event Action<ChestScript, CharacterController, WeaponType> Opened;

    [SerializeField] private Animator _animator;

    private GameController _gameController;
    private bool _isOpened;

    public GameController GameController { set { _gameController = value; } }

    public bool IsGiftTowerChest { get; set; }

    public void Open(CharacterController hero)
    {
        if (_isOpened)
        {
            return;
        }

        _isOpened = true;
        _animator.Play("Open");

        if (Opened != null)
        {
            Opened(this, hero, hero.Weapons.Active.Type);
        }

        if (IsGiftTowerChest)
        {
            GameData.IsTowerGiftChestOpened = true;
            GameData.Characters.Unlock(GameData.Tutorial.TutorialChestCharacterId);
        }
        else
        {
            // Chests spawned on the level are not given the controller; they use the singleton.
            var gameController = _gameController ? _gameController : MonoSingleton<GameController>.Instance;
            gameController.ItemsManager.GiveChestItem(hero);
        }
    }
}
