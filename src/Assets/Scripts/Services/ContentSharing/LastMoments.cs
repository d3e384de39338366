using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// Plays recorded frames as a looping flip-book, frameTime seconds per frame.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class LastMoments : MonoBehaviour
    {
        private readonly List<RenderTexture> _frames = new List<RenderTexture>();
        private Animator _animator;
        private float _frameTime;
        private float _timer;
        private int _frameIndex;

        /// <summary>
        /// The frame on display; the stand-in engine has no texture image to put it on.
        /// </summary>
        public RenderTexture CurrentFrame { get; private set; }

        public void Initialize()
        {
            _animator = GetComponent<Animator>();
            _frames.Clear();
            CurrentFrame = null;
        }

        /// <summary>
        /// The frames are copied, so the recorder's buffer can move on during playback.
        /// </summary>
        public void Show(IList<RenderTexture> frames, float frameTime)
        {
            _frames.Clear();
            _frames.AddRange(frames);
            _frameTime = frameTime;
            _timer = 0;
            _frameIndex = 0;
            CurrentFrame = _frames.Count > 0 ? _frames[0] : null;

            gameObject.SetActive(true);
            _animator.Play("Appearance", -1, 0);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_frames.Count < 2)
            {
                return;
            }

            _timer += Time.deltaTime;
            if (_timer >= _frameTime)
            {
                _timer -= _frameTime;
                _frameIndex = (_frameIndex + 1) % _frames.Count;
                CurrentFrame = _frames[_frameIndex];
            }
        }
    }
}
