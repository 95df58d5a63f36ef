// Stand-in for the game's native device plug-in: there is no device here, so the advertising ID is empty.
public static class GHPlugin
{
    public static string GetAdvertisingID()
    {
        return string.Empty;
    }
}
