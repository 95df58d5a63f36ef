// Stand-in for the Anti-Cheat Toolkit's ObscuredShort: a short kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredShort : IEquatable<ObscuredShort>
    {
        private static short cryptoKey = 0x2B6D;

        private short currentCryptoKey;
        private short hiddenValue;

        private ObscuredShort(short value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(short newKey)
        {
            cryptoKey = newKey;
        }

        private static short Encrypt(short value, short key)
        {
            return (short)(value ^ key);
        }

        private static short Decrypt(short hidden, short key)
        {
            return (short)(hidden ^ key);
        }

        private short Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredShort(short value)
        {
            return new ObscuredShort(value);
        }

        public static implicit operator short(ObscuredShort value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredShort other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredShort && Equals((ObscuredShort)obj);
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
