/*
 * Shows a dialog and keeps the caller's callback until it answers. Display stores the callback and
 * activates the object with its Show animation. The close button, bound only while the object is
 * enabled, calls Close. Close plays Hide, deactivates the object when that ends, and answers
 * false.
 */
using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// A dialog that answers its caller: subclasses confirm with Callback(true); closing it answers
    /// false.
    /// </summary>
    public abstract class DialogWindow : MonoBehaviour
    {
        [SerializeField]
        private ButtonComponent _closeButton;

        [SerializeField]
        private Animator _animator;

        /// <summary>
        /// The running hide coroutine, kept so Display can stop it.
        /// </summary>
        private IEnumerator _hideCoroutinePointer;

        protected Action<bool> Callback { get; private set; }

        protected virtual void OnEnable()
        {
            _closeButton.Click += CloseButtonOnClick;
        }

        protected virtual void OnDisable()
        {
            _closeButton.Click -= CloseButtonOnClick;
        }

        public void Display(Action<bool> callback)
        {
            Callback = callback;
            // A dialog reopened during its Hide animation is not switched off when that animation
            // ends.
            CoroutinesHolder.Stop(ref _hideCoroutinePointer);
            gameObject.SetActive(true);

            if (_animator != null)
            {
                // Layer -1 and time 0 restart Show from its beginning, even if the dialog is
                // reopened mid-animation.
                _animator.Play("Show", -1, 0);
            }
        }

        /// <summary>
        /// Hides the dialog with its animation and answers false.
        /// </summary>
        protected void Close()
        {
            if (_animator != null)
            {
                _animator.Play("Hide", -1, 0);
                CoroutinesHolder.AfterNewAnimationComplete(ref _hideCoroutinePointer, _animator, () => gameObject.SetActive(false));
            }
            else
            {
                gameObject.SetActive(false);
            }

            // The caller gets false at once, before the Hide animation has finished.
            Callback.SafeInvoke(false);
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Close();
        }
    }
}
