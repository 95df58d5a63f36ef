// Stand-in for the Anti-Cheat Toolkit's ObscuredByte: a byte kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte : IEquatable<ObscuredByte>
    {
        private static byte cryptoKey = 0x3C;

        private byte currentCryptoKey;
        private byte hiddenValue;

        private ObscuredByte(byte value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }

        private static byte Encrypt(byte value, byte key)
        {
            return (byte)(value ^ key);
        }

        private static byte Decrypt(byte hidden, byte key)
        {
            return (byte)(hidden ^ key);
        }

        private byte Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredByte(byte value)
        {
            return new ObscuredByte(value);
        }

        public static implicit operator byte(ObscuredByte value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredByte other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredByte && Equals((ObscuredByte)obj);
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
