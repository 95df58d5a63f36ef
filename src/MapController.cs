/*
 * Loads one map at a time, from an asset bundle or from Resources, and keeps a single map selector
 * alongside it. LoadMap picks the source. The bundle callback, the loading-screen callback or a
 * direct call all end in LoadMapFromPrefab, which replaces the current map and switches the game
 * to the Map state. Moving to any other state through the GameController delegate removes both the
 * map and the selector. Map scripts call back in to create bosses, talk bubbles, building
 * backgrounds and the custom stage selector, whose prefabs are cached here until the map is
 * unloaded. Only the last map id is saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapController : Singleton<MapController>, ISavable {

	#region Instance variables

    // These objects are created dynamically
    private GameObject bossPrefab;
    private GameObject customBossPrefab;
    private GameObject mapBossBubblePrefab;
    private GameObject mapBuildingButtonBG;
    private GameObject customStageSelector;

    public MapScript currentMap { get; private set; }
	private MapSelectorScript currentMapSelector;
	private MapBossInfoPanelScript mapBossPanelScript;

    /// <summary>
    /// Restored from save by LoadSaveDict and overwritten each time a map finishes loading;
    /// LoadLastMap reopens it.
    /// </summary>
    private MapID lastMap = MapID.Map1;
	/// <summary>
	/// Boss ids already seen; GetSaveDict does not write it, so it starts empty whenever this
	/// controller is created.
	/// </summary>
	private HashSet<BossID> unlockedBossHash = new HashSet<BossID>();
    
    /// <summary>
    /// Carries the caller's loading-screen choice across the asynchronous bundle load to
    /// LoadMapFromAssetBundle, which reads and clears it.
    /// </summary>
    private bool showLoadingScreenOnAssetLoad = false;

	#endregion
	
	#region Unity lifecycle
	
	protected override void Awake () {
		base.Awake();
		
		// This subscription is what removes the map and selector when the game leaves the Map
		// state.
		Singleton<GameController>.instance.GameStateUpdatedDelegate += this.GameStateUpdatedHandler;
	}
	
	#endregion
	
	#region Instance methods
	
    // Load and unload maps
    public void LoadLastMap(bool showLoadingScreen = false) {
        this.LoadMap(lastMap, showLoadingScreen);
    }
    
    public void LoadMap(MapID iMap, bool showLoadingScreen = false) {
        // if this map is already loaded, just return
        if (currentMap != null && currentMap.mapID == iMap) {
            return;
        }
        
        string bundleID = iMap.ToString();
        if (GameModel.useAssetBundles && AssetBundleController.IsBundled(bundleID)) {
            showLoadingScreenOnAssetLoad = showLoadingScreen;
            
            // A cached bundle loads straight away; otherwise the download panel is shown first,
            // the load starts from its callback, and the loading screen is forced on.
            if (AssetBundleController.isCached(bundleID)) {
                Singleton<AssetBundleController>.instance.LoadAssetFromBundle(bundleID, bundleID,
                    LoadMapFromAssetBundle);
            } else {
                showLoadingScreenOnAssetLoad = true;
                Singleton<PanelModel>.instance.CreateMapDownloadPanel(iMap, (panelScript) => {
                    Singleton<AssetBundleController>.instance.LoadAssetFromBundle(bundleID, bundleID,
                        LoadMapFromAssetBundle);
                });
            }
        }
        else {
            // Without bundles the prefab is read synchronously, e.g. MapID Map3 reads
            // Prefabs/Maps/Map3; a null result is reported by LoadMapFromPrefab.
            GameObject mapPrefab = Resources.Load("Prefabs/Maps/" + bundleID) as GameObject;
            
            if (showLoadingScreen) {
                Singleton<HUD>.instance.ShowLoadingScreen(() => {
                    LoadMapFromPrefab(mapPrefab);
                });
            } else {
                LoadMapFromPrefab(mapPrefab);
            }
        }
    }
    
    private void LoadMapFromAssetBundle(object mapPrefab) {
        bool wasLoadingMap = showLoadingScreenOnAssetLoad; // check in case the player clicked an asset that downloaded really fast
        // Cleared before the null check so that a failed load does not make the next bundle load
        // show a loading screen.
        showLoadingScreenOnAssetLoad = false;

        if (mapPrefab == null) {
            Debug.LogError("map prefab not found");
            return;
        }
        
        if (wasLoadingMap) {
            Singleton<HUD>.instance.ShowLoadingScreen(() => LoadMapFromPrefab((GameObject) mapPrefab));
        } else {
            LoadMapFromPrefab((GameObject) mapPrefab);
        }
    }
    
    private void LoadMapFromPrefab(GameObject mapPrefab) {
        if (mapPrefab == null) {
            Debug.LogError("map prefab not found");
            return;
        }

        // The old map is destroyed before the new one is instantiated, so only one map exists at a
        // time, and its cached prefabs are dropped with it.
        UnloadCurrentMap();
        
        // The map's origin is lined up with the HUD camera's x and y, at z -10.
        Vector3 mapPosition = new Vector3(Singleton<HUD>.instance.hudCamera.transform.position.x, 
            Singleton<HUD>.instance.hudCamera.transform.position.y, -10);
        GameObject mapGameObject = Instantiate(mapPrefab, mapPosition, Quaternion.identity) as GameObject;
        
        currentMap = mapGameObject.GetComponent<MapScript>();
        // lastMap is taken from the instantiated MapScript, not from the requested id.
        lastMap = currentMap.mapID;
        
        LoadMapSelector();
        
        // The state changes last, so handlers already see currentMap set; GameStateUpdatedHandler
        // leaves it in place because the new state is Map.
        Singleton<GameController>.instance.ChangeGameState(GameState.Map);
    }

    public void UnloadCurrentMap() {
        // Returns early when no map is loaded, keeping the cached prefab references; the selector
        // is not removed here.
        if (currentMap == null) { return; }
        // Reset any objects that were created dynamically     
        this.bossPrefab = null;
        this.customBossPrefab = null;
        this.mapBossBubblePrefab = null;
        this.mapBuildingButtonBG = null;
        this.customStageSelector = null;
        
        Destroy(currentMap.gameObject);
        currentMap = null;
    }    


    // Load and unload the map selector
    private void LoadMapSelector() {
        // An existing selector is reused and only refreshed, so it survives map changes; otherwise
        // it is built once from Resources at z -12.
        if (currentMapSelector != null) {
            currentMapSelector.UpdateAllButtons();
        } else {
            GameObject mapSelectorPrefab = Resources.Load("Prefabs/Maps/MapSelector") as GameObject;
            
            GameObject mapSelectorGameObject = Object.Instantiate(mapSelectorPrefab) as GameObject;
            mapSelectorGameObject.transform.localPosition = new Vector3(0, 0, -12);
            currentMapSelector = mapSelectorGameObject.GetComponent<MapSelectorScript>();
        }
    }
    
    public void UnloadMapSelector() {
        if (currentMapSelector != null) {
            Destroy(currentMapSelector.gameObject);
            currentMapSelector = null;
        }
    }
    
    
    // Deactivate map stuff when we leave the Map state
    public void GameStateUpdatedHandler(GameState newGameState) {
        // Acts only while a map is loaded, so repeated non-Map states do nothing more.
        if (currentMap != null && newGameState != GameState.Map) {
            UnloadCurrentMap();
            UnloadMapSelector();
        }
    }
    
    public void CreateMapBossPanel(BossID iBossID, StageID iStageID) {
    }
    
	
	public MapID GetLastMap() {
		return lastMap;
	}
    
    public MapBossScript CreateMapBoss(BossID iBossID, StageID iStageID, MapBossPositionScript bossPosition) {
        if (iBossID == BossID.None) {
            return null;
        }
        
        // Get boss info
        BossInfo bossInfo = null;
        if (iBossID != BossID.Custom) {
            bossInfo = Singleton<BossModel>.instance.GetBossInfo(iBossID);
        } else {
            // Custom bosses are looked up by the current map's numeric id minus one, e.g. a MapID
            // value of 3 reads custom boss 2, so currentMap must already be set.
            bossInfo = Singleton<BossModel>.instance.GetCustomBoss((int)Singleton<MapController>.instance.currentMap.mapID - 1);
        }
        

        if (bossInfo != null) {
			// Boss state is set up on first use; if it is still None afterwards, no map boss is
			// shown.
			if (bossInfo.bossState == BossState.None) {
				bossInfo.SetUpBossState();
			}
			
			if (bossInfo.bossState == BossState.None) {//custom bosses/map 6 prisoners don't get a boss state at all
				return null;
			}
			
            // Instantiate a Map Boss prefab for the selected position
            GameObject mapBossGameObject = null;
            
            // Regular and custom bosses use separate prefabs, each loaded once and cached until
            // UnloadCurrentMap.
            if (iBossID != BossID.Custom) { 
                if (bossPrefab == null) {
                    this.bossPrefab = Resources.Load("Prefabs/Maps/MapBossPrefab") as GameObject;
                }
                mapBossGameObject = Instantiate(this.bossPrefab, bossPosition.gameObject.transform.position, Quaternion.identity) as GameObject;
            } else {
                if (this.customBossPrefab == null) {
                    this.customBossPrefab = Resources.Load("Prefabs/Maps/MapCustomBossPrefab") as GameObject;
                }
                mapBossGameObject = Instantiate(this.customBossPrefab, bossPosition.gameObject.transform.position, Quaternion.identity) as GameObject;
            }
            
            if (mapBossGameObject != null) {
                // Attach this map boss as a child of the boss position
                mapBossGameObject.transform.parent = bossPosition.gameObject.transform;
                
                // Set it up
                MapBossScript newMapBoss = mapBossGameObject.GetComponent<MapBossScript>();
                // If the prefab lacks MapBossScript, no boss is shown: its instance is destroyed
                // and the method returns null.
                if (newMapBoss != null) {
                    newMapBoss.SetUpMapBoss(iBossID, iStageID, bossPosition);
                    currentMap.AddBossToList(newMapBoss);
                    
                    // HashBossID runs first and records the id even for a defeated boss. The
                    // appear effect therefore plays only when an id is created for the first time
                    // since the hash was empty, and only if that boss is not defeated.
                    if (HashBossID(iBossID) && bossInfo.bossState != BossState.Defeated) {
                        newMapBoss.mapBossAppearPS.gameObject.SetActive(true);
                    }                
                    
                    return newMapBoss;
                } else {
                    Destroy(mapBossGameObject);
                }
            }
        }
        return null;
    }
	
	public bool HashBossID(BossID bossID) {
		bool returnFlag = false;
		
		// Returns true once per non-custom id; Custom is never recorded and always gives false.
		if (!unlockedBossHash.Contains(bossID) && bossID!=BossID.Custom) {
			unlockedBossHash.Add(bossID);
			returnFlag = true;
		}
		
		return returnFlag;
	}
        
    public void CreateMapBossBubble(GameObject bubbleParent, string bubbleText) {
        if (mapBossBubblePrefab == null) {
            this.mapBossBubblePrefab = Resources.Load("Prefabs/Maps/MapTalkBubblePrefab") as GameObject;
        }
        
        GameObject newMapBossBubble = Instantiate(mapBossBubblePrefab) as GameObject;
        // The bubble is parented under the boss and given its text; an instance that lacks
        // MapBubbleScript is destroyed.
        if (newMapBossBubble != null && bubbleParent != null) {
            newMapBossBubble.transform.parent = bubbleParent.gameObject.transform;
            MapBubbleScript bubbleScript = newMapBossBubble.GetComponent<MapBubbleScript>();
            if (bubbleScript != null) {
                bubbleScript.InitializeBubble(bubbleText);
            } else {
                Destroy(newMapBossBubble);
            }
        }
    }
    
    public GameObject GetMapBuildingButtonBG() {
        if (mapBuildingButtonBG == null) {
            mapBuildingButtonBG = Resources.Load("Prefabs/Maps/MapBuildingButtonBG") as GameObject;
        }
        // Each call returns a new instance that the caller owns; only the prefab is cached.
        return Object.Instantiate(mapBuildingButtonBG);
    }
    
    public MapCustomSelectorScript CreateCustomStageSelector() {
        if (customStageSelector == null) {
            customStageSelector = Resources.Load("Prefabs/Maps/MapCustomSelector") as GameObject;
        }
        
        GameObject newCustomSelector = Object.Instantiate(customStageSelector) as GameObject;
        // Returns the selector component, or null after destroying an instance that lacks it.
        if (newCustomSelector != null) {
            MapCustomSelectorScript selectorScript = newCustomSelector.GetComponent<MapCustomSelectorScript>();
            if (selectorScript != null) {
                return selectorScript;
            } else {
                Destroy(newCustomSelector);
            }
        }
        return null;
    }
	
    public SaveDict GetSaveDict() {
        SaveDict saveDict = new SaveDict();
        // Only the last map id is saved; LoadSaveDict falls back to Map1 when the key is absent.
        saveDict.Add("lastMap", lastMap);
        return saveDict;
    }

    public void LoadSaveDict(SaveDict saveDict) {
        this.lastMap = saveDict.GetValueOrDefault<MapID>("lastMap", MapID.Map1);
    }
	
	#endregion
}
