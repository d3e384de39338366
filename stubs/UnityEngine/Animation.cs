// Stand-in for the engine's Animator: there are no animation clips, so Play keeps the state and its
// time, which runs on each frame by speed while the animator is enabled and shown; a state lasts one
// second unless a length is set for it. Bool parameters are reset when the object is disabled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; private set; }

        public float length { get; private set; }

    }

    public class Animator : Behaviour
    {
        private static readonly List<Animator> _all = new List<Animator>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _lengths = new Dictionary<string, float>();
        private string _state;
        private float _stateTime;

        public Animator()
        {
            _all.Add(this);
        }

        public float speed { get; set; } = 1f;

        /// <summary>The state last played (null before any), so a screen can show it.</summary>
        public string CurrentState
        {
            get { return _state; }
        }

        private float LengthOf(string state)
        {
            float length;
            return state != null && _lengths.TryGetValue(state, out length) ? length : 1f;
        }

        /// <summary>Starts the state unless it is already playing.</summary>
        public void Play(string stateName)
        {
            if (_state == stateName)
            {
                return;
            }
            _state = stateName;
            _stateTime = 0f;
        }

        /// <summary>Starts the state at the given normalized time (a negative time keeps the current one).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (_state != stateName || normalizedTime >= 0)
            {
                _stateTime = normalizedTime >= 0 ? normalizedTime * LengthOf(stateName) : 0f;
            }
            _state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var length = LengthOf(_state);
            return new AnimatorStateInfo(_state, length > 0 ? _stateTime / length : 1f, length);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        internal void ResetParameters()
        {
            _bools.Clear();
        }

        internal static void TickAll(float deltaTime)
        {
            _all.RemoveAll(a => a.IsDestroyed);
            foreach (var animator in _all.ToArray())
            {
                if (animator._state != null && animator.enabled && animator.gameObject != null && animator.gameObject.activeInHierarchy)
                {
                    animator._stateTime += deltaTime * animator.speed;
                }
            }
        }
    }
}
