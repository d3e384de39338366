/*
 * Holds one value and raises events only on real changes. EqualityComparer<T>.Default decides what
 * counts as equal. Handlers of Changing still read the old value through Value, because the field
 * is written only after Changing returns; Changed then sees the new one.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// A value that reports its changes: writing a different value raises Changing(previous, new),
    /// then Changed(new).
    /// </summary>
    public class Observable<T>
    {
        private T _value;

        public Observable(T initialValue)
        {
            _value = initialValue;
        }

        public event Action<T, T> Changing;

        public event Action<T> Changed;

        public T Value
        {
            get { return _value; }
            set
            {
                // Writing an equal value is a no-op: neither event fires.
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }

                var previous = _value;
                Changing.SafeInvoke(previous, value);
                _value = value;
                Changed.SafeInvoke(value);
            }
        }

        /// <summary>
        /// Lets an Observable stand where a T is expected; converting a null observable throws.
        /// </summary>
        public static implicit operator T(Observable<T> observable)
        {
            return observable.Value;
        }
    }
}
