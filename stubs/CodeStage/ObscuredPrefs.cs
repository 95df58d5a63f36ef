// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs. The game only sets its crypto key (no value is stored
// through it), so the stand-in keeps the key and nothing else.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static string CryptoKey { get; private set; } = "e4Rn2vXq";

        public static void SetNewCryptoKey(string newKey)
        {
            CryptoKey = newKey;
        }
    }
}
