// Stand-in for the Anti-Cheat Toolkit's ObscuredUInt: a uint kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>
    {
        private static uint cryptoKey = 0x9C4E2D13u;

        private uint currentCryptoKey;
        private uint hiddenValue;

        private ObscuredUInt(uint value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(uint newKey)
        {
            cryptoKey = newKey;
        }

        private static uint Encrypt(uint value, uint key)
        {
            return value ^ key;
        }

        private static uint Decrypt(uint hidden, uint key)
        {
            return hidden ^ key;
        }

        private uint Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredUInt(uint value)
        {
            return new ObscuredUInt(value);
        }

        public static implicit operator uint(ObscuredUInt value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredUInt other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredUInt && Equals((ObscuredUInt)obj);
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
