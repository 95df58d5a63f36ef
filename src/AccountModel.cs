/// <summary>
/// The player's game-server account. Bosses and multiplayer messages are keyed by loginName, which
/// stays empty until an account is created or recovered.
/// </summary>
public class AccountModel : Singleton<AccountModel>, ISavable
{
	public string loginName = string.Empty;
	public string facebookID { get { return FacebookController.GetUserID(); } }

	public SaveDict GetSaveDict()
	{
		SaveDict saveDict = new SaveDict();
		saveDict.Add("loginName", loginName);
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict)
	{
		loginName = saveDict.GetValueOrDefault<string>("loginName", string.Empty);
	}

	public static bool AccountExists()
	{
		AccountModel account = instance;
		return account != null && !string.IsNullOrEmpty(account.loginName);
	}

	/// <summary>
	/// The device's advertising ID, saved with the player's progress so that a save moved to
	/// another device can be told apart.
	/// </summary>
	public static string GetAdvertisingID()
	{
		return GHPlugin.GetAdvertisingID();
	}
}
