// Stand-in for the Anti-Cheat Toolkit's ObscuredDouble: a double kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>
    {
        private static long cryptoKey = 0x2E9C5A17D34B8F61L;

        private long currentCryptoKey;
        private long hiddenValue;

        private ObscuredDouble(double value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }

        private static long Encrypt(double value, long key)
        {
            return BitConverter.DoubleToInt64Bits(value) ^ key;
        }

        private static double Decrypt(long hidden, long key)
        {
            return BitConverter.Int64BitsToDouble(hidden ^ key);
        }

        private double Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredDouble other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDouble && Equals((ObscuredDouble)obj);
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
