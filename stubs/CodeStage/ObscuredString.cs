// Stand-in for the Anti-Cheat Toolkit's ObscuredString: a string kept in memory with each character XOR-ed with the
// crypto key that was current when it was stored (repeated along the text), and decoded on every read.
// SetNewCryptoKey changes the key for values stored later. A null string converts to a null ObscuredString and back.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private static string cryptoKey = "7f3Kq9Zt";

        private readonly string currentCryptoKey;
        private readonly char[] hiddenValue;

        private ObscuredString(string value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = Xor(value.ToCharArray(), currentCryptoKey);
        }

        public static void SetNewCryptoKey(string newKey)
        {
            // An empty key would leave the text as it is, so it keeps the previous key.
            if (!string.IsNullOrEmpty(newKey))
            {
                cryptoKey = newKey;
            }
        }

        private static char[] Xor(char[] chars, string key)
        {
            var result = new char[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                result[i] = (char)(chars[i] ^ key[i % key.Length]);
            }
            return result;
        }

        private string Value
        {
            get { return new string(Xor(hiddenValue, currentCryptoKey)); }
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.Value;
        }

        public bool Equals(ObscuredString other)
        {
            return other != null && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
