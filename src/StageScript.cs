/*
 * Component on a stage prefab that fits its walls to the device and routes splats and feature
 * reveals into the stage. Awake shifts the whole stage on iPad. Start may raise the top wall, pins
 * the side walls to the screen edges, then tags all four walls and gives each a WallScript naming
 * its side. The splat methods try splatter areas in list order and stop at the first that accepts,
 * optionally limited to one orientation. ShowFeature activates a feature by its index in
 * stageFeatures.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StageScript : MonoBehaviour {
	[Serializable] public struct SplatterAreasPair {
		public SplatterAreaOrientation type;
		public List<StageSplatterArea> splatterAreas;
	}

	// Properties
	public StageID stageID;

	// Main Variables
	public GameObject topWallGO;
	public GameObject bottomWallGO;
	public GameObject leftWallGO;
	public GameObject rightWallGO;
	public tk2dSprite background;
	public List<SplatterAreasPair> splatterAreas;
	/// <summary>
	/// Indexed by feature number: StageController shows entries 0 up to the unlocked count, so list
	/// order sets the reveal order.
	/// </summary>
	public List<StageFeatureScript> stageFeatures = new List<StageFeatureScript>(6);
	
	public bool moveTopOnIpad = true;
	
	#region Initialization
	public virtual void Awake() {
		if (GameModel.IsIPad()) {
			transform.position += GHConst.IPAD_STAGE_POS;
		}
	}

	public virtual void Start() {
		if (moveTopOnIpad && GameModel.IsIPad()) {
			Vector3 topWallLoc = topWallGO.transform.localPosition;
			// On iPad the top wall's local height becomes 9.2 in place of the prefab's value.
			topWallLoc.y = 9.2f;
			topWallGO.transform.localPosition = topWallLoc;
		}

		// The left wall gets offset -1.01 anchored center-right, and the right wall gets +1.01
		// anchored center-left. In and out positions are equal and animDuration is 0, so each wall
		// has one fixed spot for MoveIn below to use.
		Vector3 rightPos = new Vector3(-1.01f, 0, 0);
		UILocationInfo rightLocInfo = leftWallGO.gameObject.AddComponent<UILocationInfo>();
		rightLocInfo.Pos_IN = rightPos;
		rightLocInfo.Pos_OUT = rightPos;
		rightLocInfo.Pos_IN_IPAD = rightPos;
		rightLocInfo.Pos_OUT_IPAD = rightPos;
		rightLocInfo.anchor = UILocationInfo.Anchor.CenterRight;

		rightLocInfo.animDuration = 0;

		Vector3 leftPos = new Vector3(1.01f, 0, 0);
		UILocationInfo leftLocInfo = rightWallGO.gameObject.AddComponent<UILocationInfo>();
		leftLocInfo.Pos_IN = leftPos;
		leftLocInfo.Pos_OUT = leftPos;
		leftLocInfo.Pos_IN_IPAD = leftPos;
		leftLocInfo.Pos_OUT_IPAD = leftPos;
		leftLocInfo.anchor = UILocationInfo.Anchor.CenterLeft;
		
		leftLocInfo.animDuration = 0;

		GHTool.MoveIn(leftWallGO);
		GHTool.MoveIn(rightWallGO);

		leftWallGO.AddComponent<WallScript>().wallId = WallID.Left;
		rightWallGO.AddComponent<WallScript>().wallId = WallID.Right;
		topWallGO.AddComponent<WallScript>().wallId = WallID.Top;
		bottomWallGO.AddComponent<WallScript>().wallId = WallID.Bottom;
		
		leftWallGO.tag = GHConst.TAG_WALL;
		rightWallGO.tag = GHConst.TAG_WALL;
		topWallGO.tag = GHConst.TAG_WALL;
		bottomWallGO.tag = GHConst.TAG_WALL;
	}
#endregion
#region Make Splats
	public GameObject CreateSplatObject(GameObject prefab, Vector3 position, Quaternion rotation, bool adjustGameObject = true) {
		foreach (SplatterAreasPair pair in splatterAreas) {
			foreach (StageSplatterArea sSArea in pair.splatterAreas) {
				// A null result means this area declined, so the search moves on; null overall
				// means no area took the splat.
				GameObject returnGameObject = sSArea.CreateSplatterObject(prefab, position, rotation, adjustGameObject);
				if (returnGameObject != null) {
					return returnGameObject;
				}
			}
		}
		return null;
	}

	public GameObject CreateSplatObject(GameObject prefab, Vector3 position, Quaternion rotation, SplatterAreaOrientation whereToSplat, bool adjustGameObject = true) {
		foreach (SplatterAreasPair pair in splatterAreas) {
			// Only areas whose pair orientation matches are tried; if no pair has that
			// orientation, the result is null.
			if (pair.type == whereToSplat) {
				foreach (StageSplatterArea sSArea in pair.splatterAreas) {
					GameObject returnGameObject = sSArea.CreateSplatterObject(prefab, position, rotation, adjustGameObject);
					if (returnGameObject != null) {
						return returnGameObject;
					}
				}
			}
		}
		return null;
	}

	public bool AttachSplatObject(GameObject goToAttach, bool adjustGameObject = true) {
		foreach (SplatterAreasPair pair in splatterAreas) {
			foreach (StageSplatterArea sSArea in pair.splatterAreas) {
				if (sSArea.AttachSplatterObject(goToAttach, adjustGameObject)) {
					return true;
				}
			}
		}
		return false;
	}

	public bool AttachSplatObject(GameObject goToAttach, SplatterAreaOrientation whereToSplat, bool adjustGameObject = true) {
		foreach (SplatterAreasPair pair in splatterAreas) {
			if (pair.type == whereToSplat) {
				foreach (StageSplatterArea sSArea in pair.splatterAreas) {
					if (sSArea.AttachSplatterObject(goToAttach, adjustGameObject)) {
					    return true;
					}
				}
			}
		}
		return false;
	}
#endregion
#region Features
	public void ShowFeature(int featureID, bool show=true) {
		// Out-of-range indices and empty slots are ignored, so callers may pass counts beyond the
		// list's length.
		if (stageFeatures.Count > featureID && featureID >= 0 && stageFeatures[featureID] != null) {
			stageFeatures[featureID].ShowFeature();
		}
	}
#endregion
}
