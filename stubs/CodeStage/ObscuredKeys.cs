// Stand-in for the Anti-Cheat Toolkit's obscured types that the game only gives a crypto key (CryptoController):
// no value is ever kept in one of them, so each keeps the key it was last given and nothing else.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        private static byte cryptoKey;

        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredByte
    {
        private static byte cryptoKey;

        public static void SetNewCryptoKey(byte newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredChar
    {
        private static char cryptoKey;

        public static void SetNewCryptoKey(char newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredDecimal
    {
        private static long cryptoKey;

        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredDouble
    {
        private static long cryptoKey;

        public static void SetNewCryptoKey(long newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredQuaternion
    {
        private static int cryptoKey;

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredSByte
    {
        private static sbyte cryptoKey;

        public static void SetNewCryptoKey(sbyte newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredShort
    {
        private static short cryptoKey;

        public static void SetNewCryptoKey(short newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredUInt
    {
        private static uint cryptoKey;

        public static void SetNewCryptoKey(uint newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredULong
    {
        private static ulong cryptoKey;

        public static void SetNewCryptoKey(ulong newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredUShort
    {
        private static ushort cryptoKey;

        public static void SetNewCryptoKey(ushort newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredVector2
    {
        private static int cryptoKey;

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }
    }

    public struct ObscuredVector3
    {
        private static int cryptoKey;

        public static void SetNewCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }
    }

    public sealed class ObscuredString
    {
        private static string cryptoKey;

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }
    }

    public static class ObscuredPrefs
    {
        private static string cryptoKey;

        /// <summary>
        /// Unlike the toolkit's ObscuredPrefs, which uses this key to encrypt what it writes to
        /// PlayerPrefs, this stub reads and writes no prefs, so the key it keeps is never used.
        /// </summary>
        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }
    }
}
