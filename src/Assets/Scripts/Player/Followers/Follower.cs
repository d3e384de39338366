using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// A follower beside the hero: it eases toward its place next to the hero every frame.
    /// </summary>
    public class Follower : MonoBehaviour
    {
        [SerializeField] private FollowerType _followerType;
        [SerializeField] private Vector3 _offset = new Vector3(-1.5f, 0, 0);
        [SerializeField] private float _followSpeed = 5f;

        public FollowerType FollowerType { get { return _followerType; } }

        private void LateUpdate()
        {
            var hero = GameController.PlayerCharacter;
            if (!hero)
            {
                return;
            }

            transform.position = Vector3.Lerp(transform.position, hero.CachedTransform.position + _offset, _followSpeed * Time.deltaTime);
        }
    }
}
