// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy): it never connects, so no offerwall is shown and no balance comes
// back. Only a test may set TestConnected and TestCurrencyBalance: GetCurrencyBalance then answers that balance
// (currency "diamonds") and SpendCurrency takes from it.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnAwardCurrencyResponseHandler(string currencyName, int balance);

        public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);

        public delegate void OnViewDidCloseHandler(int viewType);

        // Test hooks: nothing in the program sets them.
        public static bool TestConnected;
        public static int TestCurrencyBalance;

        // Never raised: nothing in the game awards Tapjoy currency.
        public static event OnAwardCurrencyResponseHandler OnAwardCurrencyResponse
        {
            add { }
            remove { }
        }

        public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;

        // Never raised: no Tapjoy view is ever shown.
        public static event OnViewDidCloseHandler OnViewDidClose
        {
            add { }
            remove { }
        }

        public static bool IsConnected
        {
            get { return TestConnected; }
        }

        public static void Connect()
        {
        }

        public static void ShowOffers()
        {
        }

        public static void GetCurrencyBalance()
        {
            if (IsConnected && OnGetCurrencyBalanceResponse != null)
            {
                OnGetCurrencyBalanceResponse("diamonds", TestCurrencyBalance);
            }
        }

        public static void SpendCurrency(int amount)
        {
            if (IsConnected)
            {
                TestCurrencyBalance -= amount;
            }
        }
    }
}
