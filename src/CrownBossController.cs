/*
 * Runs one crown boss fight. Once the model approves the start, it loads a stage, spawns the boss
 * with the current customization and registers it under the player's login name. It then runs a
 * coroutine each frame until the boss dies or is gone. On a kill it asks the model to verify the
 * win with the server. isCrownBattle is set when the fight starts and cleared when the coroutine
 * exits.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class CrownBossController : Singleton<CrownBossController>
{
	public bool isCrownBattle{get;private set;}
	
	
	public void EngageCrownBossBattle()
	{
		// The model shows its own alert when the clock is not synced with the server; if the model
		// refuses, nothing happens here.
		if(Singleton<CrownBossModel>.instance.VerifyCrownBossBegin())
		{
			StartCrownBossBattle();		
		}
	}
	
	private void StartCrownBossBattle()
	{
		isCrownBattle = true;
		
		
		
		List<StageID> availableStages = new List<StageID>();
		foreach (KeyValuePair<StageID, StageInfo> entry in Singleton<StageModel>.instance.allStageInfo)
		{
			if(!entry.Value.IsLocked())//check if locked
			{
				availableStages.Add(entry.Key);
			}
		}
		
		// The int overload of Random.Range excludes the upper bound, so the index falls in 0 to
		// Count-1.
		StageID randomStage = availableStages[UnityEngine.Random.Range(0, availableStages.Count)];
		
		randomStage = StageID.Stage1;
		
		
		Singleton<StageController>.instance.LoadStage(randomStage, null);		
		
		
		// The login name is the key for this boss, and the coroutine start below looks the boss up
		// with the same key.
		Singleton<BossController>.instance.SpawnBoss(
			Singleton<CrownBossModel>.instance.GetCurrentBossCustomization(), 
			Singleton<AccountModel>.instance.loginName,
			Vector3.zero,
			ServerVarsModel.crownBossHealth
		, 0);
		
		StartCoroutine(CrownBossBattleHelper(Singleton<BossController>.instance.GetBoss(Singleton<AccountModel>.instance.loginName)));
		
		
	}
	
	private IEnumerator CrownBossBattleHelper(BossScript crownBossScript)
	{
		// The first special action comes after 15 seconds, then every 10 seconds after that.
		float actionTimer = 15;
		// A destroyed Unity object compares equal to null, so the loop also ends when the boss
		// object is removed without being killed.
		while(crownBossScript != null)//while the level is going
		{
			if(crownBossScript.bossDead)
			{
				// The boss's recovery coroutine is stopped by name before the win is reported.
				crownBossScript.StopCoroutine("StartRecoveringSoon");
				WinBattle();
				break;
			}
			actionTimer -= Time.deltaTime;
			if(actionTimer <= 0)
			{
				actionTimer = 10;
				// Each action is a 50/50 choice between defending and running around the screen.
				if(UnityEngine.Random.value < .5f)
				{
					crownBossScript.bossActionMachine.PlayState(BossActionStateID.BossDefend);
				}
				else
				{
					crownBossScript.bossActionMachine.PlayState(BossActionStateID.RunAroundScreen);
				}
			}		
			// Waits one frame, so Time.deltaTime above counts down in real seconds.
			yield return null;
		}
		
		//both returning and destroying
		isCrownBattle = false;
		Debug.Log("CROWN BATTLE OVER");
	}
	
	
	private void WinBattle()
	{
		Debug.Log("BEAT CROWN BOSS");	
		
		
		// The reward, or no reward, is decided in the server callback inside the model, not here.
		Singleton<CrownBossModel>.instance.VerifyCrownBossBeat();
	}
}
