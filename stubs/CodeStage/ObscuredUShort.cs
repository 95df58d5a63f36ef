// Stand-in for the Anti-Cheat Toolkit's ObscuredUShort: a ushort kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUShort : IEquatable<ObscuredUShort>
    {
        private static ushort cryptoKey = 0x6E21;

        private ushort currentCryptoKey;
        private ushort hiddenValue;

        private ObscuredUShort(ushort value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(ushort newKey)
        {
            cryptoKey = newKey;
        }

        private static ushort Encrypt(ushort value, ushort key)
        {
            return (ushort)(value ^ key);
        }

        private static ushort Decrypt(ushort hidden, ushort key)
        {
            return (ushort)(hidden ^ key);
        }

        private ushort Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredUShort(ushort value)
        {
            return new ObscuredUShort(value);
        }

        public static implicit operator ushort(ObscuredUShort value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredUShort other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredUShort && Equals((ObscuredUShort)obj);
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
