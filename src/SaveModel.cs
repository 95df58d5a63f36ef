using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Reads and writes the save file, gzipped JSON. It loads in Awake before the other models wake, so it
/// must be the first component on Models.
/// </summary>
public class SaveModel : Singleton<SaveModel>
{
	private const string SAVE_FILE_NAME = "save.dat";
	private const string SECONDARY_SAVE_FILE_NAME = "save2.dat";

	private static readonly string[] SAVABLE_HOLDERS = { "Models", "Controllers" };

	private List<ISavable> allSavables = new List<ISavable>();

	/// <summary>
	/// What was last read or written for each savable, kept so that a model failing to give its
	/// SaveDict does not wipe its saved data.
	/// </summary>
	private Dictionary<string, object> lastSaveData = new Dictionary<string, object>();

	private bool isLoaded = false;
	private bool isSavePending = false;

	public static string GetDocumentPath()
	{
		return Application.persistentDataPath + "/";
	}

	protected override void Awake()
	{
		base.Awake();
		FindSavables();
		LoadSaveFiles();
	}

	void LateUpdate()
	{
		if (isSavePending)
		{
			Save(true);
		}
	}

	void OnApplicationPause(bool iPause)
	{
		// A paused mobile app can be killed without warning, so everything is written now.
		if (iPause)
		{
			Save(true);
		}
	}

	void OnApplicationQuit()
	{
		Save(true);
	}

