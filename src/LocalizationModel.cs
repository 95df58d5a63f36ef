using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's language, the game's texts in it (the "Localization" sheet: one row per key, one
/// column per Language name) and the fonts that can show them.
/// </summary>
public class LocalizationModel : Singleton<LocalizationModel>
{
	/// <summary>
	/// Fonts of the game's own numbers and labels, set in fonts[] in this order.
	/// </summary>
	public enum GHFont
	{
		BlueDiamond,
		CooperGoldCoin,
		RobotoWhite
	}

	private const string SHEET_NAME = "Localization";
	private const string KEY_COLUMN = "Key";
	private const string LANGUAGE_PREF = "language";

	public tk2dFontData[] fonts;

	// The game's regular font for Latin-script languages, and fonts with the glyphs of the others.
	public tk2dFontData latinFont;
	public tk2dFontData cyrillicFont;
	public tk2dFontData chineseSimpFont;
	public tk2dFontData chineseTradFont;
	public tk2dFontData japaneseFont;
	public tk2dFontData koreanFont;

	private Language language = Language.English;
	private Dictionary<string, InfoDocRow> rows;

	public Language currentLanguage
	{
		get { return language; }
		set
		{
			if (value == language)
			{
				return;
			}
			language = value;
			PlayerPrefs.SetString(LANGUAGE_PREF, value.ToString());
			NotifyLanguageChanged();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		string saved = PlayerPrefs.GetString(LANGUAGE_PREF, Language.English.ToString());
		object savedLanguage = GHTool.GetEnum(typeof(Language), saved);
		language = savedLanguage != null ? (Language)savedLanguage : Language.English;

		LoadSheet();
		GameController gameController = Singleton<GameController>.instance;
		if (gameController != null)
		{
			gameController.InfoDocUpdatedDelegate += InfoDocUpdated;
		}
	}

	/// <summary>
	/// The text for key in the current language, else in English, else the key itself.
	/// </summary>
	public string GetLocalizedString(string key)
	{
		if (key == null)
		{
			return string.Empty;
		}
		if (rows == null)
		{
			LoadSheet();
		}

		InfoDocRow row;
		if (!rows.TryGetValue(key, out row))
		{
			return key;
		}
		string text = GetCellText(row, language.ToString());
		if (string.IsNullOrEmpty(text))
		{
			text = GetCellText(row, Language.English.ToString());
		}
		return string.IsNullOrEmpty(text) ? key : text;
	}

	/// <summary>
	/// Without useRegularFont a text keeps its own styled font, unless the language's script needs
	/// another.
	/// </summary>
	public void SetFont(tk2dTextMesh textMesh, bool useRegularFont = true)
	{
		tk2dFontData font = GetScriptFont(language);
		if (font == null && useRegularFont)
		{
			font = latinFont;
		}
		if (font != null && textMesh.font != font)
		{
			textMesh.font = font;
		}
	}

	public tk2dFontData GetFontData(GHFont font)
	{
		int index = (int)font;
		if (fonts == null || index < 0 || index >= fonts.Length)
		{
			Debug.LogError("No font set for " + font);
			return null;
		}
		return fonts[index];
	}

	// The font a language needs for its script; null for Latin-script languages.
	private tk2dFontData GetScriptFont(Language iLanguage)
	{
		switch (iLanguage)
		{
			case Language.ChineseSimp:
				return chineseSimpFont;
			case Language.ChineseTrad:
				return chineseTradFont;
			case Language.Japanese:
				return japaneseFont;
			case Language.Korean:
				return koreanFont;
			case Language.Russian:
				return cyrillicFont;
			default:
				return null;
		}
	}

	private void LoadSheet()
	{
		rows = new Dictionary<string, InfoDocRow>();
		InfoDoc doc = InfoDocs.GetInfoDoc(SHEET_NAME);
		if (doc == null)
		{
			Debug.LogError(SHEET_NAME + " sheet not found; texts show their keys");
			return;
		}
		foreach (InfoDocRow row in doc)
		{
			string key = GetCellText(row, KEY_COLUMN);
			if (string.IsNullOrEmpty(key))
			{
				continue;
			}
			// A repeated key: the later row wins.
			rows[key] = row;
		}
	}

	private static string GetCellText(InfoDocRow row, string column)
	{
		if (!row.ColumnExists(column))
		{
			return null;
		}
		return row.GetCell<string>(column);
	}

	// A newer sheet from the server is used at once, and the texts on screen are refreshed.
	private void InfoDocUpdated(string sheetName)
	{
		if (sheetName != SHEET_NAME)
		{
			return;
		}
		LoadSheet();
		NotifyLanguageChanged();
	}

	private void NotifyLanguageChanged()
	{
		GameController gameController = Singleton<GameController>.instance;
		if (gameController != null && gameController.LanguageChangedDelegate != null)
		{
			gameController.LanguageChangedDelegate(language);
		}
	}
}
