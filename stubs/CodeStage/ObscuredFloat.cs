// Stand-in for the Anti-Cheat Toolkit's ObscuredFloat: a float kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        private static int cryptoKey = 0x1D6B3E95;

        private HiddenBits hidden;

        private ObscuredFloat(float value)
        {
            hidden = new HiddenBits(BitConverter.SingleToInt32Bits(value), cryptoKey);
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private float Value
        {
            get { return BitConverter.Int32BitsToSingle((int)hidden.Bits); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
