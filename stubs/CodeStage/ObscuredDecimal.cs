// Stand-in for the Anti-Cheat Toolkit's ObscuredDecimal: a decimal kept in memory as its four parts XOR-ed with the
// crypto key that was current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for
// values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDecimal : IEquatable<ObscuredDecimal>
    {
        private static long cryptoKey = 0x47D2B80E1C9A635FL;

        private long currentCryptoKey;
        private int hiddenLow;
        private int hiddenMid;
        private int hiddenHigh;
        private int hiddenFlags;

        private ObscuredDecimal(decimal value)
        {
            int[] parts = decimal.GetBits(value);
            int keyLow = (int)cryptoKey;
            int keyHigh = (int)(cryptoKey >> 32);
            currentCryptoKey = cryptoKey;
            hiddenLow = parts[0] ^ keyLow;
            hiddenMid = parts[1] ^ keyHigh;
            hiddenHigh = parts[2] ^ keyLow;
            hiddenFlags = parts[3] ^ keyHigh;
        }

        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }

        private decimal Value
        {
            get
            {
                int keyLow = (int)currentCryptoKey;
                int keyHigh = (int)(currentCryptoKey >> 32);
                return new decimal(new[] { hiddenLow ^ keyLow, hiddenMid ^ keyHigh, hiddenHigh ^ keyLow, hiddenFlags ^ keyHigh });
            }
        }

        public static implicit operator ObscuredDecimal(decimal value)
        {
            return new ObscuredDecimal(value);
        }

        public static implicit operator decimal(ObscuredDecimal value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredDecimal other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDecimal && Equals((ObscuredDecimal)obj);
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
