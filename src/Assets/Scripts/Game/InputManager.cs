using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Reads the touches each frame and reports each one that begins with the objects under it
    /// (none: empty space); a hard press is also reported as a force touch.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>Share of the maximum pressure from which a press counts as a force touch.</summary>
        private const float ForceTouchPressure = 0.8f;

        private readonly List<RaycastResult> _raycastResults = new List<RaycastResult>();

        public static event Action<GameObject[]> TouchStarted;

        public static event Action<GameObject[]> ForceTouchReceived;

        private void Update()
        {
            for (var i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }

                EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = touch.position }, _raycastResults);
                var touchedObjects = _raycastResults.Select(r => r.gameObject).ToArray();

                TouchStarted.SafeInvoke(touchedObjects);
                if (touch.pressure >= touch.maximumPossiblePressure * ForceTouchPressure)
                {
                    ForceTouchReceived.SafeInvoke(touchedObjects);
                }
            }
        }
    }
}
