// Stand-in for the engine's event system: there is no renderer and no raycast, so the objects under
// a touch are those the host named, and a click goes to the pointer-click handlers of the clicked
// object (or the nearest parent that has one), as the engine's event system would send it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem
    {
        private static readonly EventSystem _current = new EventSystem();

        public static EventSystem current
        {
            get { return _current; }
        }

        /// <summary>The objects under the pointer, topmost first: those the host named for the touch.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(Input.ObjectsAt(eventData.position).Select(g => new RaycastResult { gameObject = g }));
        }

        /// <summary>Not in the engine's API: the host's UI click on an object. Returns false when the
        /// object is not shown or nothing on it or above it handles clicks.</summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<IPointerClickHandler>()
                    .Where(h => !(h is Behaviour) || ((Behaviour)(object)h).enabled)
                    .ToArray();
                if (handlers.Length == 0)
                {
                    continue;
                }
                var eventData = new PointerEventData(current) { pointerPress = t.gameObject };
                foreach (var handler in handlers)
                {
                    handler.OnPointerClick(eventData);
                }
                return true;
            }
            return false;
        }
    }
}
