using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Runs CloseMethod on the device's back key. Only the most recently enabled handler takes the
    /// key, so an open window's handler wins over the ones below it.
    /// </summary>
    public class BackButtonHandler : MonoBehaviour
    {
        private static readonly List<BackButtonHandler> EnabledHandlers = new List<BackButtonHandler>();

        private static int _handledFrame = -1;

        public Action CloseMethod { private get; set; }

        private void OnEnable()
        {
            EnabledHandlers.Add(this);
        }

        private void OnDisable()
        {
            EnabledHandlers.Remove(this);
        }

        private void Update()
        {
            // One press is handled once, even if the handler it closes gives the key to another.
            if (Input.GetKeyDown(KeyCode.Escape) && _handledFrame != Time.frameCount
                && EnabledHandlers[EnabledHandlers.Count - 1] == this)
            {
                _handledFrame = Time.frameCount;
                CloseMethod.SafeInvoke();
            }
        }
    }
}
