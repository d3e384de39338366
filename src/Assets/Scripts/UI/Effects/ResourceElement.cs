/*
 * A resource icon that flies to its counter and credits its amount on arrival. It starts disabled,
 * so Update does not run until Initialize supplies the type, target, amount and start time. Each
 * frame it steps toward the target. Within 25 units it adds the amount to the matching GameData
 * resource, raises Arrived, plays a light haptic and destroys itself.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Effects
{
    [RequireComponent(typeof(RectTransform))]
    public class ResourceElement : MonoBehaviour
    {
        [SerializeField]
        private AnimationCurve _speedCurve;

        private RectTransform _targetRectTransform;
        private RectTransform _rectTransform;
        private float _startTimestamp;
        private ResourceType _resourceType;
        private int _actualResourceValue;

        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        public ResourceType ResourceType
        {
            get { return _resourceType; }
        }

        public int ResourceAmount
        {
            get { return _actualResourceValue; }
        }

        public event Action<ResourceElement, int> Arrived;

        public void Initialize(ResourceType resourceType, RectTransform target, int actualResourceValue)
        {
            _actualResourceValue = actualResourceValue;
            _targetRectTransform = target;
            _startTimestamp = Time.unscaledTime;
            _resourceType = resourceType;
            enabled = true;
        }

        private void Awake()
        {
            // Keeps Update from reading the still-unset target before Initialize runs.
            enabled = false;
            _rectTransform = GetComponent<RectTransform>();
            
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        }

        private void Update()
        {
            Vector3 movingVector = _targetRectTransform.position - _rectTransform.position;
            // The step is the speed curve evaluated at the unscaled time since Initialize, capped
            // at the remaining distance so it never overshoots. With 100 units left and a curve
            // value of 30 it moves 30; with 20 left it moves 20.
            _rectTransform.position +=
                movingVector.normalized * Mathf.Min(movingVector.magnitude, _speedCurve.Evaluate(Time.unscaledTime - _startTimestamp));

            if ((_rectTransform.position - _targetRectTransform.position).magnitude < 25)
            {
                switch (_resourceType)
                {
                    case ResourceType.Coins:
                        // Coins also go through UIController.AddCoin in addition to the resource
                        // value.
                        UIController.AddCoin(_actualResourceValue);
                        GameData.Resources.Coins.Value += _actualResourceValue;
                        break;
                    case ResourceType.Crowns:
                        GameData.Resources.Crowns.Value += _actualResourceValue;
                        break;
                    case ResourceType.Stars:
                        GameData.Resources.Stars.Value += _actualResourceValue;
                        break;
                    // An unknown type is logged, and the element is destroyed without crediting
                    // anything or raising Arrived.
                    default:
                        Debug.LogError("Unexpected resource type: " + _resourceType);
                        Destroy(gameObject);
                        return;
                }

                Arrived.SafeInvoke(this, _actualResourceValue);

                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                Destroy(gameObject);
            }
        }
    }
}
