using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that owns the loaded stage, tilt gravity, touch routing, capped particle spawning and
/// item drops; saves only the last loaded stage.
/// </summary>
public class StageController : Singleton<StageController>, ISavable {
	// Properties
	public StageScript currentStage { get; private set; }
	public static float gravityForce = 49f; // Force of gravity before aplying normalized direction modifier
	public Vector3 stageGravity {
		get { return currentGravity; }
	}
	public Vector3 normalizedGravity {
		get { return currentGravity.normalized; }
	}
	public GameObject currentStageNoAlphaCollection { get; private set; }
	public Texture currentStageNoAlphaTexture { get; private set; }

	private int MainLayerMask;
	private int HUDLayerMask;

	// Fields
	private Action<bool> stageLoadedDelegate;
	private HashSet<int> activeTouches = new HashSet<int>();
	/// <summary>
	/// Keyed by touch index; the object hit at Began is reused for every later event of that touch,
	/// even if the finger moves off it.
	/// </summary>
	private Dictionary<int, TouchableObject> allTouchedGOs = new Dictionary<int, TouchableObject>();
	private Dictionary<int, bool> touchedHUD = new Dictionary<int, bool>();

	// Variables shared across Game Reloads (Progressive gameplay) - Should not cause any side effects when bad practice is used.
	private StageID lastStage = StageID.Stage1; // Save result of load any stage so if player closes the game and reopens, the game loads the same stage
	private int currentPSCount;
	private List<GameObject> allManagedPS = new List<GameObject>();
	private int MAX_PS_COUNT = 20;
	private float minPSDelta = 0.1f;

	/// <summary>
	/// Static, so the gravity mode outlives a stage unload; only ResetStageGravity turns it off.
	/// </summary>
	private static bool deviceRotationGravity; // Toggles Rotation Gravity usage

	public Vector3 currentGravity = new Vector3(0, StageController.gravityForce * -1, 0);

	#region Drop Items
	public GameObject coinPrefab;
	public GameObject diamondPrefab;
	public GameObject heartPrefab;
	public GameObject trophyPrefab;
	public GameObject gotchaBallPrefab;

	private float dropItemDeltaTime = 0.1f;

	// MAX_ITEMS_TO_DROP is the limit for how many GameObjects we can drop at once
	// This is done to prevent performance issues when dropping too large a batch of coins all at once
	// The limit is apparently lower on iPhone 4 which has dynamic batching turned off
	private int MAX_ITEMS_TO_DROP = 20;
	#endregion

#region Initialization
	protected override void Awake() {
		base.Awake();
		// Every layer except NonTouchable, so GetTouchableObject ignores that layer alone.
		MainLayerMask = ~(1 << LayerMask.NameToLayer("NonTouchable"));
		HUDLayerMask = 1 << LayerMask.NameToLayer("HUD");

		GameController.instance.BossKilledDelegate += BossKilled;
		GameController.instance.GameStateUpdatedDelegate += GameStateUpdatedHandler;
		TouchController.instance.touchEvent += TouchEventHandler;
	}
#endregion

#region GravityFunctions
	protected void Update() {
		if (currentStage != null) {
			// Constant update based on rotation and Keyboard/Mobile checks
			if (!deviceRotationGravity) {
				// When y is not positive (screen tilted away), gravity keeps its last value
				// instead of flipping upward.
				float y = -1.0f * Input.acceleration.y;
				float x = Input.acceleration.x;

				if (y > 0) {
					x *= -1;
					// Sideways tilt is scaled down by 8 while vertical pull stays fixed; with
					// gravityForce 49 and x tilt 0.5, gravity becomes (-3.06, -49, 0) after the
					// sign flip.
					Physics.gravity = new Vector3(-x * gravityForce / 8f, -gravityForce, 0);
					currentGravity.x = Physics.gravity.x;
					currentGravity.y = Physics.gravity.y;
				}
			} else {
				Vector3 curr = Input.acceleration;
				// Vertical Gravity Enabled By If-Clause
				if ((curr.x < GHConst.TILT_THRESHOLD && curr.x > -GHConst.TILT_THRESHOLD) && (curr.y < GHConst.TILT_THRESHOLD && curr.y > -GHConst.TILT_THRESHOLD)) {
					// This sets gravity with a dead state if we have device gravity matching up with our intended angle.
					return;
				} else {
					currentGravity.x = curr.x * gravityForce;
					currentGravity.y = curr.y * gravityForce;
					// Only the direction comes from tilt; magnitude is always 49, regardless of
					// gravityForce.
					Physics.gravity = normalizedGravity * 49f;
				}
			}
		}
	}

