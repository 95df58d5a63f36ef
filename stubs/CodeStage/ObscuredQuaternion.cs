// Stand-in for the Anti-Cheat Toolkit's ObscuredQuaternion: a UnityEngine.Quaternion kept in memory as the bits of
// each component XOR-ed with the crypto key that was current when it was stored, and decoded on every read.
// SetNewCryptoKey changes the key for values stored later.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredQuaternion : IEquatable<ObscuredQuaternion>
    {
        private static int cryptoKey = 0x58D1A6B3;

        private int currentCryptoKey;
        private int hiddenX;
        private int hiddenY;
        private int hiddenZ;
        private int hiddenW;

        private ObscuredQuaternion(Quaternion value)
        {
            currentCryptoKey = cryptoKey;
            hiddenX = BitConverter.SingleToInt32Bits(value.x) ^ cryptoKey;
            hiddenY = BitConverter.SingleToInt32Bits(value.y) ^ cryptoKey;
            hiddenZ = BitConverter.SingleToInt32Bits(value.z) ^ cryptoKey;
            hiddenW = BitConverter.SingleToInt32Bits(value.w) ^ cryptoKey;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        private Quaternion Value
        {
            get
            {
                return new Quaternion(
                    BitConverter.Int32BitsToSingle(hiddenX ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenY ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenZ ^ currentCryptoKey),
                    BitConverter.Int32BitsToSingle(hiddenW ^ currentCryptoKey));
            }
        }

        public static implicit operator ObscuredQuaternion(Quaternion value)
        {
            return new ObscuredQuaternion(value);
        }

        public static implicit operator Quaternion(ObscuredQuaternion value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredQuaternion other)
        {
            Quaternion a = Value;
            Quaternion b = other.Value;
            return a.x.Equals(b.x) && a.y.Equals(b.y) && a.z.Equals(b.z) && a.w.Equals(b.w);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredQuaternion && Equals((ObscuredQuaternion)obj);
        }

        public override int GetHashCode()
        {
            Quaternion q = Value;
            return HashCode.Combine(q.x, q.y, q.z, q.w);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