	/// <summary>
	/// With writeNow false the write is put off to the end of the frame, so several requests in one
	/// frame give one write.
	/// </summary>
	public void Save(bool writeNow)
	{
		if (!writeNow)
		{
			isSavePending = true;
			return;
		}
		isSavePending = false;

		if (!isLoaded)
		{
			Debug.LogWarning("The save was never loaded, so it is not written.");
			return;
		}

		// A locked-out player's progress is not written: saving would store the current ad ID and
		// lift the lock on the next start.
		if (Singleton<SecurityModel>.instance != null && Singleton<SecurityModel>.instance.isPlayerLockedOut)
		{
			Debug.LogWarning("Player is locked out, nothing is saved.");
			return;
		}

		foreach (ISavable savable in allSavables)
		{
			string key = GetSaveKey(savable);
			try
			{
				lastSaveData[key] = savable.GetSaveDict().ToSaveData();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		WriteSaveFile(GetSaveFilePath(), lastSaveData);
		WriteSecondarySaveFile();
	}

	/// <summary>
	/// BossModel's custom bosses are kept apart from the main save.
	/// </summary>
	public void WriteSecondarySaveFile()
	{
		if (!isLoaded)
		{
			return;
		}

		BossModel bossModel = Singleton<BossModel>.instance;
		if (bossModel == null)
		{
			return;
		}
		WriteSaveFile(GetSecondarySaveFilePath(), bossModel.GetSecondarySaveDict().ToSaveData());
	}

	/// <summary>
	/// The save file as base64 text of its gzipped bytes; empty when there is none yet.
	/// </summary>
	public string GetEncryptedStringFromSaveFile()
	{
		string path = GetSaveFilePath();
		if (!File.Exists(path))
		{
			return string.Empty;
		}
		return Convert.ToBase64String(File.ReadAllBytes(path));
	}

	/// <summary>
	/// Loads a downloaded save into every savable, as at start. A save that cannot be read changes
	/// nothing and gives false.
	/// </summary>
	public bool LoadSaveFromEncryptedString(string save)
	{
		Dictionary<string, object> data = null;
		try
		{
			data = ReadSaveData(Convert.FromBase64String(save));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}

		if (data == null)
		{
			Debug.LogError("The downloaded save cannot be read; the current one is kept.");
			return false;
		}
		WriteSaveFile(GetSaveFilePath(), data);
		LoadSaveFiles();
		// The counters show the loaded values, as each Add tells them.
		PlayerModel player = Singleton<PlayerModel>.instance;
		player.AddGold(0);
		player.AddDiamond(0);
		player.AddHeart(0);
		player.AddXP(0);
		if (Singleton<GameController>.instance.BossTrophyUpdatedDelegate != null)
		{
			Singleton<GameController>.instance.BossTrophyUpdatedDelegate((int)player.bossTrophies, 0);
		}
		return true;
	}

	private static string GetSaveFilePath()
	{
		return GetDocumentPath() + SAVE_FILE_NAME;
	}

	private static string GetSecondarySaveFilePath()
	{
		return GetDocumentPath() + SECONDARY_SAVE_FILE_NAME;
	}

	private static string GetSaveKey(ISavable savable)
	{
		return savable.GetType().Name;
	}

	/// <summary>
	/// PlayerModel, WeaponModel and BossModel come first, in that order: WeaponModel's load reads
	/// the player, and BossModel's boss states read both. The rest follow in component order.
	/// </summary>
	private void FindSavables()
	{
		List<ISavable> found = new List<ISavable>();
		foreach (string holderName in SAVABLE_HOLDERS)
		{
			GameObject holder = GameObject.Find(holderName);
			if (holder != null)
			{
				found.AddRange(holder.GetComponents<ISavable>());
			}
		}

		allSavables.Clear();
		for (int priority = 0; priority <= 3; priority++)
		{
			foreach (ISavable savable in found)
			{
				if (GetLoadPriority(savable) == priority && !allSavables.Contains(savable))
				{
					allSavables.Add(savable);
				}
			}
		}
	}

	private static int GetLoadPriority(ISavable savable)
	{
		if (savable is PlayerModel)
		{
			return 0;
		}
		if (savable is WeaponModel)
		{
			return 1;
		}
		if (savable is BossModel)
		{
			return 2;
		}
		return 3;
	}

	/// <summary>
	/// Every savable gets a SaveDict, an empty one when its entry is missing, so that each model sets up
	/// its starting values.
	/// </summary>
	private void LoadSaveFiles()
	{
		lastSaveData = ReadSaveFile(GetSaveFilePath());

		foreach (ISavable savable in allSavables)
		{
			object savedValues;
			lastSaveData.TryGetValue(GetSaveKey(savable), out savedValues);
			try
			{
				savable.LoadSaveDict(new SaveDict(savedValues as Dictionary<string, object>));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		BossModel bossModel = Singleton<BossModel>.instance;
		if (bossModel != null)
		{
			try
			{
				bossModel.LoadSecondarySaveDict(new SaveDict(ReadSaveFile(GetSecondarySaveFilePath())));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		isLoaded = true;
	}

	/// <summary>
	/// A missing file gives an empty object. A file that cannot be read is kept aside as
	/// "&lt;name&gt;.bad" and also gives an empty object, so the game starts afresh.
	/// </summary>
	private static Dictionary<string, object> ReadSaveFile(string path)
	{
		if (!File.Exists(path))
		{
			return new Dictionary<string, object>();
		}

		Dictionary<string, object> data = null;
		try
		{
			data = ReadSaveData(File.ReadAllBytes(path));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}

		if (data == null)
		{
			Debug.LogError(path + " cannot be read; starting without it.");
			File.Copy(path, path + ".bad", true);
			return new Dictionary<string, object>();
		}
		return data;
	}

	private static Dictionary<string, object> ReadSaveData(byte[] save)
	{
		using (MemoryStream memoryStream = new MemoryStream(save))
		using (GZipInputStream gzipStream = new GZipInputStream(memoryStream))
		using (StreamReader reader = new StreamReader(gzipStream, Encoding.UTF8))
		{
			return Json.Deserialize(reader.ReadToEnd()) as Dictionary<string, object>;
		}
	}

	/// <summary>
	/// Written to a temporary file first that then replaces the old one, so a write cut short
	/// leaves the previous save intact.
	/// </summary>
	private static void WriteSaveFile(string path, Dictionary<string, object> data)
	{
		string tempPath = path + ".tmp";
		byte[] json = Encoding.UTF8.GetBytes(Json.Serialize(data));
		using (FileStream fileStream = File.Create(tempPath))
		using (GZipOutputStream gzipStream = new GZipOutputStream(fileStream))
		{
			gzipStream.Write(json, 0, json.Length);
		}

		if (File.Exists(path))
		{
			File.Replace(tempPath, path, null);
		}
		else
		{
			File.Move(tempPath, path);
		}
	}
}
