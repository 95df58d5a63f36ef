// Stand-in for the Anti-Cheat Toolkit's ObscuredBool: a bool kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private static byte cryptoKey = 0xA7;

        private byte currentCryptoKey;
        private byte hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }

        private static byte Encrypt(bool value, byte key)
        {
            return (byte)((value ? 1 : 0) ^ key);
        }

        private static bool Decrypt(byte hidden, byte key)
        {
            return ((hidden ^ key) & 1) == 1;
        }

        private bool Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredBool other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