	public void UseDeviceRotationForGravity() {
		deviceRotationGravity = true;
	}

	public void ResetStageGravity() {
		deviceRotationGravity = false;
		gravityForce = 49f;
	}
#endregion
#region StageFunctions
	// Attempts download an uncached Stage Asset. Will generate a prompt menu if stage is not cached.
	// Performs callback function with the result
	public void DownloadStage(StageID stageID, Action<bool> callback = null) {
		string bundleID = stageID.ToString();
		// Reports success without prompting when bundles are off, the stage is not bundled, or it
		// is already cached.
		if (!GameModel.useAssetBundles || !AssetBundleController.IsBundled(bundleID) || AssetBundleController.isCached(bundleID)) {
			if (callback != null) {
				callback(true);
			}
		} else {
			// If the stage is set to be bundles and not cached, prompt.
			Singleton<PanelModel>.instance.CreateConfirmationPanel(
				delegate(PanelScript panelScript) { // should download
					Singleton<AssetBundleController>.instance.DownloadAssetBundle(bundleID,
						delegate(AssetBundle assetBundle) {
							if (assetBundle != null) {
								// The bundle is only fetched into cache here; unloading with false
								// keeps any already loaded assets alive.
								assetBundle.Unload(false);
								if (callback != null) {
									callback(true);
								}
							} else {
								if (callback != null) {
									callback(false);
								}
							}
						});
				},
				delegate(PanelScript panelScript) { // don't download
					if (callback != null) {
						callback(false);
					}
				},

				delegate(PanelScript panelScript) { // pressed exit
					if (callback != null) {
						callback(false);
					}
				},
				"dl?", "Download Stage"
			);
		}
	}

	public void LoadLastStage(Action<bool> callback = null) {
		LoadStage(lastStage, callback);
	}

	public void LoadStage(StageID iStage, Action<bool> callback = null) {
		Singleton<HUD>.instance.SetMenuButtonHidden(false, 0.1f);
		// Only one load callback is kept; a newer LoadStage replaces a pending one.
		stageLoadedDelegate = null;	// Clear other param actions
		stageLoadedDelegate += callback;	// In theory, should simply clear on load, since stage reset can happen...
		string bundleID = iStage.ToString();
		if (GameModel.useAssetBundles && AssetBundleController.IsBundled(bundleID)) {
			// Check for cache
			if (AssetBundleController.isCached(bundleID)) {
				Singleton<AssetBundleController>.instance.LoadAssetFromBundle(bundleID, bundleID, LoadStageFromAssetBundle);
			}
			// If stage not yet cached...
			else {
				// If the player declines, no callback runs and no failure is reported.
				Singleton<PanelModel>.instance.CreateConfirmationPanel(
					delegate(PanelScript panelScript) {
						Singleton<AssetBundleController>.instance.LoadAssetFromBundle(bundleID, bundleID, LoadStageFromAssetBundle);
					}, null, null, "dl?", "Download Stage");
				
			}
		} else {
			GameObject stagePrefab = Resources.Load("Prefabs/Stages/" + bundleID) as GameObject;
			LoadStageFromPrefab(stagePrefab);
		}
		// Runs right away, even while a bundle load or prompt is still pending.
		Singleton<FinisherController>.instance.LoadFinisher(iStage);
	}

	private void LoadStageFromAssetBundle(object stagePrefab) {
		// A bundle without the prefab fails in LoadStageFromPrefab, which tells the load callback.
		LoadStageFromPrefab((GameObject) stagePrefab);
	}

