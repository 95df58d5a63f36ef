// Stand-in for the Anti-Cheat Toolkit's ObscuredULong: a ulong kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredULong : IEquatable<ObscuredULong>
    {
        private static ulong cryptoKey = 0xC4A1E8372B5F906DUL;

        private ulong currentCryptoKey;
        private ulong hiddenValue;

        private ObscuredULong(ulong value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(ulong newKey)
        {
            cryptoKey = newKey;
        }

        private static ulong Encrypt(ulong value, ulong key)
        {
            return value ^ key;
        }

        private static ulong Decrypt(ulong hidden, ulong key)
        {
            return hidden ^ key;
        }

        private ulong Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredULong(ulong value)
        {
            return new ObscuredULong(value);
        }

        public static implicit operator ulong(ObscuredULong value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredULong other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredULong && Equals((ObscuredULong)obj);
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
