using UnityEngine;

/// <summary>
/// Facts about the build and the device (store, platform, iPad layout, debug switches) and the
/// player's presentation options (blood colour, boss voice volume).
/// </summary>
public class GameModel : Singleton<GameModel>
{
	// Build switches: debug logging, weapon balancing tools, stages/maps from asset bundles.
	public static bool isTestMode = false;
	public static bool isWeaponBalanceMode = false;
	public static bool useAssetBundles = true;

	// This is the Google Play build for Android.
	public static bool isAmazonAppStore = false;
	public static DeviceType deviceType = DeviceType.Android;
	public static string appVersion = "1.0.0";

	// 4:3 screens (1.33) are iPads; iPhones are 3:2 (1.5) or wider.
	private const float IPAD_MAX_ASPECT = 1.4f;

	private const string LWF_SHADER_NAME = "LWF/Normal";
	private static Shader lwfShader;

	// Development build: analytics go to the dev accounts and every player is sampled.
	public bool isDev = false;

	public bool showVideoAdds = true;
	public float bossVoiceVolume = 1f;
	public BloodID optionBloodID = BloodID.Rainbow;

	// A one-pixel white sprite collection, used to blank icons while their picture loads.
	public tk2dSpriteCollectionData whitePixelCollection;

	/// <summary>
	/// True on an iOS device with an iPad's 4:3 screen; Android devices always get the phone layout.
	/// </summary>
	public static bool IsIPad()
	{
		if (deviceType != DeviceType.iOS)
		{
			return false;
		}
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		if (shortSide <= 0f)
		{
			return false;
		}
		return longSide / shortSide < IPAD_MAX_ASPECT;
	}

	public static Shader GetLWFShader()
	{
		if (lwfShader == null)
		{
			lwfShader = Shader.Find(LWF_SHADER_NAME);
		}
		return lwfShader;
	}
}