	private void LoadStageFromPrefab(GameObject stagePrefab) {
		if (stagePrefab == null) {
			Debug.LogError("stage prefab not found");
			if (stageLoadedDelegate != null) {
				stageLoadedDelegate(false);
			}
			return;
		}
		// The previous stage is destroyed only once a valid prefab is in hand, so a failed load
		// keeps the old stage.
		UnloadCurrentStage();
		GameObject stage = Instantiate(stagePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		currentStage = stage.GetComponent<StageScript>();
		lastStage = currentStage.stageID;

		// Stage IDs above 30 share progress with the stage 30 lower, e.g. 35 reads stage 5's info.
		int localStageID = (int)StageController.instance.currentStage.stageID;
		// 'Hard' doesn't count as a real stage ID
		if (localStageID > 30) {
			localStageID -= 30;
		}
		
		StageInfo stageInfo = Singleton<StageModel>.instance.GetStageInfo((StageID)localStageID);
		int featuresToUnlock = stageInfo.unlockedFeatures;
		
		// decrement for win tile
		if (featuresToUnlock >= 3) {
			featuresToUnlock--;
		}
		
		for (int i = 0; i < featuresToUnlock; i++) {
			currentStage.ShowFeature(i); // Unfortunately performs string calculations in background
		}
		
		Singleton<HUD>.instance.HideLoadingScreen();
		Singleton<GameController>.instance.ChangeGameState(GameState.InGame);
		if (stageLoadedDelegate != null) {
			stageLoadedDelegate(true);
		}
	}

	public void DefeatBattleBoss(BossID bossID) {
		int localStageID = (int)StageController.instance.currentStage.stageID;
		// 'Hard' doesn't count as a real stage ID
		if (localStageID > 30) {
			localStageID -= 30;
		}

		StageInfo stageInfo = Singleton<StageModel>.instance.GetStageInfo((StageID)localStageID);

		stageInfo.IncreaseUnlockedFeatures();
		
		// Unlock count 3 maps to slot 2 and is skipped; counts above 3 move back one slot, keeping
		// this in step with LoadStageFromPrefab.
		int featureID = stageInfo.unlockedFeatures - 1;
		// skip ads for now
		if (featureID == 2) {
			return;
		} else {

			// decrement for win tile
			if (featureID > 2) {
				featureID--;
			}

			// show next
			currentStage.ShowFeature(featureID);
		}
	}

	public void BossKilled(BossID bossID) {
		// The multiplayer nerf scales the roll up, so a larger nerf lowers the drop chance.
		if (UnityEngine.Random.value * MultiplayerController.instance.GetMultiplayerNerfAmount() < Singleton<WeaponModel>.instance.GetWeaponPartDropChance()) {
			DropGotchaBall((Vector2)Singleton<BossController>.instance.GetLocalBoss().head.transform.position);
		}
	}

	private void UnloadCurrentStage() {
		if (currentStage == null) {
			return;
		}
		// Clears the boss water state so it does not carry into the next stage.
		BossScript.IsInWater(false);
		Destroy(currentStage.gameObject);
		currentStage = null;
	}

	private void GameStateUpdatedHandler(GameState newGameState) {
		if (newGameState == GameState.Map) {
			UnloadCurrentStage();
			WeaponController.instance.ResetWeapons();
			BossController.instance.RemoveAllBosses();
			StageController.instance.ClearAllManagedPS();
			
			Resources.UnloadUnusedAssets();
		}
	}

	public void LoadStageAtlas(StageID iStage) {
		string atlasPrefab = iStage.ToString() + "NoAlphaCollection";
		currentStageNoAlphaCollection = Resources.Load("Collections/" + atlasPrefab + " Data/" + atlasPrefab) as GameObject;
		currentStageNoAlphaTexture = Resources.Load("Collections/" + atlasPrefab + " Data/atlas0") as Texture;
		// Puts the loaded atlas texture onto the collection's first material; throws if either
		// resource is missing.
		currentStageNoAlphaCollection.GetComponent<tk2dSpriteCollectionData>().materials[0].mainTexture = currentStageNoAlphaTexture;
	}

	public void UnloadCurrentStageAtlas() {
		Resources.UnloadAsset(currentStage.background.Collection.materials[0].mainTexture);
	}

	public tk2dSpriteCollectionData GetCurrentCollectionData() {
		return currentStageNoAlphaCollection.GetComponent<tk2dSpriteCollectionData>();
	}
#endregion

#region Touch
	private void TouchEventHandler(int touchIndex, TouchType touchType, Vector3 worldPosition) {
		if (touchType == TouchType.Began) {
			activeTouches.Add(touchIndex);
			// HUD hits are decided once at Began; such touches never reach weapons, multiplayer or
			// stage objects.
			touchedHUD[touchIndex] = TouchedHUD(worldPosition);
			if (!touchedHUD[touchIndex]) {
				allTouchedGOs[touchIndex] = GetTouchableObject(worldPosition);
			} else {
				allTouchedGOs[touchIndex] = null;
			}
		}

		// Ignores moves or ends whose Began was never seen, such as touches that started before
		// subscription.
		if (!activeTouches.Contains(touchIndex)) {
			return;
		}

		// put all systems with touch input here
		if (!touchedHUD[touchIndex]) {
			WeaponController.instance.TouchAction(allTouchedGOs[touchIndex], touchIndex, touchType, worldPosition);
			MultiplayerController.instance.TouchAction(allTouchedGOs[touchIndex], touchIndex, touchType, worldPosition);
			if (allTouchedGOs[touchIndex] != null) {
				allTouchedGOs[touchIndex].TouchAction(touchIndex, touchType, worldPosition);
			}
			if (touchType == TouchType.Began) {
				List<DroppedItem> allDroppedItems = DroppedItem.allDroppedItems;
				// loop backwards in case items are removed during loop.
				int count = allDroppedItems.Count;
				// Destroyed items compare equal to null in Unity and are pruned here.
				for (int i = count - 1; i >= 0; i--) {
					if (allDroppedItems[i] != null) {
						allDroppedItems[i].ItemTouched(worldPosition);
					} else {
						allDroppedItems.RemoveAt(i);
					}
				}
			}
		}
		if (touchType == TouchType.Ended) {
			// Only the active set is cleared; the per-touch dictionaries are overwritten at the
			// next Began of that index.
			activeTouches.Remove(touchIndex);
		}
	}

	private bool TouchedHUD(Vector3 worldPosition) {
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
		Ray ray = Singleton<HUD>.instance.hudCamera.ScreenPointToRay(screenPos);
		// Converts the game-camera point to screen space, then casts from the HUD camera against
		// the HUD layer only.
		return Physics.Raycast(ray, Mathf.Infinity, HUDLayerMask);
	}
#endregion
#region Touch Functions
	// note that this is a crappy way of doing it,
	// a better way of doing it would be to combine this as a callback using the layers script
	public TouchableObject GetTouchableObject(Vector3 position) {
		// Casts along +Z from the touch's world point, so colliders behind the touch plane are
		// never hit.
		Ray ray = new Ray(position, Vector3.forward);
		
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, MainLayerMask)) {// restore Main
			GameObject objectHit = hit.collider.gameObject;
			TouchableObject touchable= objectHit.GetComponent<TouchableObject>();
			if (touchable != null) {
				return touchable;
			}
		}
		return null;
	}
