// Stand-in for the Anti-Cheat Toolkit's ObscuredChar: a char kept in memory XOR-ed with the crypto key that was
// current when it was stored, and decoded on every read. SetNewCryptoKey changes the key for values stored later.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredChar : IEquatable<ObscuredChar>
    {
        private static char cryptoKey = '\u5A1E';

        private char currentCryptoKey;
        private char hiddenValue;

        private ObscuredChar(char value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Encrypt(value, cryptoKey);
        }

        public static void SetNewCryptoKey(char newKey)
        {
            cryptoKey = newKey;
        }

        private static char Encrypt(char value, char key)
        {
            return (char)(value ^ key);
        }

        private static char Decrypt(char hidden, char key)
        {
            return (char)(hidden ^ key);
        }

        private char Value
        {
            get { return Decrypt(hiddenValue, currentCryptoKey); }
        }

        public static implicit operator ObscuredChar(char value)
        {
            return new ObscuredChar(value);
        }

        public static implicit operator char(ObscuredChar value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredChar other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredChar && Equals((ObscuredChar)obj);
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
