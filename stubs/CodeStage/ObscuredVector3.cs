// Stand-in for the Anti-Cheat Toolkit's ObscuredVector3: a UnityEngine.Vector3 kept in memory as the bits of each
// component XOR-ed with the crypto key that was current when it was stored, and decoded on every read.
// SetNewCryptoKey changes the key for values stored later.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredVector3 : IEquatable<ObscuredVector3>
    {
        private static int cryptoKey = 0x3A7C15E2;

        private int currentCryptoKey;
        private int hiddenX;
        private int hiddenY;
        private int hiddenZ;

        private ObscuredVector3(Vector3 value)
        {
            currentCryptoKey = cryptoKey;
            hiddenX = BitConverter.SingleToInt32Bits(value.x) ^ cryptoKey;
            hiddenY = BitConverter.SingleToInt32Bits(value.y) ^ cryptoKey;
            hiddenZ = BitConverter.SingleToInt32Bits(value.z) ^ cryptoKey;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private Vector3 Value
        {
            get
            {
                return new Vector3(
                    BitConverter.Int32BitsToSingle(hiddenX ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenY ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenZ ^ currentCryptoKey));
            }
        }

        public static implicit operator ObscuredVector3(Vector3 value)
        {
            return new ObscuredVector3(value);
        }

        public static implicit operator Vector3(ObscuredVector3 value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredVector3 other)
        {
            Vector3 a = Value;
            Vector3 b = other.Value;
            return a.x.Equals(b.x) && a.y.Equals(b.y) && a.z.Equals(b.z);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredVector3 && Equals((ObscuredVector3)obj);
        }

        public override int GetHashCode()
        {
            Vector3 v = Value;
            return HashCode.Combine(v.x, v.y, v.z);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
