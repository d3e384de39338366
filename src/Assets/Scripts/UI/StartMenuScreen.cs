using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The start menu; IsShown follows whether it is active.
    /// </summary>
    public class StartMenuScreen : MonoBehaviour
    {
        public static bool IsShown { get; private set; }

        private void OnEnable()
        {
            IsShown = true;
        }

        private void OnDisable()
        {
            IsShown = false;
        }
    }
}
