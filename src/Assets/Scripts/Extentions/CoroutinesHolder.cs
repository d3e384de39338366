using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// Runs delayed callbacks on an object that lives across scenes, so they keep running after
    /// the caller is destroyed. The pointer forms store the routine so Stop can cancel it.
    /// </summary>
    public class CoroutinesHolder : MonoSingleton<CoroutinesHolder>
    {
        public void AfterSeconds(float seconds, Action callback)
        {
            StartCoroutine(WaitSeconds(seconds, callback));
        }

        public static void AfterSeconds(ref IEnumerator pointer, float seconds, Action callback)
        {
            pointer = WaitSeconds(seconds, callback);
            Instance.StartCoroutine(pointer);
        }

        public static void Stop(ref IEnumerator pointer)
        {
            if (pointer != null)
            {
                Instance.StopCoroutine(pointer);
                pointer = null;
            }
        }

        public void AfterFrames(int frames, Action callback)
        {
            StartCoroutine(WaitFrames(frames, callback));
        }

        public static void NextFrame(Action callback)
        {
            Instance.AfterFrames(1, callback);
        }

        public void AfterNewAnimationComplete(Animator animator, Action callback)
        {
            StartCoroutine(WaitAnimation(animator, 1f, callback));
        }

        public static void AfterNewAnimationComplete(Animator animator, float normalizedTime, Action callback)
        {
            Instance.StartCoroutine(WaitAnimation(animator, normalizedTime, callback));
        }

        public static void AfterNewAnimationComplete(ref IEnumerator pointer, Animator animator, Action callback)
        {
            pointer = WaitAnimation(animator, 1f, callback);
            Instance.StartCoroutine(pointer);
        }

        private static IEnumerator WaitSeconds(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }

        private static IEnumerator WaitFrames(int frames, Action callback)
        {
            for (var i = 0; i < frames; i++)
            {
                yield return null;
            }
            callback();
        }

        /// <summary>
        /// The state just started is entered on the next frame; then this waits until it has played
        /// to normalizedTime (1 = its whole length).
        /// </summary>
        private static IEnumerator WaitAnimation(Animator animator, float normalizedTime, Action callback)
        {
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < normalizedTime)
            {
                yield return null;
            }
            callback();
        }
    }
}
