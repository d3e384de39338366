using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// The hero. It walks on its own through the tutorial, and during a round each tap on empty space
/// makes it dash _dashDistance forward over _dashTime. A monster it dashes into dies by its weapon;
/// any other contact with a monster kills the hero unless it is invulnerable after a revive.
/// </summary>
public class CharacterController : MonoBehaviour
{
    [SerializeField] private string _id;
    [SerializeField] private Sprite _previewSprite;
    [SerializeField] private int _serializationIndex;
    [SerializeField] private WeaponsController _weapons;
    [SerializeField] private float _dashDistance = 4f;
    [SerializeField] private float _dashTime = 0.2f;
    [SerializeField] private float _walkSpeed = 3f;
    [SerializeField] private float _walkForwardTime = 2f;
    [SerializeField] private float _invulnerabilityTime = 2f;
    [SerializeField] private int _bloodAmount = 10;

    private float _startX;
    private float _dashLeft;
    private float _walkForwardLeft;
    private float _invulnerabilityLeft;
    private GameObject _invulnerabilityEffect;
    private int _scrollCooldown;
    private int _roundStartFrame = -1;
    private ScrollInterface _scrollInterface;

    public string Id { get { return _id; } }

    public Sprite PreviewSprite { get { return _previewSprite; } }

    /// <summary>
    /// The character's place in saved progress; existing values must never change.
    /// </summary>
    public int SerializationIndex { get { return _serializationIndex; } }

    public Transform CachedTransform { get; private set; }

    public WeaponsController Weapons { get { return _weapons; } }

    /// <summary>
    /// The distance walked and dashed since StartX.
    /// </summary>
    public float Dist { get; set; }

    public float StartX { set { _startX = value; } }

    public bool IsDead { get; private set; }

    public bool IsDashing { get { return _dashLeft > 0; } }

    private SpellDescription SelectedSpell
    {
        get
        {
            var spellType = GameData.Tower.SelectedSpellType.Value;
            var element = spellType.HasValue ? SpellsData.GetElementBySpellType(spellType.Value) : null;
            return element != null ? element.Value : null;
        }
    }

    private void Awake()
    {
        CachedTransform = transform;
        _startX = CachedTransform.position.x;
        InputManager.TouchStarted += InputManagerOnTouchStarted;
        GameController.RoundStarted += GameControllerOnRoundStarted;
    }

    private void Start()
    {
        // After the Awakes, so the weapons controller has made its weapons.
        _weapons.Initialize(this);
        _scrollInterface = FindObjectOfType<ScrollInterface>(true);
        _weapons.AdjustColor(LevelController.Instance.CurrentWorld == WorldName.Volcano ? GameController.VolcanoColorStatic : GameController.DefaultColorStatic);
    }

    private void OnDestroy()
    {
        InputManager.TouchStarted -= InputManagerOnTouchStarted;
        GameController.RoundStarted -= GameControllerOnRoundStarted;
    }

    private void Update()
    {
        if (_invulnerabilityLeft > 0)
        {
            _invulnerabilityLeft -= Time.deltaTime;
            if (_invulnerabilityLeft <= 0)
            {
                Destroy(_invulnerabilityEffect);
            }
        }

        if (IsDead)
        {
            return;
        }

        if (_dashLeft > 0)
        {
            var step = Mathf.Min(_dashLeft, _dashDistance / _dashTime * Time.deltaTime);
            _dashLeft -= step;
            Move(step);
        }
        else if (_walkForwardLeft > 0 || GameController.Instance.IsTutorial && GameController.isGameStarted)
        {
            _walkForwardLeft -= Time.deltaTime;
            Move(_walkSpeed * Time.deltaTime);
        }
    }

    private void Move(float distance)
    {
        CachedTransform.position += new Vector3(distance, 0, 0);
        // Rounded so that float steps do not make a 4-unit dash 4.0000005 and earn two points.
        Dist = Mathf.RoundToInt((CachedTransform.position.x - _startX) * 1000f) / 1000f;
    }

    private void InputManagerOnTouchStarted(GameObject[] touchedObjects)
    {
        // Taps on controls never dash, nor does the tap that has just started the round.
        if (!GameController.isGameStarted || GameController.Instance.IsTutorial || IsDead || touchedObjects.Length > 0
            || _roundStartFrame == Time.frameCount)
        {
            return;
        }

        _dashLeft += _dashDistance;
    }

