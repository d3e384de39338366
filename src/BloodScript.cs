using UnityEngine;

/// <summary>
/// A pooled piece (blood, ashes, boulder part, bubble): Shot flings it off through its Rigidbody2D,
/// and it hides itself again after its life time so the pool can reuse it.
/// </summary>
public class BloodScript : MonoBehaviour
{
    [SerializeField] private float _speed = 5f;
    [SerializeField] private float _lifeTime = 1f;

    private float _timeLeft;

    public void Shot()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-_speed, _speed), Random.Range(0f, _speed));
        _timeLeft = _lifeTime;
    }

    private void Update()
    {
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
