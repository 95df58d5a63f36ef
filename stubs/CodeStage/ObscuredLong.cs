// Stand-in for the Anti-Cheat Toolkit's ObscuredLong: a long kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong
    {
        private static long cryptoKey = 0x3F81C2A65D07B94EL;

        private HiddenBits hidden;

        private ObscuredLong(long value)
        {
            hidden = new HiddenBits(value, cryptoKey);
        }

        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value.hidden.Bits;
        }
    }
}
