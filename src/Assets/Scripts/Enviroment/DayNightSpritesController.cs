/*
 * Registers the sprites, particle systems and trail renderers found under this object with the
 * DayNightController singleton, and unregisters the same sets when destroyed. Inactive objects are
 * included and objects tagged IgnoreDayCycle are excluded. The stored arrays record what has been
 * registered, so SeekNewChilds grows them and OnDestroy removes exactly their contents.
 * Registration goes through DayNightController's instance during Awake.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Enviroment
{
    public sealed class DayNightSpritesController : MonoBehaviour
    {
        private SpriteRenderer[] _sprites;
        private ParticleSystem[] _particleSystems;
        private TrailRenderer[] _trailRenderers;

        private void Awake()
        {
            // Passing true includes inactive children, so objects that are enabled later are still
            // tinted.
            this._sprites = this.GetComponentsInChildren<SpriteRenderer>(true).Where(s => s.gameObject.tag != "IgnoreDayCycle").ToArray();
            this._particleSystems = this.GetComponentsInChildren<ParticleSystem>(true).Where(ps => ps.gameObject.tag != "IgnoreDayCycle").ToArray();
            this._trailRenderers = this.GetComponentsInChildren<TrailRenderer>(true).Where(tr => tr.gameObject.tag != "IgnoreDayCycle").ToArray();

            DayNightController.AddTintableSpriteRenderers(this._sprites);
            DayNightController.AddTintableParticleSystems(this._particleSystems);
            DayNightController.AddTrailRenderers(this._trailRenderers);
        }

        private void OnDestroy()
        {
            // SeekNewChilds adds the children it registers to these arrays, so all are unregistered.
            DayNightController.RemoveTintableSpriteRenderers(this._sprites);
            DayNightController.RemoveTintableParticleSystems(this._particleSystems);
            DayNightController.RemoveTrailRenderers(this._trailRenderers);
        }

        /// <summary>
        /// Registers children found after Awake and adds them to the stored arrays, so a second
        /// call registers only children newer still.
        /// </summary>
        public void SeekNewChilds()
        {
            // Filtering out items already stored matters. Without it, the sprite list would hold
            // duplicates, and re-adding a particle system or trail would overwrite its saved base
            // colour with the colour the cycle has already tinted it to.
            var newSprites = this.GetComponentsInChildren<SpriteRenderer>(true).Where(s => s.gameObject.tag != "IgnoreDayCycle" && !this._sprites.Contains(s)).ToArray();
            if (newSprites.Length > 0)
            {
                DayNightController.AddTintableSpriteRenderers(newSprites);
                // Concat builds a new array, so the stored set now covers both the old and the new
                // children.
                this._sprites = this._sprites.Concat(newSprites).ToArray();
            }

            var newParticles = this.GetComponentsInChildren<ParticleSystem>(true).Where(ps => ps.gameObject.tag != "IgnoreDayCycle" && !this._particleSystems.Contains(ps)).ToArray();
            if (newParticles.Length > 0)
            {
                DayNightController.AddTintableParticleSystems(newParticles);
                this._particleSystems = this._particleSystems.Concat(newParticles).ToArray();
            }

            var newTrailRenderers = this.GetComponentsInChildren<TrailRenderer>(true).Where(tr => tr.gameObject.tag != "IgnoreDayCycle" && !this._trailRenderers.Contains(tr)).ToArray();
            if (newTrailRenderers.Length > 0)
            {
                DayNightController.AddTrailRenderers(newTrailRenderers);
                this._trailRenderers = this._trailRenderers.Concat(newTrailRenderers).ToArray();
            }
        }
    }
}
