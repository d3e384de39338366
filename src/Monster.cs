using System;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Game;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// An orc on the level. It taunts the hero once when the hero comes near, mocks a fallen hero and,
/// struck by the hero, spills blood (ashes with blood turned off, bubbles too in the Tropics),
/// cries out and disappears once its speech ends.
/// </summary>
public class Monster : MonoBehaviour
{
    /// <summary>
    /// The monster, the object that killed it and the cause.
    /// </summary>
    public static event Action<Monster, GameObject, DeathType> Died;

    [SerializeField] private bool _isArmed;
    [SerializeField] private bool _isBig;
    [SerializeField] private bool _isBoss;
    [SerializeField] private bool _isHairy;
    [SerializeField] private bool _hasHelmet;
    [SerializeField] private bool _hasShield;
    [SerializeField] private TextMeshProUGUI _speech;
    [SerializeField] private float _speechTime = 2f;
    [SerializeField] private float _tauntDistance = 8f;
    [SerializeField] private int _bloodAmount = 5;

    private float _speechLeft;
    private bool _isTaunted;

    public bool IsArmed { get { return _isArmed; } }

    public bool IsBig { get { return _isBig; } }

    public bool IsBoss { get { return _isBoss; } }

    public bool IsHairy { get { return _isHairy; } }

    public bool HasHelmet { get { return _hasHelmet; } }

    public bool HasShield { get { return _hasShield; } }

    public bool IsDead { get; private set; }

    private void Awake()
    {
        SpawnController.AllMonsters.Add(this);
        _speech.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        SpawnController.AllMonsters.Remove(this);
    }

    private void Update()
    {
        if (_speechLeft > 0)
        {
            _speechLeft -= Time.deltaTime;
            if (_speechLeft <= 0)
            {
                _speech.gameObject.SetActive(false);
                if (IsDead)
                {
                    Destroy(gameObject);
                }
            }
        }

        var hero = GameController.PlayerCharacter;
        if (!_isTaunted && !IsDead && hero && transform.position.x - hero.CachedTransform.position.x < _tauntDistance)
        {
            _isTaunted = true;
            Say(SpeechControllerScript.MonsterTaunt());
        }
    }

    /// <summary>
    /// Called through SendMessage on every monster when the hero falls to something else.
    /// </summary>
    public void Mockery()
    {
        if (!IsDead)
        {
            Say(SpeechControllerScript.MonsterMockery());
        }
    }

    /// <summary>
    /// The killer's mockery over the hero it has just killed.
    /// </summary>
    public void Laugh()
    {
        Say(SpeechControllerScript.KillerMockery());
    }

    public void Kill(GameObject source, DeathType cause)
    {
        if (IsDead)
        {
            return;
        }

        IsDead = true;
        if (GameController.IsNoBlood)
        {
            AshesPull.Spawn(_bloodAmount, transform.position);
        }
        else
        {
            BloodBlockPull.BloodSpawn(_bloodAmount, transform.position);
        }

        if (LevelController.Instance.CurrentWorld == WorldName.Tropics)
        {
            BubblesPull.Spawn(_bloodAmount, transform.position);
        }

        Combo.AddKill();
        if (Died != null)
        {
            Died(this, source, cause);
        }

        Say(SpeechControllerScript.MonsterLastCry());
        if (_speechLeft <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void Say(string text)
    {
        // The speech helpers return null while their shared cooldown runs: nothing is said.
        if (text == null)
        {
            return;
        }

        _speech.text = text;
        _speech.gameObject.SetActive(true);
        _speechLeft = _speechTime;
    }
}