#endregion

#region PS
	// Instantiate the Prefab, which is a particle emitter.
	public GameObject CreateManagedPS(GameObject iPrefab, Vector3 iPosition, Quaternion iRotation) {
		if (iPrefab == null) {
			return null;
		}
		GameObject returnGameObject = null;
		// Counts spawns per window, not live systems: each slot frees after minPSDelta, so at most
		// 20 new systems per 0.1 s; excess returns null.
		if (currentPSCount < MAX_PS_COUNT) { //NOTE: ONLY check if < MAX_PS_COUNT
			currentPSCount += 1;
			Invoke("DecrementPSCount", minPSDelta);
			returnGameObject = Instantiate(iPrefab, iPosition, iRotation) as GameObject;
			allManagedPS.Add(returnGameObject);
		}
		return returnGameObject;
	}

	public void AddManagedPS(GameObject psGO) {
		if (psGO != null) {
			allManagedPS.Add(psGO);
		}
	}

	private void DecrementPSCount() {
		currentPSCount -= 1;
	}

	public void ClearAllManagedPS() {
		foreach (GameObject go in allManagedPS) {
			if (go != null) {
				Destroy(go);
			}
		}
		allManagedPS.Clear();
		// Pending decrements are cancelled as well, so the counter cannot go negative after the
		// reset.
		currentPSCount = 0;
		CancelInvoke("DecrementPSCount");
	}
#endregion

