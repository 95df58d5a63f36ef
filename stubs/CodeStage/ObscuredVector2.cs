// Stand-in for the Anti-Cheat Toolkit's ObscuredVector2: a UnityEngine.Vector2 kept in memory as the bits of each
// component XOR-ed with the crypto key that was current when it was stored, and decoded on every read.
// SetNewCryptoKey changes the key for values stored later.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        private static int cryptoKey = 0x6B2E4F19;

        private int currentCryptoKey;
        private int hiddenX;
        private int hiddenY;

        private ObscuredVector2(Vector2 value)
        {
            currentCryptoKey = cryptoKey;
            hiddenX = BitConverter.SingleToInt32Bits(value.x) ^ cryptoKey;
            hiddenY = BitConverter.SingleToInt32Bits(value.y) ^ cryptoKey;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private Vector2 Value
        {
            get
            {
                return new Vector2(
                    BitConverter.Int32BitsToSingle(hiddenX ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenY ^ currentCryptoKey));
            }
        }

        public static implicit operator ObscuredVector2(Vector2 value)
        {
            return new ObscuredVector2(value);
        }

        public static implicit operator Vector2(ObscuredVector2 value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredVector2 other)
        {
            Vector2 a = Value;
            Vector2 b = other.Value;
            return a.x.Equals(b.x) && a.y.Equals(b.y);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredVector2 && Equals((ObscuredVector2)obj);
        }

        public override int GetHashCode()
        {
            Vector2 v = Value;
            return HashCode.Combine(v.x, v.y);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
