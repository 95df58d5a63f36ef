// Stand-in for the Fiksu attribution SDK: every call does nothing.
public static class Fiksu
{
    public enum FiksuRegistrationEvent
    {
        EVENT1
    }

    public enum FiksuPurchaseEvent
    {
        EVENT1
    }

    public static void UploadRegistration(FiksuRegistrationEvent evt)
    {
    }

    public static void SetClientID(string clientID)
    {
    }

    public static void UploadPurchase(FiksuPurchaseEvent evt, double price, string currency)
    {
    }
}
