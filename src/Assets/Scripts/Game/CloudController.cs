using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Holds the sky's clouds and moves each one that falls too far behind the hero back ahead of
    /// it, so the sky never runs out. Its night balloons are handed to the day-night cycle.
    /// </summary>
    public class CloudController : MonoBehaviour
    {
        [SerializeField] private List<Cloud> _clouds;
        [SerializeField] private float _wrapDistance = 30f;
        [SerializeField] private SpriteRenderer[] _nightBaloons;

        public List<Cloud> CloudList { get { return _clouds; } }

        private void Start()
        {
            DayNightController.AddNightBaloonsSpriteRenderers(_nightBaloons);
        }

        private void OnDestroy()
        {
            DayNightController.RemoveNightBaloonsSpriteRenderers(_nightBaloons);
        }

        private void Update()
        {
            var hero = GameController.PlayerCharacter;
            if (!hero)
            {
                return;
            }

            foreach (var cloud in _clouds)
            {
                if (cloud.transform.position.x < hero.CachedTransform.position.x - _wrapDistance)
                {
                    cloud.transform.position += new Vector3(2 * _wrapDistance, 0, 0);
                }
            }
        }
    }
}
