// Stand-in for the Heyzap ads SDK's HZInterstitialAd: no ad is ever filled, so it is never available, a fetch
// brings nothing, Show shows nothing and the display listener is never called.
namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
        }

        public static void Fetch()
        {
        }

        public static bool IsAvailable()
        {
            return false;
        }

        public static void Show()
        {
        }
    }
}
