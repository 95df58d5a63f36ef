// Stand-in for the Heyzap ads SDK's HZIncentivizedAd (rewarded video): no ad is ever filled, so it is never
// available, a fetch brings nothing and the listener is never called. Only a test may set TestAdFilled: a fetch then
// tells "available", and Show plays the fetched ad through ("show", "incentivized_result_complete", "hide").
using System;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        // Test hook: nothing in the program sets it.
        public static bool TestAdFilled;

        private static readonly AdUnit ad = new AdUnit("show", "incentivized_result_complete", "hide");

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            ad.SetListener(displayListener == null ? null : new Action<string, string>(displayListener));
        }

        public static void Fetch()
        {
            ad.Fetch(TestAdFilled);
        }

        public static bool IsAvailable()
        {
            return ad.IsAvailable;
        }

        public static void Show()
        {
            ad.Show();
        }
    }
}
