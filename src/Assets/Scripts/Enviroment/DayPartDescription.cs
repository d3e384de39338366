/*
 * Holds the settings for one part of the day cycle as edited in the Unity inspector. These are the
 * sky and sprite colours this part blends toward, curves that DayNightController samples at the
 * part's normalized time from 0 to 1, and the part's length in seconds.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Enviroment
{
    [Serializable]
    public class DayPartDescription
    {
        [SerializeField] private Color _skyColor;
        [SerializeField] private Color _skyBottomColor;
        [SerializeField] private Color _spritesColor;
        [SerializeField] private AnimationCurve _trailEffectCurve;
        [SerializeField] private AnimationCurve _particlesEffectCurve;
        [SerializeField] private AnimationCurve _colorEffectCurve;
        [SerializeField] private AnimationCurve _gradientOffset;
        /// <summary>
        /// The controller's Update divides elapsed time by this value, so it should be above zero.
        /// </summary>
        [SerializeField] private float _length;

        public Color SkyColor { get { return this._skyColor; } }

        public Color SkyBottomColor { get { return this._skyBottomColor; } }

        public Color SpritesColor { get { return this._spritesColor; } }

        public AnimationCurve ParticlesEffectCurve { get { return this._particlesEffectCurve; } }

        public AnimationCurve TrailEffectCurve { get { return this._trailEffectCurve; } }

        public AnimationCurve ColorEffectCurve { get { return this._colorEffectCurve; } }

        public AnimationCurve GradientOffset { get { return this._gradientOffset; } }

        public float Length { get { return this._length; } }
    }
}
