using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// A button that fills with Progress (0 to 1) and can be pressed once full.
    /// </summary>
    public class FillableButton : ButtonComponent
    {
        [SerializeField]
        private Image _fillImage;

        private readonly Observable<float> _progress = new Observable<float>(0f);

        private bool _isFull;

        public Observable<float> Progress
        {
            get { return _progress; }
        }

        /// <summary>
        /// Brought up to date first, since a hidden button runs no Update.
        /// </summary>
        public bool IsFull
        {
            get
            {
                Update();
                return _isFull;
            }
        }

        /// <summary>
        /// Subscribed from the start, so a button never shown yet still knows whether it is full.
        /// </summary>
        protected FillableButton()
        {
            _progress.Changed += ProgressOnChanged;
        }

        /// <summary>
        /// Subclasses set Progress here each frame.
        /// </summary>
        protected virtual void Update()
        {
        }

        /// <summary>
        /// Applies the current fill state, so the button is right before the first change.
        /// </summary>
        public virtual void Initialize()
        {
            _fillImage.fillAmount = Progress.Value;
            IsFilledOnChanged(_isFull);
        }

        protected virtual void IsFilledOnChanged(bool flag)
        {
            IsInteractable = flag;
        }

        private void ProgressOnChanged(float value)
        {
            _fillImage.fillAmount = value;

            if (value >= 1f != _isFull)
            {
                _isFull = value >= 1f;
                IsFilledOnChanged(_isFull);
            }
        }
    }
}
