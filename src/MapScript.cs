/*
 * Runs on each instantiated map. On Start it moves the map up on iPad, creates the custom boss,
 * subscribes to trophy updates and hides the loading screen. It also starts a coroutine that makes
 * a random boss say Fight Me! from time to time. Map bosses register through AddBossToList, and
 * AddSelector toggles the custom stage selector for the three buildings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapScript : MonoBehaviour {

    public MapID mapID;
    public MapBossPositionScript customizableBossPosition;
    
    public MapBuildingScript mapBuilding1;
    public MapBuildingScript mapBuilding2;
    public MapBuildingScript mapBuilding3;
    
    private List<MapBossScript> mapBossList = new List<MapBossScript>();
    private MapCustomSelectorScript customStageSelector;

    
    void Start() {
        if (GameModel.IsIPad()) {
            // this shifts the maps up by half the iPad screen height
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, 100.17f, this.transform.localPosition.z);
            Singleton<HUD>.instance.SetMenuButtonHidden(true, 0f);
        }
        
        // CreateMapBoss reads MapController.currentMap, which is already set because
        // LoadMapFromPrefab assigns it right after instantiation and before Start runs.
        CreateCustomBoss();
        
        // Update boss trophies
        Singleton<GameController>.instance.BossTrophyUpdatedDelegate += BossTrophyUpdatedHandler;
		
        Singleton<HUD>.instance.HideLoadingScreen();
        
        StartCoroutine(RandomBossText());
    }
    
    private void CreateCustomBoss() {
        // Create custom boss
        if (customizableBossPosition != null) {
            MapBossScript customBossScript = Singleton<MapController>.instance.CreateMapBoss(BossID.Custom, StageID.None, customizableBossPosition);
            if (customBossScript != null) {
                int currentCustomBossIndex = Singleton<BossesPanel>.instance.currentCustomBossIndex;
                // -1 means no custom boss is chosen and the first one is shown; otherwise the
                // zero-based index is shifted by one.
                if (currentCustomBossIndex == -1) {
                    customBossScript.SetUpCustomBossLWF(1);
                } else {
                    customBossScript.SetUpCustomBossLWF(currentCustomBossIndex + 1);
                }
            }
        }
    }
    
    public void AddBossToList(MapBossScript newMapBoss) {
        if (newMapBoss != null) {
            mapBossList.Add(newMapBoss);
        }
    }
    
    private IEnumerator RandomBossText() {
        // Integer Random.Range excludes its maximum, so the first bubble comes after 5 to 14
        // seconds and later ones every 30 to 44 seconds, until the map's GameObject is destroyed
        // and the coroutine stops with it.
        yield return new WaitForSeconds(UnityEngine.Random.Range(5, 15));
        AddRandomBossText();
        
        while (true) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(30, 45));
            AddRandomBossText();
        }
    }
    
    private void AddRandomBossText() {
        int mapBossListLength = mapBossList.Count;
        // Does nothing on a map with no registered bosses.
        if (mapBossListLength > 0) {
            int randomNumber = UnityEngine.Random.Range(0, mapBossListLength);
            GameObject bossGameObject = mapBossList[randomNumber].gameObject;
            
            Singleton<MapController>.instance.CreateMapBossBubble(bossGameObject, "Fight Me!");
        }
    }
    
    public void AddSelector(GameObject sender) {
        // Works as a toggle, where a second call destroys the open selector. The field is not
        // cleared, but Unity objects compare equal to null once destroyed, so a later call builds
        // a new selector.
        if (customStageSelector != null) {
            Destroy(customStageSelector.gameObject);
        } else {
            customStageSelector = Singleton<MapController>.instance.CreateCustomStageSelector();
            if (customStageSelector != null) {                
                customStageSelector.gameObject.transform.parent = sender.transform;
                
                customStageSelector.InitializeButtons(mapBuilding1.buildingStage, mapBuilding2.buildingStage, mapBuilding3.buildingStage);
            }
        }
    }
    
    private void BossTrophyUpdatedHandler(int numTrophies, int increment) {
    }
}
