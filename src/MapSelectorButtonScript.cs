/*
 * Shows one map in the selector with its number, background art, a lock box and a highlight when
 * it is the loaded map. A tap loads the map, or opens the locked-map panel if the map is locked.
 */
using UnityEngine;
using System.Collections;

public class MapSelectorButtonScript : MonoBehaviour {

    public GameObject lockBox;
    public GameObject selectedBox;
    public tk2dTextMesh mapNumber;
    public tk2dSprite mapImageBG;
    
    public UIButton mapButton;
    
    public MapInfo buttonMapInfo {get; private set;}
	
	void Start() {
		mapButton.AddInputDelegate(this.MapButtonPressedHandler);
	}
	
	public void SetUpMapButton(MapInfo mapInfo) {
        buttonMapInfo = mapInfo;
        UpdateMapButton();
	}

    public void UpdateMapButton() {
        // Requires SetUpMapButton to have supplied the map info first.
        bool mapIsLocked = buttonMapInfo.isLocked;
        lockBox.SetActive(mapIsLocked);    

        mapNumber.text = ((int) buttonMapInfo.mapID).ToString();
        
        // Backgrounds repeat every ten maps, e.g. map 13 uses MapSelectorButtonMap3, and a
        // remainder of 0, as for map 20, maps to MapSelectorButtonMap10.
        string mapImageBGString = "MapSelectorButtonMap" + ((int) buttonMapInfo.mapID % 10).ToString();
        if (mapImageBGString == "MapSelectorButtonMap0") {
            mapImageBGString = "MapSelectorButtonMap10";
        }
        mapImageBG.SetSprite(mapImageBGString);
        
        if (Singleton<MapController>.instance.currentMap != null && Singleton<MapController>.instance.currentMap.mapID == this.buttonMapInfo.mapID) {
            selectedBox.SetActive(true);    
        } else {
            selectedBox.SetActive(false);    
        }
    }
    
    private void MapButtonPressedHandler(ref POINTER_INFO ptr)
    {
		// A tap acts and restores normal scale. A press grows the button to 1.1 only while it is
		// enabled. A release, or dragging off, restores the scale.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
	        if (buttonMapInfo != null) {
	            if (!this.buttonMapInfo.isLocked) {
	                Singleton<MapController>.instance.LoadMap(this.buttonMapInfo.mapID);
	            } else {
	                Singleton<PanelModel>.instance.CreateMapLockedPanel(this.buttonMapInfo);
	            }
	        }
			gameObject.transform.localScale= new Vector3(1,1,1);

		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && mapButton.enabled) {
			gameObject.transform.localScale= new Vector3(1.1f,1.1f,1);

		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			gameObject.transform.localScale= new Vector3(1,1,1);
		}   
    }
	
	private void ScaleUpGO(GameObject iGO){
        StartCoroutine("ScaleUpGOHelper", iGO);
	}
	
	private IEnumerator ScaleUpGOHelper(GameObject iGO){
        Vector3 originalScale = iGO.transform.localScale;
		float DUR = 0.1f;
		GHTool.ScaleTo(iGO, new Vector3(1.1f,1.1f,1.1f), DUR);
        yield return new WaitForSeconds(DUR);
		GHTool.ScaleTo(iGO, originalScale, DUR);
	}
}
