/*
 * Runs the day-night cycle for the current world. Each frame, Update advances time through the
 * world's ordered day parts. It blends the sky colours and a sprite tint from the previous part's
 * colours toward the current part's, writes the sky material, and tints every registered sprite,
 * particle system and trail. Other components feed it through the static Add and Remove methods,
 * which act on the singleton instance's collections.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enviroment;
using Assets.Scripts.Extentions;
using UnityEngine;

public class DayNightController : MonoSingleton<DayNightController>
{
    [SerializeField]
    private SpriteRenderer _skyBackground;

    [SerializeField]
    private Color _starsColor;

    [SerializeField]
    private AnimationCurve _starsAppearanceAlpha;

    [SerializeField]
    private AnimationCurve _starsDisappearanceAlpha;

    [SerializeField]
    private AnimationCurve _cloudsAppearanceAlpha;

    [SerializeField]
    private AnimationCurve _cloudsDisappearanceAlpha;

    [SerializeField]
    private AnimationCurve _nightBaloonsAppearanceAlpha;

    [SerializeField]
    private AnimationCurve _nightBaloonsDisappearanceAlpha;

    /// <summary>
    /// Indexed by the current world's enum value cast to int, so the entries must follow that
    /// enum's order.
    /// </summary>
    [SerializeField]
    private DayData[] _daysData;

    [SerializeField]
    [Header("Test mode")]
    private bool _isTestModeEnabled;

    [SerializeField]
    private int _dayPartIndex;

    [SerializeField]
    [Range(0f, 1f)]
    private float _dayPartTime;

    private readonly List<SpriteRenderer> _nightBaloons = new List<SpriteRenderer>();
    private readonly List<SpriteRenderer> _tintableSpriteRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Each particle system and trail maps to the colour it had when registered, which is the base
    /// the tint is blended from every frame.
    /// </summary>
    private readonly Dictionary<ParticleSystem, Color> _tintableParticleSystems = new Dictionary<ParticleSystem, Color>();
    private readonly Dictionary<TrailRenderer, Color> _tintableTrailRenderers = new Dictionary<TrailRenderer, Color>();
    private Material _skyMaterial;

    private float _elapsedTime;

    /// <summary>
    /// Colours the finished part reached; they are the start points for blending toward the current
    /// part's targets.
    /// </summary>
    private Color _previousSkyColor;
    private Color _previousSkyBottomColor;
    private Color _previousSpritesColor;
    private Color _currentSkyColor;
    private Color _currentSkyBottomColor;
    private Color _currentSpritesColor;

    private int _skyMaterialBaseColorPropertyId;
    private int _skyMaterialTargetColorPropertyId;
    private int _skyMaterialStarsColorPropertyId;
    private int _skyMaterialGradientOffsetPropertyId;

    private int _currentDayPartIndex;

    /// <summary>
    /// Read on every access, so a change of world switches the part list in the next frame.
    /// </summary>
    private DayPartDescription[] DayPartDescriptions
    {
        get
        {
            return this._daysData[(int)MonoSingleton<LevelController>.Instance.CurrentWorld].DayPartDescriptions;
        }
    }

    private DayPartDescription CurrentDayPart
    {
        get
        {
            return this.DayPartDescriptions[this._currentDayPartIndex];
        }
    }

    private void Start()
    {
        this._skyMaterial = this._skyBackground.material;
        this._skyMaterialBaseColorPropertyId = Shader.PropertyToID("_BaseColor");
        this._skyMaterialTargetColorPropertyId = Shader.PropertyToID("_TargetColor");
        this._skyMaterialStarsColorPropertyId = Shader.PropertyToID("_StarsColor");
        this._skyMaterialGradientOffsetPropertyId = Shader.PropertyToID("_GradientOffset");
        
        // The index starts at 0, so these lines copy part 0's colours. SetupNextDayPart then makes
        // them the previous colours and moves to part 1, so the first blend runs from part 0
        // toward part 1.
        this._currentSkyColor = this.CurrentDayPart.SkyColor;
        this._currentSkyBottomColor = this.CurrentDayPart.SkyBottomColor;
        this._currentSpritesColor = this.CurrentDayPart.SpritesColor;

        this.SetupNextDayPart();

        // Starts a quarter of the way into part 1. With a 40-second part, elapsed time is 10 and
        // normalized time is 0.25.
        this._elapsedTime = this.CurrentDayPart.Length / 4f;
    }

    private void SetupNextDayPart()
    {
        // Saves the colours reached so far as the blend start for the next part, then advances the
        // index, wrapping to 0 after the last part.
        this._previousSkyColor = this._currentSkyColor;
        this._previousSkyBottomColor = this._currentSkyBottomColor;
        this._previousSpritesColor = this._currentSpritesColor;

        this._currentDayPartIndex++;
        if (this._currentDayPartIndex >= this.DayPartDescriptions.Length)
        {
            this._currentDayPartIndex = 0;
        }
    }

    private void Update()
    {
        this._elapsedTime += Time.deltaTime;

        var normalizedTime = this._elapsedTime / this.CurrentDayPart.Length;
        // Only one part is skipped per frame; a frame longer than a part leaves normalizedTime above 1 until
        // later frames catch up.
        if (normalizedTime > 1f)
        {
            // Keeps the overshoot. With a 60-second part, 59.5 seconds elapsed and a 1-second
            // frame, elapsed time becomes 0.5 and normalized time about 0.008 in the next part.
            // Exactly 1 does not advance, because the test is strictly greater than 1.
            this._elapsedTime -= this.CurrentDayPart.Length;
            normalizedTime--;
            
            this.SetupNextDayPart();
        }
        
        var colorEffectValue = this.CurrentDayPart.ColorEffectCurve.Evaluate(normalizedTime);
        this._currentSkyColor = Color.Lerp(this._previousSkyColor, this.CurrentDayPart.SkyColor, colorEffectValue);
        this._currentSkyBottomColor = Color.Lerp(this._previousSkyBottomColor, this.CurrentDayPart.SkyBottomColor, colorEffectValue);
        this._currentSpritesColor = Color.Lerp(this._previousSpritesColor, this.CurrentDayPart.SpritesColor, colorEffectValue);
        // The volcano world always uses the static volcano colour for sprites, whatever the cycle computes.
        var currentSpritesColor = MonoSingleton<LevelController>.Instance.CurrentWorld == Assets.Scripts.Game.WorldName.Volcano ? GameController.VolcanoColorStatic : this._currentSpritesColor;

        this._skyMaterial.SetColor(this._skyMaterialTargetColorPropertyId, this._currentSkyColor);
        this._skyMaterial.SetColor(this._skyMaterialBaseColorPropertyId, this._currentSkyBottomColor);

        this._skyMaterial.SetFloat(this._skyMaterialGradientOffsetPropertyId, this.CurrentDayPart.GradientOffset.Evaluate(normalizedTime));

        for (var i = 0; i < this._tintableSpriteRenderers.Count; i++)
        {
            // Destroyed renderers compare equal to null in Unity and are skipped, though they stay
            // in the list until removed.
            if (this._tintableSpriteRenderers[i] == null)
            {
                continue;
            }

            // Partly transparent sprites keep their own alpha; fully opaque sprites take the
            // tint's alpha as well.
            this._tintableSpriteRenderers[i].color =
                this._tintableSpriteRenderers[i].color.a < 1f ? new Color(currentSpritesColor.r, currentSpritesColor.g, currentSpritesColor.b, this._tintableSpriteRenderers[i].color.a) : currentSpritesColor;
        }

        var particlesEff = this.CurrentDayPart.ParticlesEffectCurve.Evaluate(normalizedTime);
        foreach (var keyValue in this._tintableParticleSystems)
        {
            if (keyValue.Key == null)
            {
                continue;
            }

            var main = keyValue.Key.main;
            // The curve sets how far each system's start colour moves from its saved base toward
            // the tint: 0 keeps the base and 1 gives the full tint.
            main.startColor = Color.Lerp(keyValue.Value, currentSpritesColor, particlesEff);
        }

        var trailEff = this.CurrentDayPart.TrailEffectCurve.Evaluate(normalizedTime);
        foreach (var keyValue in this._tintableTrailRenderers)
        {
            if (keyValue.Key == null)
            {
                continue;
            }

            var color = Color.Lerp(keyValue.Value, currentSpritesColor, trailEff);

            // The trail's gradient is replaced with two keys of one colour, keeping its alpha keys
            // and blend mode, so the trail shows a single tinted colour with its original fade.
            var newColorGradient = new Gradient();
            newColorGradient.SetKeys(new[] { new GradientColorKey(color, 0f), new GradientColorKey(color, 1f) }, keyValue.Key.colorGradient.alphaKeys);
            newColorGradient.mode = keyValue.Key.colorGradient.mode;
            keyValue.Key.colorGradient = newColorGradient;
        }

        // Parts that match none of the branches below keep full clouds and hidden balloons. Star
        // colour is written only in the first and last parts, so it keeps the last value set.
        float nightObjectsAlpha = 0f;
        float cloudsAlpha = 1f;

        // Part 0 fades stars and balloons out and hides clouds; part 1 fades clouds in; the
        // second-to-last part fades them out; the last part fades stars and balloons in. With
        // fewer than four parts the cases overlap and the first matching branch wins, so with
        // three parts index 1 uses the cloud appearance curve.
        if (this._currentDayPartIndex == 0)
        {
            this._skyMaterial.SetColor(this._skyMaterialStarsColorPropertyId, new Color(this._starsColor.r, this._starsColor.g, this._starsColor.b, this._starsDisappearanceAlpha.Evaluate(normalizedTime)));
            cloudsAlpha = 0f;

            nightObjectsAlpha = this._nightBaloonsDisappearanceAlpha.Evaluate(normalizedTime);
        }
        else if (this._currentDayPartIndex == 1)
        {
            cloudsAlpha = this._cloudsAppearanceAlpha.Evaluate(normalizedTime);
        }
        else if (this._currentDayPartIndex == this.DayPartDescriptions.Length - 2)
        {
            cloudsAlpha = this._cloudsDisappearanceAlpha.Evaluate(normalizedTime);
        }
        else if (this._currentDayPartIndex == this.DayPartDescriptions.Length - 1)
        {
            this._skyMaterial.SetColor(this._skyMaterialStarsColorPropertyId, new Color(this._starsColor.r, this._starsColor.g, this._starsColor.b, this._starsAppearanceAlpha.Evaluate(normalizedTime)));
            cloudsAlpha = 0f;

            nightObjectsAlpha = this._nightBaloonsAppearanceAlpha.Evaluate(normalizedTime);
        }

        for (var i = 0; i < this._nightBaloons.Count; i++)
        {
            // Only alpha changes; each balloon keeps its own colour channels.
            this._nightBaloons[i].color = new Color(this._nightBaloons[i].color.r, this._nightBaloons[i].color.g, this._nightBaloons[i].color.b, nightObjectsAlpha);
        }

        // Every cloud in the level's cloud list gets the same alpha each frame.
        for (var i = 0; i < MonoSingleton<LevelController>.Instance.CloudController.CloudList.Count; i++)
        {
            MonoSingleton<LevelController>.Instance.CloudController.CloudList[i].Alpha = cloudsAlpha;
        }
    }

    public static void AddNightBaloonsSpriteRenderers(SpriteRenderer[] spriteRenderers)
    {
        Instance._nightBaloons.AddRange(spriteRenderers);
    }

    public static void RemoveNightBaloonsSpriteRenderers(SpriteRenderer[] spriteRenderers)
    {
        // Walking backward lets RemoveAt run without shifting entries that are still to be
        // checked. Every entry found in the given array is removed, duplicates included.
        for (var i = Instance._nightBaloons.Count - 1; i > -1; i--)
        {
            if (!spriteRenderers.Contains(Instance._nightBaloons[i]))
            {
                continue;
            }

            Instance._nightBaloons.RemoveAt(i);
        }
    }

    public static void AddTintableSpriteRenderers(SpriteRenderer[] spriteRenderers)
    {
        // No duplicate check is made, so callers keep their own record of what they added.
        Instance._tintableSpriteRenderers.AddRange(spriteRenderers);
    }

    public static void RemoveTintableSpriteRenderers(SpriteRenderer[] spriteRenderers)
    {
        for (var i = Instance._tintableSpriteRenderers.Count - 1; i > -1; i--)
        {
            if (!spriteRenderers.Contains(Instance._tintableSpriteRenderers[i]))
            {
                continue;
            }

            Instance._tintableSpriteRenderers.RemoveAt(i);
        }
    }

    public static void AddTintableParticleSystems(ParticleSystem[] particleSystems)
    {
        foreach (var ps in particleSystems)
        {
            // Re-adding overwrites the saved base with the system's present start colour, which
            // may already be tinted.
            Instance._tintableParticleSystems[ps] = ps.main.startColor.color;
        }
    }

    public static void RemoveTintableParticleSystems(ParticleSystem[] particleSystems)
    {
        foreach (var ps in particleSystems)
        {
            Instance._tintableParticleSystems.Remove(ps);
        }
    }

    public static void AddTrailRenderers(TrailRenderer[] trailRenderers)
    {
        foreach (var tr in trailRenderers)
        {
            // Trails without colour keys are not registered, since they have no first key to take
            // as the base colour.
            if (tr.colorGradient.colorKeys.Length > 0)
            {
                Instance._tintableTrailRenderers[tr] = tr.colorGradient.colorKeys[0].color;
            }
        }
    }

    public static void RemoveTrailRenderers(TrailRenderer[] trailRenderers)
    {
        foreach (var tr in trailRenderers)
        {
            Instance._tintableTrailRenderers.Remove(tr);
        }
    }
}
