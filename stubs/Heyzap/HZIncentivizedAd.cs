// Stand-in for the Heyzap ads SDK's HZIncentivizedAd (rewarded video): no ad is ever filled, so it is never
// available, a fetch brings nothing and the listener is never called. Only a test may set TestAdFilled: a fetch then
// tells "available", and Show plays the ad through ("show", "incentivized_result_complete", "hide").
namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string DefaultTag = "default";

        // Test hook: nothing in the program sets it.
        public static bool TestAdFilled;

        private static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            if (TestAdFilled)
            {
                Tell("available");
            }
        }

        public static bool IsAvailable()
        {
            return TestAdFilled;
        }

        public static void Show()
        {
            if (TestAdFilled)
            {
                Tell("show");
                Tell("incentivized_result_complete");
                Tell("hide");
            }
        }

        private static void Tell(string state)
        {
            if (listener != null)
            {
                listener(state, DefaultTag);
            }
        }
    }
}
