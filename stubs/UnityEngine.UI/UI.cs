// Stand-in for the engine's UI types (UnityEngine.UI and UnityEngine.Events): data holders that keep
// what is set (a sprite, a colour, a slider value clamped to its range), and Button, which calls
// its onClick listeners on a click while it is interactable.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rectangle to the sprite; blank placeholder sprites keep the size.</summary>
        public void SetNativeSize()
        {
            var rectTransform = transform as RectTransform;
            if (rectTransform != null && m_Sprite != null && m_Sprite.rect.width > 0)
            {
                rectTransform.sizeDelta = m_Sprite.rect.size;
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button fires onClick here, while the engine's
            // Button answers only the left button.
            if (isActiveAndEnabled && interactable)
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        /// <summary>Clamped to the range, as the engine does.</summary>
        public float value
        {
            get { return m_Value; }
            // No onValueChanged event is raised when the value changes here, unlike the engine's
            // Slider, which notifies its listeners on each change.
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }

    /// <summary>
    /// An empty class here: none of the engine's ScrollRect members, such as its content, velocity
    /// or normalized position, exist.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField]
        private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100, 100);

        [SerializeField]
        private Vector2 m_Spacing;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