#region Dropped Items
	public void DropCoins(int coins, Vector2 pos) {
		int actualCoinsToDrop = coins;
		// Anything above the cap is credited straight to the player; 35 coins drops 20 and adds 15
		// gold.
		if (coins  > MAX_ITEMS_TO_DROP) {
			actualCoinsToDrop = MAX_ITEMS_TO_DROP;
			Singleton<PlayerModel>.instance.AddGold(coins - MAX_ITEMS_TO_DROP);
		}
		// Coins always drop at the given position, unlike diamonds and hearts which may follow the
		// boss head.
		StartCoroutine(DropCoinsCoroutine(actualCoinsToDrop, pos));
	}

	public void DropDiamonds(int diamonds, Vector2 pos, bool dropAtBoss = true) {
		int actualDiamondsToDrop = diamonds;
		if (diamonds  > MAX_ITEMS_TO_DROP) {
			actualDiamondsToDrop = MAX_ITEMS_TO_DROP;
			Singleton<PlayerModel>.instance.AddDiamond(diamonds - MAX_ITEMS_TO_DROP);
		}
		StartCoroutine(DropPrefabsCoroutine(diamondPrefab, actualDiamondsToDrop, pos, dropAtBoss));
	}

	public void DropHearts(int hearts, Vector2 pos, bool dropAtBoss = true) {
		int actualHeartsToDrop = hearts;
		if (hearts  > MAX_ITEMS_TO_DROP) {
			actualHeartsToDrop = MAX_ITEMS_TO_DROP;
			Singleton<PlayerModel>.instance.AddHeart(hearts - MAX_ITEMS_TO_DROP);
		}
		StartCoroutine(DropPrefabsCoroutine(heartPrefab, actualHeartsToDrop, pos, dropAtBoss));
	}

	public void DropBossTrophy(Vector2 pos) {
		DropItem(trophyPrefab, 1, new Vector3( pos.x, pos.y, 0 ));
	}

	public void DropGotchaBall(Vector2 pos) {
		DropItem(gotchaBallPrefab, 1, new Vector3(pos.x, pos.y, 0));
	}

	/// <summary>
	/// Overload that fixes which weapon part the ball holds.
	/// </summary>
	public void DropGotchaBall(Vector2 pos, WeaponPartID droppedPart) {
		GameObject droppedGotchaBallGameObject = Instantiate(gotchaBallPrefab) as GameObject;
		GotchaBall droppedGotchaBall = droppedGotchaBallGameObject.GetComponent<GotchaBall>();
		droppedGotchaBall.Initialize(pos, 1, droppedPart);
	}

	private IEnumerator DropCoinsCoroutine(int coins, Vector2 position) {
		for (int i = 0; i < coins; i++) {
			DropItem(coinPrefab, 1, new Vector3( position.x, position.y , 0 ));
			AudioController.instance.PlaySound(SoundEnum.Impact14);
			yield return new WaitForSeconds(dropItemDeltaTime);
		}
	}

	private IEnumerator DropPrefabsCoroutine(GameObject prefab, int count, Vector2 position, bool dropAtBoss = true) {
		if (prefab == null) {
			Debug.LogError("Null Prefab");
			yield return null;
			yield break;
		}

		for (int i = 0; i < count; i++) {
			Vector3 pos = new Vector3(position.x, position.y, 0);
			BossScript oneBoss = BossController.instance.GetLocalBoss();
			// The boss head is re-read on every item, so a moving boss moves the drop point.
			if (oneBoss != null && dropAtBoss) { // Extra Singleton call to obtain Boss, not the most efficient call, but it is not frequently called.
				// make boss drop items relative to the head + a little extra to account for TNT being a tall boss
				pos = new Vector3(oneBoss.head.transform.position.x, oneBoss.head.transform.position.y + 1.5f, 0);
			}

			DropItem(prefab, 1, pos);

			AudioController.instance.PlaySound(SoundEnum.Impact21);
			yield return new WaitForSeconds(dropItemDeltaTime);
		}
	}

	private void DropItem(GameObject prefab, int containedCount, Vector2 position) {
		GameObject go = Instantiate(prefab) as GameObject;
		DroppedItem di = go.GetComponent<DroppedItem>();
		di.Initialize(position, containedCount);
	}
#endregion

#region ISavable
	public SaveDict GetSaveDict() {
		SaveDict saveDict = new SaveDict();
		saveDict.Add("lastStage", lastStage);
		return saveDict;
	}

	public void LoadSaveDict(SaveDict saveDict) {
		lastStage = saveDict.GetValueOrDefault<StageID>("lastStage", StageID.Stage1);
	}
#endregion
}
