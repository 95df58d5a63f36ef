/*
 * Loads named data sheets, stored as JSON arrays of row objects, and wraps them as InfoDoc or
 * KeyedInfoDoc. LoadAsText prefers a locally downloaded, encrypted copy and otherwise falls back
 * to the copy bundled in Resources. ParseJSONInfoDoc turns that text into row dictionaries, and
 * both public getters return null when no text was found.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using MiniJSON;
using ICSharpCode.SharpZipLib.Zip;

public static class InfoDocs
{
    public static InfoDoc GetInfoDoc(string sheetName)
    {
        var newInfoDoc = ParseJSONInfoDoc(sheetName);
        if (newInfoDoc == null) { return null; }

        return new InfoDoc(newInfoDoc);
    }

    public static KeyedInfoDoc GetKeyedInfoDoc(string sheetName, string keyColumnName)
    {
		var newInfoDoc = ParseJSONInfoDoc(sheetName);
        if (newInfoDoc == null) { return null; }
		
		// Only the first row is checked for the key column, so an empty sheet passes and yields an
		// empty keyed doc.
		if (newInfoDoc.Count > 0 && !newInfoDoc[0].ContainsKey(keyColumnName))
		{
			Debug.LogError(keyColumnName + " column not found in " + sheetName + "!!!");
			return null;
		}

        return new KeyedInfoDoc(newInfoDoc, keyColumnName);
    }

    private static List<Dictionary<string, object>> ParseJSONInfoDoc(string sheetName)
    {
        string allText = LoadAsText(sheetName);

        if (string.IsNullOrEmpty(allText)) { return null; }

        // The text must be a JSON array whose elements are all objects, because each element is
        // cast to a dictionary below.
        var deserializedData = Json.Deserialize(allText) as List<object>;

        List<Dictionary<string, object>> convertedData = new List<Dictionary<string, object>>();
        foreach ( var element in deserializedData )
        {
            var d = (Dictionary<string, object>)element;
            convertedData.Add(d);
        }

        return convertedData;
    }

    public static string LoadAsText(string sheetName)
    {
        var returnVal = string.Empty;

        // InfoDocsUpdater writes downloads to this same path, so a downloaded sheet takes
        // precedence over the bundled one.
        var filePath = string.Format("{0}{1}{2}.fadat", 
        SaveModel.GetDocumentPath(), 
        "gamedata/", 
        GHEncryption.Md5Sum(sheetName));

        if (System.IO.File.Exists(filePath))
        {
            var stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
            var reader = new StreamReader(stream);
            returnVal = reader.ReadToEnd();
            returnVal = GHEncryption.SimpleDecrypt(returnVal);
            reader.Close();
            stream.Close();
        }
        else
        {
            var infoTextAsset = Resources.Load<TextAsset>("Documents/" + sheetName);
            if (infoTextAsset != null)
            {
                returnVal = infoTextAsset.text;
            }
        }

        return returnVal;
    }
}
