// Stand-in for the engine's art and sound: there is no renderer or mixer, so sprites, textures, clips,
// materials, renderers, particles, curves, gradients and audio sources are data holders that keep
// what is set, so a tint or a state can be read back. Missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            // The depth argument is dropped here, while the engine's RenderTexture keeps it as the
            // bit depth of its depth buffer.
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
            foreach (var pair in source._floats)
            {
                _floats[pair.Key] = pair.Value;
            }
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }

        public Color GetColor(int nameID)
        {
            Color value;
            return _colors.TryGetValue(nameID, out value) ? value : Color.clear;
        }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float value;
            return _floats.TryGetValue(nameID, out value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_SharedMaterial;

        private Material _instance;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        /// <summary>The renderer's own copy of its material, made on first read.</summary>
        public Material material
        {
            // This property has only a getter here, while the engine's material can also be
            // assigned.
            get
            {
                if (_instance == null)
                {
                    _instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    _instance.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default") + " (Instance)";
                    m_SharedMaterial = _instance;
                }
                return _instance;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField]
        private Gradient m_ColorGradient = new Gradient();

        public Gradient colorGradient
        {
            get { return m_ColorGradient; }
            set { m_ColorGradient = value; }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Evaluates by straight lines between its keys; before the first and after the last key it holds their value.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }
            var sorted = keys.OrderBy(k => k.time).ToArray();
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            for (var i = 1; i < sorted.Length; i++)
            {
                if (time <= sorted[i].time)
                {
                    var a = sorted[i - 1];
                    var b = sorted[i];
                    // Straight lines only: the engine blends between keys along each key's in and
                    // out tangents, which this Keyframe lacks, so eased curves give other values
                    // here. For example, keys (0, 0) and (2, 10) evaluated at 0.5 give 0 + 10 ×
                    // 0.5 / 2 = 2.5.
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return sorted[sorted.Length - 1].value;
        }
    }

    public enum GradientMode
    {
        Blend,
        Fixed
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField]
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        [SerializeField]
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        [SerializeField]
        private GradientMode m_Mode;

        public GradientColorKey[] colorKeys
        {
            get { return m_ColorKeys; }
            set { m_ColorKeys = value; }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return m_AlphaKeys; }
            set { m_AlphaKeys = value; }
        }

        public GradientMode mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = colorKeys;
            m_AlphaKeys = alphaKeys;
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField]
        private Color m_StartColor = Color.white;

        [SerializeField]
        private float m_EmissionRate = 10f;

        public struct MinMaxGradient
        {
            private readonly Color _color;

            public MinMaxGradient(Color color)
            {
                _color = color;
            }

            public Color color
            {
                get { return _color; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>Writes go through to the particle system, as the engine's module structs do.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            /// <summary>
            /// Only startColor exists here. The engine's MainModule has many more settings, and its
            /// MinMaxGradient can also hold two colours or gradients, where this one holds a single
            /// colour.
            /// </summary>
            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system.m_StartColor); }
                set { _system.m_StartColor = value.color; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        [Obsolete("emissionRate property is deprecated. Use emission.rateOverTime instead.")]
        public float emissionRate
        {
            get { return m_EmissionRate; }
            set { m_EmissionRate = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>The clips played, in order, so a sound can be read back.</summary>
        public List<AudioClip> Played { get; } = new List<AudioClip>();

        public void Play()
        {
            // isPlaying stays true until Stop, even for a clip that does not loop, because nothing
            // here ends playback; in the engine it turns false once the clip finishes.
            isPlaying = true;
            Played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Played.Add(oneShot);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