    private void GameControllerOnRoundStarted()
    {
        _roundStartFrame = Time.frameCount;
        _scrollCooldown = 0;
        UpdateScrollEnergy();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Touch(other.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Touch(collision.gameObject);
    }

    private void Touch(GameObject other)
    {
        if (IsDead)
        {
            return;
        }

        var monster = other.GetComponent<Monster>();
        if (monster != null || other.tag == "Monster")
        {
            if (monster != null && IsDashing)
            {
                _weapons.Active.Strike(monster);
            }
            else if ((monster == null || !monster.IsDead) && _invulnerabilityLeft <= 0)
            {
                Die(monster);
            }

            return;
        }

        var chest = other.GetComponent<ChestScript>();
        if (chest != null)
        {
            chest.Open(this);
        }
        else if (other.tag == "Gold")
        {
            GameController.AddCoin(1);
            Destroy(other);
        }
    }

    /// <summary>
    /// The killer mocks the hero; with no killing monster (a trap) the monsters around mock it.
    /// </summary>
    private void Die(Monster killer)
    {
        IsDead = true;
        _dashLeft = 0;
        _walkForwardLeft = 0;
        if (killer != null)
        {
            killer.Laugh();
        }
        else
        {
            LevelController.Instance.SpawnController.MonsterMockery();
        }

        if (GameController.IsNoBlood)
        {
            AshesPull.Spawn(_bloodAmount, CachedTransform.position);
        }
        else
        {
            BloodBlockPull.BloodSpawn(_bloodAmount, CachedTransform.position);
        }

        GameController.Instance.OfferRevive();
    }

    /// <summary>
    /// Brings the hero back with GameController's invulnerability effect for _invulnerabilityTime.
    /// </summary>
    public void Revive()
    {
        IsDead = false;
        if (_invulnerabilityEffect)
        {
            Destroy(_invulnerabilityEffect);
        }

        _invulnerabilityLeft = _invulnerabilityTime;
        _invulnerabilityEffect = Instantiate(GameController.Instance.InvulnerabilityEffect, CachedTransform.position, Quaternion.identity);
        _invulnerabilityEffect.transform.SetParent(CachedTransform, true);
    }

    /// <summary>
    /// The princess rescue walk: the hero walks forward for _walkForwardTime.
    /// </summary>
    public void WalkForward()
    {
        _walkForwardLeft = _walkForwardTime;
    }

    /// <summary>
    /// Casts the selected active spell when it is recharged.
    /// </summary>
    public void UseScroll()
    {
        var spell = SelectedSpell;
        if (spell != null && !spell.IsPassive && _scrollCooldown == 0)
        {
            Cast(spell);
        }
    }

    /// <summary>
    /// Runs once per point: the spell recharges by one point; a recharged passive spell casts
    /// itself.
    /// </summary>
    public void UpdateScrollCooldown()
    {
        if (_scrollCooldown > 0)
        {
            _scrollCooldown--;
        }

        var spell = SelectedSpell;
        if (spell != null && spell.IsPassive && _scrollCooldown == 0)
        {
            Cast(spell);
        }
        else
        {
            UpdateScrollEnergy();
        }
    }

    /// <summary>
    /// Kills every monster from the hero up to the spell's range ahead.
    /// </summary>
    private void Cast(SpellDescription spell)
    {
        _scrollCooldown = spell.Cooldown;
        var x = CachedTransform.position.x;
        foreach (var monster in SpawnController.AllMonsters.ToArray())
        {
            if (monster && monster.transform.position.x >= x && monster.transform.position.x - x <= spell.Range)
            {
                monster.Kill(gameObject, DeathType.Spell);
            }
        }

        UpdateScrollEnergy();
    }

    private void UpdateScrollEnergy()
    {
        var spell = SelectedSpell;
        if (spell != null && !spell.IsPassive)
        {
            _scrollInterface.UpdateEnergy(spell.Cooldown - _scrollCooldown, spell.Cooldown, _scrollCooldown == 0);
        }
    }
}
