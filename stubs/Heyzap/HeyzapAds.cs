// Stand-in for the Heyzap ads SDK's HeyzapAds: starting it and its test suite do nothing.
namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

        public static void Start(string publisherId, int options)
        {
        }

        public static void ShowMediationTestSuite()
        {
        }
    }
}
