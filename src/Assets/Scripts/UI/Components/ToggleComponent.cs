/*
 * A clickable toggle whose on/off value lives in an observable State and is mirrored into the
 * Animator's "IsOn" bool. State is created lazily from the serialized _isOn, so that field is the
 * initial value. Awake links State changes to the animator, OnEnable resyncs it, and each click
 * flips State and plays the click sound.
 */
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    [RequireComponent(typeof(Animator))]
    public class ToggleComponent : DisplayableComponent, IPointerClickHandler
    {
        [SerializeField]
        private bool _isOn;

        private Animator _animator;

        private Observable<bool> _state;

        public Observable<bool> State
        {
            get { return _state ?? (_state = new Observable<bool>(_isOn)); }
        }

        protected virtual void Awake()
        {
            _animator = GetComponent<Animator>();
            State.Changed += StateOnChanged;
        }

        private void StateOnChanged(bool flag)
        {
            _animator.SetBool("IsOn", flag);
        }

        private void OnEnable()
        {
            _animator.SetBool("IsOn", State.Value);
        }

        protected virtual void SwitchState()
        {
            State.Value = !State.Value;
            UiAudioManager.Instance.PlayButtonClick();
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            SwitchState();
        }
    }
}
