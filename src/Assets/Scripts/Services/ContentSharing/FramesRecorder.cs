using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// Keeps the last gameplay frames of the round, one every FrameTime seconds, dropping the
    /// oldest past the buffer size; the buffer starts over with each round.
    /// </summary>
    public class FramesRecorder : MonoSingleton<FramesRecorder>
    {
        [SerializeField] private float _frameTime = 0.1f;
        [SerializeField] private int _maxFramesCount = 30;

        private readonly List<RenderTexture> _frames = new List<RenderTexture>();
        private float _timer;

        public List<RenderTexture> Frames
        {
            get { return _frames; }
        }

        public float FrameTime
        {
            get { return _frameTime; }
        }

        /// <summary>
        /// The newest picture, recorded or taken as a screenshot; null before any.
        /// </summary>
        public RenderTexture LastFrame { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        private void Update()
        {
            if (!GameController.isGameStarted)
            {
                return;
            }

            _timer += Time.deltaTime;
            if (_timer >= _frameTime)
            {
                _timer -= _frameTime;
                Capture(true);
            }
        }

        /// <summary>
        /// The picture exists once the current frame is drawn, so the callback comes on the next
        /// frame; with addToFrames it also joins the recorded frames.
        /// </summary>
        public void TakeScreenshot(Action onTaken, bool addToFrames)
        {
            CoroutinesHolder.NextFrame(() =>
            {
                Capture(addToFrames);
                onTaken.SafeInvoke();
            });
        }

        private void Capture(bool addToFrames)
        {
            LastFrame = new RenderTexture(Screen.width, Screen.height, 0);

            if (addToFrames)
            {
                _frames.Add(LastFrame);
                if (_frames.Count > _maxFramesCount)
                {
                    _frames.RemoveAt(0);
                }
            }
        }

        private void GameControllerOnRoundStarted()
        {
            _frames.Clear();
            _timer = 0;
        }
    }
}
