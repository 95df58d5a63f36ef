// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: an int kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private static int cryptoKey = 0x5E3A91C7;

        private HiddenBits hidden;

        private ObscuredInt(int value)
        {
            hidden = new HiddenBits(value, cryptoKey);
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private int Value
        {
            get { return (int)hidden.Bits; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.Value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.Value - 1);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
