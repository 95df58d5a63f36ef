// Stand-in for the Anti-Cheat Toolkit's ObscuredFloat: a float kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private static int cryptoKey = 0x1D6B3E95;

        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private static int Encrypt(float value, int key)
        {
            return BitConverter.SingleToInt32Bits(value) ^ key;
        }

        private static float Decrypt(int hidden, int key)
        {
            return BitConverter.Int32BitsToSingle(hidden ^ key);
        }

        private float Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
