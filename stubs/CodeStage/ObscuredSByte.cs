// Stand-in for the Anti-Cheat Toolkit's ObscuredSByte: a sbyte kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredSByte : IEquatable<ObscuredSByte>
    {
        private static sbyte cryptoKey = 0x4D;

        private sbyte currentCryptoKey;
        private sbyte hiddenValue;

        private ObscuredSByte(sbyte value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(sbyte newKey)
        {
            cryptoKey = newKey;
        }

        private static sbyte Encrypt(sbyte value, sbyte key)
        {
            return (sbyte)(value ^ key);
        }

        private static sbyte Decrypt(sbyte hidden, sbyte key)
        {
            return (sbyte)(hidden ^ key);
        }

        private sbyte Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredSByte(sbyte value)
        {
            return new ObscuredSByte(value);
        }

        public static implicit operator sbyte(ObscuredSByte value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredSByte other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredSByte && Equals((ObscuredSByte)obj);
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
