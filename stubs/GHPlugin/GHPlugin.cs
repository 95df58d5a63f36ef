/// <summary>
/// The game's native plug-in on the device.
/// </summary>
public static class GHPlugin
{
	public static string GetAdvertisingID()
	{
		return string.Empty;
	}
}
