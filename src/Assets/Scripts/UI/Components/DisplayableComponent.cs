using System.Collections;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// A UI element that shows with its "Appearance" animation and hides with "Disappearance"
    /// (deactivated once that has played), when it has an Animator.
    /// </summary>
    public class DisplayableComponent : MonoBehaviour
    {
        private Animator _animator;

        private IEnumerator _hideCoroutinePointer;

        public Animator Animator
        {
            get { return _animator ?? (_animator = GetComponent<Animator>()); }
        }

        public virtual void Show()
        {
            // A hide still waiting for its animation must not deactivate the element shown again.
            CoroutinesHolder.Stop(ref _hideCoroutinePointer);
            gameObject.SetActive(true);

            if (Animator != null)
            {
                Animator.Play("Appearance", -1, 0);
            }
        }

        public void Hide(bool immediately = false)
        {
            CoroutinesHolder.Stop(ref _hideCoroutinePointer);

            if (immediately || Animator == null)
            {
                gameObject.SetActive(false);
                return;
            }

            Animator.Play("Disappearance", -1, 0);
            CoroutinesHolder.AfterNewAnimationComplete(ref _hideCoroutinePointer, Animator, () => gameObject.SetActive(false));
        }
    }
}
