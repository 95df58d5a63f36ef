/*
 * Runs a random meme weapon spawner whose intensity grows with use. The spawner keeps a "dankness"
 * score that each CreateWeapon call raises; the score sets how likely a random wub sound is and
 * whether a camera wobble with a colour-cycling overlay starts. Some picks spawn one weapon at
 * once, while ticks and the rain modes are handed to coroutines that spawn over several frames and
 * return null. SelectWeapon subscribes to boss deaths and DeselectWeapon and OnDestroy
 * unsubscribe. When the local boss dies, every coroutine, sound and weapon this manager made is
 * torn down and a "rekt" overlay is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DankMemesWeaponManager : WeaponManager
{
	public AudioClip[] wubs;
	public AudioSource loopedAudio;
	
	public tk2dSprite overlaySprite;
	
	public GameObject rektOverlayPrefab;
	
	public GameObject rainbowTextWeapon;
	public GameObject codTickWeapon;
	public GameObject mountainDewWeapon;
	public GameObject doritosWeapon;
	public GameObject airHornWeapon;
	public GameObject illuminatiWeapon;
	public GameObject lensFlareWeapon;
	public GameObject explosionWeapon;
	
	/// <summary>
	/// Grows by 0.8 per CreateWeapon call at weapon level 0 and by 1 at other levels. It is reset
	/// to 0 on select and on local boss death.
	/// </summary>
	private float presentDankness;
	
	/// <summary>
	/// Holds the wub sources so BossDeathHandler can destroy them. Entries may already be
	/// destroyed, so the loop checks for null.
	/// </summary>
	private List<AudioSource> activeWubs = new List<AudioSource>();
	
	private bool isWobblingCamera;
	
	public override void SelectWeapon()
	{
		base.SelectWeapon();
		
		presentDankness = 0;
		// Places the overlay at the origin in front of the scene. DeselectWeapon parks it at
		// 999,999 instead, and both calls clear its colour to transparent.
		overlaySprite.transform.position = new Vector3(0f, 0f, -15f);
		overlaySprite.color = Vector4.zero;
		Singleton<BossController>.instance.bossDeathDelegate += new BossController.BossDeathDelegate(this.BossDeathHandler);
	}
	
	public override void DeselectWeapon()
	{
		overlaySprite.transform.position = new Vector3(999f, 999f, -15f);
		overlaySprite.color = Vector4.zero;
		Singleton<BossController>.instance.bossDeathDelegate -= new BossController.BossDeathDelegate(this.BossDeathHandler);
		loopedAudio.Stop();
		base.DeselectWeapon();
	}
	
	protected override void OnDestroy()
	{
		Singleton<BossController>.instance.bossDeathDelegate -= new BossController.BossDeathDelegate(this.BossDeathHandler);
		base.OnDestroy();
	}
	
	private void BossDeathHandler(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		// Only the local player's boss triggers the teardown; deaths of other players' bosses are
		// ignored.
		if (Singleton<BossController>.instance.GetLocalBoss().ownerPlayerID == iOwnerID)
		{
			Debug.Log("Local boss dead");
			presentDankness = 0;
			// This stops the tick, rain and wobble coroutines, so no more weapons spawn after the
			// weapons below are destroyed.
			base.StopAllCoroutines();
			if (isWobblingCamera)
			{
				StopCameraWobbles();
			}
			foreach (AudioSource activeWab in activeWubs)
			{
				if (activeWab != null)
				{
					Destroy(activeWab.gameObject);
				}
			}
			activeWubs.Clear();
			foreach (WeaponScript activeWeapon in allActiveWeapons)
			{
				if (activeWeapon != null)
				{
					Destroy(activeWeapon.gameObject);
				}
			}
			
			loopedAudio.Stop();
			Instantiate(rektOverlayPrefab, new Vector3(0f, 0f, -10f), Quaternion.identity);
		}
	}
	
	public override WeaponScript CreateWeapon(Vector3 spawnPos, Quaternion rotation)
	{
		//Check number allowed
		if (maximumCount[weaponLevel] >= 0 && allActiveWeapons.Count >= maximumCount[weaponLevel])
		{
			if (maxCountPreventsCreation)
			{
				return null;
			}
			else if (allActiveWeapons[0] != null)
			{
				allActiveWeapons[0].DestroyWeapon();
			}
		}
		
		if (Singleton<BossController>.instance.GetLocalBoss().bossDead)
		{
			return null;
		}
		
		if (!loopedAudio.isPlaying)
		{
			loopedAudio.Play();
		}
		
		// Succeeds with probability dankness/75, and always once dankness is 75 or more. For
		// example, a dankness of 15 gives a 20% chance per call.
		if (75f * UnityEngine.Random.value < presentDankness)
		{
			activeWubs.Add(AudioController.instance.PlaySound(wubs[Random.Range(0, wubs.Length)], Random.insideUnitSphere, 0.5f));
		}
		
		//Do camera wobbles
		if (!isWobblingCamera && presentDankness > 20f && 75f * UnityEngine.Random.value < presentDankness)
		{
			StartCameraWobbles(presentDankness);
		}
		
		//Determine which weapon to create
		GameObject weaponGO = null;
		// The bands for this roll are 0–0.13 ticks, 0.13–0.2 rain, 0.2–0.27 air horn, 0.27–0.38
		// illuminati, 0.38–0.5 explosion, 0.5–0.6 lens flare and the rest rainbow text. That gives
		// rainbow text a 40% share.
		float random = UnityEngine.Random.value;
		if (weaponLevel == 0)
		{
			presentDankness += 0.8f;
			if (random < 0.13f)
			{
				//Ticks
				StartCoroutine(SpawnCODTicks(spawnPos));
				// Ticks are spawned by the coroutine, so there is no single WeaponScript to
				// return.
				return null;
			}
			else if (random < 0.2f)
			{
				//Mountain Dew supermode
				StartCoroutine(SpawnRainWeapons(mountainDewWeapon, spawnPos));
				
				return null;
			}
			else if (random < 0.27f)
			{
				//Air horn
				weaponGO = airHornWeapon;
			}
			else if (random < 0.38f)
			{
				//Illuminati cards
				weaponGO = illuminatiWeapon;
			}
			else if (random < 0.5f)
			{
				//Explosion
				weaponGO = explosionWeapon;
			}
			else if (random < 0.6f)
			{
				//Lens Flare
				weaponGO = lensFlareWeapon;
			}
			else
			{
				//Rainbow text
				weaponGO = rainbowTextWeapon;
			}
		}
		else
		{
			presentDankness += 1f;
			if (random < 0.13f)
			{
				//Ticks
				StartCoroutine(SpawnCODTicks(spawnPos));
				
				return null;
			}
			else if (random < 0.2f)
			{
				//Mountain Dew / Doritos supermode
				if (Random.value < 0.5f)
				{
					StartCoroutine(SpawnRainWeapons(mountainDewWeapon, spawnPos));
				}
				else
				{
					StartCoroutine(SpawnRainWeapons(doritosWeapon, spawnPos));
				}
				return null;
			}
			else if (random < 0.27f)
			{
				//Air horn
				weaponGO = airHornWeapon;
			}
			else if (random < 0.38f)
			{
				//Illuminati cards
				weaponGO = illuminatiWeapon;
			}
			else if (random < 0.5f)
			{
				//Explosion
				weaponGO = explosionWeapon;
			}
			else if (random < 0.6f)
			{
				//Lens Flare
				weaponGO = lensFlareWeapon;
			}
			else
			{
				//Rainbow text
				weaponGO = rainbowTextWeapon;
			}
		}
		
		GameObject weaponObj = null;
		WeaponScript weaponScript = null;
		
		//Create weapon
		weaponObj = Instantiate(weaponGO, spawnPos, rotation) as GameObject;
		if (weaponObj != null)
		{
			weaponScript = weaponObj.GetComponent<WeaponScript>();
			if (weaponScript != null)
			{
				weaponScript.InitWeapon(weaponLevel);
				weaponScript.ApplyCustomization(currentCustomization);
				// Hooks the weapon's destroy event into the base handler, which is expected to
				// remove it from allActiveWeapons.
				weaponScript.destroyWeaponDelegate += new System.Action<WeaponScript>(WeaponDestroyHandler);
				allActiveWeapons.Add(weaponScript);
				Singleton<WeaponController>.instance.RegisterWeapon(weaponObj);
			}
			else
			{
				UnityEngine.Debug.LogError("Unable to find WeaponScript in <" + weaponObj + ">");
			}
		}
		return weaponScript;
	}
	
	private IEnumerator SpawnCODTicks(Vector3 spawnPos)
	{
		GameObject weaponGO = null;
		WeaponScript weaponScript = null;
		
		// The integer Random.Range excludes its upper bound, so this spawns 3 to 6 ticks.
		int howMany = Random.Range(3, 7);
		for (int i = 0; i < howMany; i++)
		{
			// Tick i is scattered up to i units from spawnPos. Tick 0 lands exactly on spawnPos,
			// and later ticks spread wider.
			weaponGO = Instantiate(codTickWeapon, spawnPos + (Vector3)(i * Random.insideUnitCircle), Quaternion.identity) as GameObject;
			if (weaponGO != null)
			{
				weaponScript = weaponGO.GetComponent<WeaponScript>();
				if (weaponScript != null)
				{
					weaponScript.InitWeapon(weaponLevel);
					weaponScript.destroyWeaponDelegate += new System.Action<WeaponScript>(WeaponDestroyHandler);
					allActiveWeapons.Add(weaponScript);
					Singleton<WeaponController>.instance.RegisterWeapon(weaponGO);
				}
			}
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	private IEnumerator SpawnRainWeapons(GameObject weaponPrefab, Vector3 spawnPos)
	{
		GameObject weaponGO = null;
		DankMemesRainWeaponScript rainScript = null;
		
		int howManyWaves = 4;
		int howManyPerWave = 4;
		Vector3 baseSpawnPos = Vector3.zero;
		Vector3 moveDirection = Vector3.zero;
		Vector3 offset = Vector3.zero;
		
		bool isHorizontal = false;
		
		// A touch above y = −2 rains from the top and one below rains from the bottom. Within
		// those, x > 1 or x < −1 picks a corner and anything between picks the centre. Only y
		// exactly −2 reaches the left/right branches.
		if (spawnPos.y > -2f)
		{
			//Spawn above
			if (spawnPos.x > 1f)
			{
				//Corner - Top Right
				baseSpawnPos = new Vector3(10f, 10f, -0.5f);
				moveDirection = new Vector3(-1f, -1f, 0f);
				offset = new Vector3(-1f, 1f, 0f);
			}
			else if (spawnPos.x < -1f)
			{
				//Corner - Top Left
				baseSpawnPos = new Vector3(-10f, 10f, -0.5f);
				moveDirection = new Vector3(1f, -1f, 0f);
				offset = new Vector3(-1f, -1f, 0f);
			}
			else
			{
				//Vertical
				baseSpawnPos = new Vector3(0f, 10f, -0.5f);
				moveDirection = new Vector3(0, -1f, 0f);
				offset = new Vector3(-1.5f, 0f, 0f);
				isHorizontal = true;
			}
		}
		else if (spawnPos.y < -2f)
		{
			//Spawn below
			if (spawnPos.x > 1f)
			{
				//Corner - Bot Right
				baseSpawnPos = new Vector3(10f, -10f, -0.5f);
				moveDirection = new Vector3(-1f, 1f, 0f);
				offset = new Vector3(-1f, -1f, 0f);
			}
			else if (spawnPos.x < -1f)
			{
				//Corner - Bot Left
				baseSpawnPos = new Vector3(-10f, -10f, -0.5f);
				moveDirection = new Vector3(1f, 1f, 0f);
				offset = new Vector3(-1f, 1f, 0f);
			}
			else
			{
				//Vertical - Bot
				baseSpawnPos = new Vector3(0f, -10f, -0.5f);
				moveDirection = new Vector3(0, 1f, 0f);
				offset = new Vector3(-1.5f, 0f, 0f);
				isHorizontal = true;
			}
		}
		else if (spawnPos.x < 0f)
		{
			//Spawn on left
			baseSpawnPos = new Vector3(-10f, 0f, -0.5f);
			moveDirection = new Vector3(1f, 0, 0f);
			offset = new Vector3(0f, 1.3f, 0f);
		}
		else
		{
			//Spawn on right
			baseSpawnPos = new Vector3(10f, 0f, -0.5f);
			moveDirection = new Vector3(-1f, 0, 0f);
			offset = new Vector3(0f, 1.3f, 0f);
		}
		// Doubling sets the row spacing. For example, the vertical cases step 3 units along x and
		// the side cases step 2.6 along y.
		offset *= 2f;
		
		for (int i = 0; i < howManyWaves; i++)
		{
			for (int j = 0; j < howManyPerWave; j++)
			{
				// Each wave has 4 items at multipliers j − 2 (−2…1). Odd waves add 1 (−1…2), so
				// alternate waves are staggered by one slot. For the top-centre case this gives x
				// = 6,3,0,−3 and then 3,0,−3,−6.
				weaponGO = Instantiate(weaponPrefab, baseSpawnPos + (j + (i % 2) - howManyPerWave / 2f) * -offset, Quaternion.identity) as GameObject;
				if (weaponGO != null)
				{
					rainScript = weaponGO.GetComponent<DankMemesRainWeaponScript>();
					if (rainScript != null)
					{
						rainScript.InitWeapon(weaponLevel);
						rainScript.SetMovementVector(moveDirection);
						rainScript.destroyWeaponDelegate += new System.Action<WeaponScript>(WeaponDestroyHandler);
						allActiveWeapons.Add(rainScript);
					}
				}
			}
			
			AudioController.instance.PlaySound(new SoundEnum[]{ SoundEnum.Swing1, SoundEnum.Swing2, SoundEnum.Swing4 }, baseSpawnPos, 1f);
			// Waves that fall vertically as a horizontal row wait 0.25 s between them, and the
			// others wait 0.15 s. Four waves of 4 make 16 items.
			yield return new WaitForSeconds(isHorizontal ? 0.25f : 0.15f);
		}
	}
	
	private void StartCameraWobbles(float dankness)
	{
		// The flag blocks a second wobble until DoCameraWobbles ends and calls StopCameraWobbles.
		isWobblingCamera = true;
		Singleton<MainCameraScript>.instance.StartCameraWobbles(dankness);
		StartCoroutine(DoCameraWobbles(dankness));
	}
	
	private void StopCameraWobbles()
	{
		overlaySprite.color = Vector4.zero;
		isWobblingCamera = false;
	}
	
	private IEnumerator DoCameraWobbles(float dankness)
	{
		float danknessModifier = dankness / 75f;
		
		// The overlay starts at (255,17,17). Each phase moves 17 per frame from one channel to the
		// next.
		int[] rgbColour = new int[3];
		rgbColour[0] = 255;
		rgbColour[1] = 17;
		rgbColour[2] = 17;
		
		int decColour = 0;
		while (decColour < 3)
		{
			// The channel that rises is the next one, wrapping from 2 back to 0. The phases run
			// 0→1, 1→2 and 2→0, so the colour cycle ends where it began.
			int incColour = (decColour == 2 ? 0 : decColour + 1);
			
			//Fade between previous and next colours
			for (int i = 17; i < 255; i += 17)
			{
				rgbColour[decColour] -= 17;
				rgbColour[incColour] += 17;
				// Entry 2 of the array goes to green and entry 1 to blue. The overlay's alpha is
				// fixed at 0.3.
				Color lightColor = new Color(rgbColour[0] / 255f, rgbColour[2] / 255f, rgbColour[1] / 255f, 0.3f);
				overlaySprite.color = lightColor;
				
				yield return null;
			}
			
			decColour++;
		}
		
		StopCameraWobbles();
	}
}
