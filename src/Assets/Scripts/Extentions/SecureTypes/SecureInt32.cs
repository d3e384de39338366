/*
 * Stores an int as the XOR of the value with a per-instance random key and decrypts it on every
 * read. Each int-to-SecureInt32 conversion draws a fresh key. Because of that, the same number can
 * be stored differently. All comparison, equality, hashing and printing go through the decrypted
 * value, so the key never affects results.
 */
using System;

namespace Assets.Scripts.Extentions.SecureTypes
{
    /// <summary>
    /// An int kept in memory XOR-ed with a random key, so it cannot be found and edited as plain
    /// memory. The default value is 0.
    /// </summary>
    public struct SecureInt32 : IEquatable<SecureInt32>
    {
        private static readonly System.Random Keys = new System.Random();

        private readonly int _key;
        private readonly int _encrypted;

        private SecureInt32(int value)
        {
            // Each new instance draws its own key from the shared generator.
            _key = Keys.Next();
            _encrypted = value ^ _key;
        }

        private int Decrypted
        {
            // XOR undoes itself: value 5 with key 3 stores 6, and 6 ^ 3 gives back 5.
            get { return _encrypted ^ _key; }
        }

        public static implicit operator SecureInt32(int value)
        {
            return new SecureInt32(value);
        }

        public static implicit operator int(SecureInt32 value)
        {
            return value.Decrypted;
        }

        /// <summary>
        /// Compares values, not stored bits, so two instances holding 7 under different keys are
        /// equal. An Observable of this type fires no event when the same number is written again.
        /// </summary>
        public static bool operator ==(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted == b.Decrypted;
        }

        public static bool operator !=(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted != b.Decrypted;
        }

        public static bool operator <(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted < b.Decrypted;
        }

        public static bool operator >(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted > b.Decrypted;
        }

        public static bool operator <=(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted <= b.Decrypted;
        }

        public static bool operator >=(SecureInt32 a, SecureInt32 b)
        {
            return a.Decrypted >= b.Decrypted;
        }

        public bool Equals(SecureInt32 other)
        {
            return Decrypted == other.Decrypted;
        }

        public override bool Equals(object obj)
        {
            return obj is SecureInt32 && Equals((SecureInt32)obj);
        }

        /// <summary>
        /// Hashing the decrypted value keeps equal instances at equal hashes, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Decrypted;
        }

        public override string ToString()
        {
            return Decrypted.ToString();
        }
    }
}
