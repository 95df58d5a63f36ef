/*
 * Loads each map's unlock requirement from the MapInfo info document on Awake and answers lookups
 * and lock counts from that table. Saving stores only which maps were viewed, and loading marks
 * those maps viewed again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapModel : Singleton<MapModel> {

	public bool isMapSelectorShowing;
	
	private Dictionary<MapID, MapInfo> allMapInfo = new Dictionary<MapID, MapInfo>(GHComparers.MapIDComparer);

	public int TotalMapsCount {
		get {
			return allMapInfo.Count;
		}
	}
	
	public int UnlockedMapsCount {
		get {
			// Recounted on each read, because a map's lock depends on the player's current trophy
			// count.
			int numUnlockedMapsCount = 0;
			
			foreach (KeyValuePair<MapID,MapInfo> pair in allMapInfo) {
				if (!pair.Value.isLocked) {
					numUnlockedMapsCount++;
				}
			}
			
			return numUnlockedMapsCount;
		}
	}

	protected override void Awake () {
		base.Awake();
		
		LoadMapInfo();
	}
		
	
	private void LoadMapInfo() {
		// Rows whose MapID or BadgesRequired cannot be parsed are logged and skipped; a repeated
		// MapID makes Dictionary.Add throw.
		allMapInfo = new Dictionary<MapID, MapInfo>(GHComparers.MapIDComparer);
		
		InfoDoc infoDoc = InfoDocs.GetInfoDoc("MapInfo");
		foreach (InfoDocRow row in infoDoc) {
		    // Get the map id for this map
		    MapID mapID;
		    if (!row.TryGetCell("MapID", out mapID)) {
		        Debug.LogError("MapID parsing failed at " + row.GetCell<string>("MapID"));
				continue;
		    }

		    // Get the number of badges required to unlock this map
		    int badgesRequired;
		    if (!row.TryGetCell("BadgesRequired", out badgesRequired)) {
		        Debug.LogError("BadgesRequired parsing failed at " + mapID);
				continue;
		    }
			
			MapInfo mapInfo = new MapInfo(mapID, badgesRequired);
			allMapInfo.Add(mapID, mapInfo);
		}		
	}
	
	public MapInfo GetMapInfo(MapID mapID) {
		if (!allMapInfo.ContainsKey(mapID)) {
			return null;
		}
		return allMapInfo[mapID];
	}
	
    public SaveDict GetSaveDict() {
        SaveDict saveDict = new SaveDict();
        
        List<MapID> viewedMaps = new List<MapID>();
		foreach (KeyValuePair<MapID, MapInfo> pair in allMapInfo) {
			if (pair.Value != null && pair.Value.hasBeenViewed) {
				viewedMaps.Add(pair.Key);
			}
        }
        saveDict.Add("viewedMaps", viewedMaps);
		
        return saveDict;
    }
    
    public void LoadSaveDict(SaveDict saveDict) {
		// Ids with no loaded MapInfo are ignored; loading only sets viewed flags and never clears
		// them.
		List<MapID> viewedMaps = saveDict.GetValueOrEmpty<List<MapID>>("viewedMaps");
		foreach (MapID mapID in viewedMaps) {
			MapInfo mapInfo = GetMapInfo(mapID);
			if (mapInfo != null) {
				mapInfo.SetViewed();
			}
		}
    }
}
