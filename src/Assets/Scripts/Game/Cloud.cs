using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// A background cloud drifting slowly left; DayNightController fades it through Alpha.
    /// </summary>
    public class Cloud : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private float _speed = 0.3f;

        public float Alpha
        {
            set
            {
                var color = _spriteRenderer.color;
                _spriteRenderer.color = new Color(color.r, color.g, color.b, value);
            }
        }

        private void Update()
        {
            transform.position += new Vector3(-_speed * Time.deltaTime, 0, 0);
        }
    }
}
