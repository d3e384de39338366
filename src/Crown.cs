/*
 * Moves a crown after the character. Horizontally it eases toward a point DistDelta ahead in x,
 * and vertically it either rides the character's rise or falls under its own acceleration. A
 * decaying copy of Combo.Points scales the crown sprite and toggles the particles, and the object
 * destroys itself when the character is gone.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class Crown : MonoBehaviour
{

    public CharacterController Character;
    private Transform _transform;



    private Vector3 _curPos;
    public float DistDelta;
    private float AccelTime;

    private float CurSpeed;
    public float FollowSpeed;
    public float Speed;

 

    public float HightDelta;
    public float VertSpeed;
    public float Acceleration;
    public float _curVertSpeed;

    private Vector3 _vector3x = new Vector3(1, 0, 0);
    private Vector3 _vector3y = new Vector3(0, 1, 0);
    private Vector3 _vector3z = new Vector3(0, 0, 1);

    public GameObject CrownSprite;
    private Animator _crownAnim;


    private Rigidbody2D _characterRigidBody;
    public float _curDist;

    public bool _coll;


    private float _newX;
    private float _newY;
    private float _newZ;
    private float _curCombo;
    public float MaxCombo;
    private Transform _crownTransform;
    private Vector3 _baseCrownScale;
    public ParticleSystem _particles;

    void Start ()
    {
        _transform = transform;
        _crownAnim = CrownSprite.GetComponent<Animator>();
        _characterRigidBody = Character.GetComponent<Rigidbody2D>();
        _crownTransform = CrownSprite.transform;
        _baseCrownScale = _crownTransform.localScale;
    }
	
	void Update ()
	{
        // Destroy acts after this frame, and the later Character check skips the follow step.
        if (!Character)
        {
            Destroy(gameObject);
        }

        // Truncated points lift the value at once; between rises it falls by 1 per second, and it
        // is capped at MaxCombo.
        if ((int)Combo.Points > _curCombo)
        {
            _curCombo = (int) Combo.Points;
        }
        if (_curCombo > 0)
        {
            _curCombo -= Time.deltaTime;
        }
        if (_curCombo >= MaxCombo)
        {
            _curCombo = MaxCombo;
        }

        if (_curCombo > 1)
        {
           _particles.gameObject.SetActive(true);
        }
        else
        {
            _particles.gameObject.SetActive(false);
        }
      
        // A combo of 0 keeps the base scale and MaxCombo doubles it; MaxCombo must not be 0.
        _crownTransform.localScale = _baseCrownScale * (1 + _curCombo/MaxCombo) ;

        _curPos = _transform.position;

        if (Character && Character.CachedTransform)
        {
            if (Character.CachedTransform.position.x - _transform.position.x > -DistDelta)
            {
                AccelTime += Time.deltaTime;

                // Both branches equal FollowSpeed × (character x + DistDelta − crown x). With
                // DistDelta 1, FollowSpeed 5, the character at 10 and the crown at 9, the speed is
                // 10 units per second, and it shrinks as the gap closes.
                CurSpeed = FollowSpeed * (Character.CachedTransform.position.x - _transform.position.x + DistDelta);
            }

            else if (_transform.position.x - Character.CachedTransform.position.x > DistDelta)
            {
                AccelTime += Time.deltaTime;


                CurSpeed = -FollowSpeed * (_transform.position.x - Character.CachedTransform.position.x - DistDelta);
            }

            else
            {
                CurSpeed = Speed;
                AccelTime = 0;
            }

            _newX = _curPos.x + CurSpeed * Time.deltaTime;

            _curDist = transform.position.y - Character.CachedTransform.position.y - 0.9f;

            if (_curDist <= 0)
            {
                // While the character rises, the crown copies its speed and snaps 0.9 above it;
                // otherwise _newY keeps last frame's value.
                if (_characterRigidBody.velocity.y > 0)
                {
                    _curVertSpeed = _characterRigidBody.velocity.y;
                    _newY = Character.CachedTransform.position.y + 0.9f;
                }
            }
            else
            {
                // Above the offset the crown falls: with Acceleration 20 and speed 5, a 0.1 s
                // frame leaves speed 3 and moves it up 0.3.
                _curVertSpeed -= Acceleration * Time.deltaTime;
                _newY = _curPos.y + _curVertSpeed * Time.deltaTime;
               
            }

            


            _transform.position = _vector3x * _newX + _vector3y * _newY + _vector3z * _curPos.z;
        }
    }
}
