/*
 * Keeps a light-ray effect on the player and drives it from a decaying copy of Combo.Points. Once
 * that copy passes 1, the ray plays Appear and the particles turn on, and their rate follows the
 * copy. Both hide when it falls below 1 or the player dies. The object destroys itself once the
 * player or its cached transform is gone.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class BlessEffectScript : MonoBehaviour
{
    public CharacterController Player;

    private Transform _transform;
    public float _curCombo;
    public float MaxCombo;
    private Transform _crownTransform;
    private Vector3 _baseCrownScale;
    public ParticleSystem _particles;

    public GameObject LightRay;
    private SpriteRenderer _lightRaySpriteRenderer;
    private Color _lightColor;
    private Animator _lightRayAnim;
    private bool _isLightAppeared;

    private void Start()
    {
        _transform = transform;

        _lightRaySpriteRenderer = LightRay.GetComponent<SpriteRenderer>();
        _lightColor = _lightRaySpriteRenderer.color;

        _lightRayAnim = LightRay.GetComponent<Animator>();
    }

    private void Update()
    {

        if (!Player || !Player.CachedTransform)
        {
            Destroy(gameObject);
            return;
        }
        if (!Player.IsDead)
        {
            _transform.position = Player.CachedTransform.position;

           
            // Truncated points lift the value at once, and it then drops by 1 per second; at 3
            // points it holds 3, and after the points fall to 0 it reaches 1 about 2 seconds
            // later.
            if ((int)Combo.Points > _curCombo)
            {
                _curCombo = (int)Combo.Points;
            }
            if (_curCombo > 0)
            {
                _curCombo -= Time.deltaTime;
            }
            if (_curCombo >= MaxCombo)
            {
                _curCombo = MaxCombo;
            }

       
         

            if (!_isLightAppeared && _curCombo > 1)
            {
                _isLightAppeared = true;
                _lightRayAnim.Play("Appear");

                _particles.gameObject.SetActive(true);
            }
        }

        if (_isLightAppeared)
        {
            // The rate is 300 × combo / MaxCombo, so a full combo gives 300 and half gives 150;
            // MaxCombo must not be 0.
            _particles.emissionRate = 300 * _curCombo / MaxCombo;
          
            if (_curCombo < 1 || Player.IsDead)
            {
                _particles.gameObject.SetActive(false);

                _isLightAppeared = false;
                _lightRayAnim.Play("Hide");   
            }
        }


        _particles.emissionRate = 300 * _curCombo / MaxCombo;

    }

}
