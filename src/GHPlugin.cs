/// <summary>
/// The game's native plug-in on the device. There is no native plug-in in this build, so the
/// advertising ID is empty, as on a device that does not give one.
/// </summary>
public static class GHPlugin
{
	public static string GetAdvertisingID()
	{
		return string.Empty;
	}
}
