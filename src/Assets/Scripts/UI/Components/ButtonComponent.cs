using System;
using Assets.Scripts.Extentions;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// A displayable element that raises Click with itself when clicked while interactable.
    /// </summary>
    public class ButtonComponent : DisplayableComponent, IPointerClickHandler
    {
        private bool _isInteractable = true;

        public event Action<ButtonComponent> Click;

        public bool IsInteractable
        {
            get { return _isInteractable; }
            protected set { _isInteractable = value; }
        }

        /// <summary>
        /// Subclasses subscribe their handlers here; the base needs no set-up.
        /// </summary>
        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Drops every handler, so none is called on a destroyed button.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Click = null;
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable)
            {
                Click.SafeInvoke(this);
            }
        }
    }
}
