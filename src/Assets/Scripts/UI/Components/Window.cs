/*
 * The base class for animated windows. Show activates the object, cancels any pending deactivation
 * from an earlier animated Hide, and plays "Show". Hide either deactivates at once, or plays
 * "Hide" and deactivates after that animation ends; it raises Closed in both cases. The close
 * button triggers the animated hide.
 */
using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    public abstract class Window : MonoBehaviour
    {
        public event Action<Window> Closed;

        [SerializeField]
        private ButtonComponent _closeButton;
        protected ButtonComponent CloseButton { get { return _closeButton; } }

        [SerializeField]
        private Animator _windowAnimator;

        private IEnumerator _hideWindowCoroutinePointer;

        protected virtual void Awake()
        {
            _closeButton.Click += OnCloseClick;
        }

        protected virtual void OnDestroy()
        {
            _closeButton.Click -= OnCloseClick;
        }

        /// <summary>
        /// 
        /// 1、设置为可用，显示
        /// 2、停止之前所有的窗口动画
        /// </summary>
        public virtual void Show()
        {
            gameObject.SetActive(true);

            // Without this, a hide started just before would deactivate the window after it had
            // been shown again.
            CoroutinesHolder.Stop(ref _hideWindowCoroutinePointer);

            if (_windowAnimator != null)
            {
                _windowAnimator.Play("Show");
            }
        }

        /// <summary>
        /// 
        /// 还是同样的，如果退出方式是马上退出，则设置为不可用
        /// 如果退出方式是播放退出动画，在动画播放完成之后设置为不可用
        /// </summary>
        public virtual void Hide(bool immediately)
        {
            // Without an animator there is nothing to wait for, so hiding is always immediate.
            immediately = immediately || _windowAnimator == null;

            if (immediately)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _windowAnimator.Play("Hide");

                CoroutinesHolder.AfterNewAnimationComplete(ref _hideWindowCoroutinePointer, _windowAnimator, () =>
                {
                    gameObject.SetActive(false);
                });
            }

            // Closed fires right away, before an animated hide has finished.
            Closed.SafeInvoke(this);
        }

        protected virtual void OnCloseClick(ButtonComponent buttonComponent)
        {
            Hide(false);
        }
    }
}
