/*
 * Replaces the sprite's texture with a generated boss sheet once the sprite's mesh exists.
 * SetBossSheet waits a frame, then polls each frame for a child MeshRenderer for up to 10.5 s.
 * SetSheet then copies the sheet's pixels into that renderer's main texture.
 */
using UnityEngine;
using System.Collections;

public class IntroLWFSprite : LWFSprite {
	
	public void SetBossSheet(BossInfo iBossInfo)
	{
		StartCoroutine(SetBossSheetSoon(iBossInfo));
	}
	
	IEnumerator SetBossSheetSoon(BossInfo iBossInfo)
	{
		yield return null;
		
		float expireTime = Time.time + 10.5f;
		while (GetComponentInChildren<MeshRenderer>() == null)
		{
			if (Time.time >= expireTime)
			{
				if (GameModel.isTestMode)
				Debug.LogError("Could not get the Mesh Render for the Boss Info Boss");
				
				yield break;
			}
			
			yield return null;
		}
		
		SetSheet(iBossInfo);
	}
	
	void SetSheet(BossInfo iBossInfo)
	{
		Texture2D tex = GetComponentInChildren<MeshRenderer>().material.mainTexture as Texture2D;
		
		Texture2D bossTexture = (Texture2D)Singleton<BossController>.instance.CreateSheet(iBossInfo, BossSizeLWF.Normal);
		
		
		var pixels = bossTexture.GetPixels32();
		
		// The texture is resized first so its pixel count matches the copied array; Apply then
		// uploads the change.
		tex.Resize(bossTexture.width, bossTexture.height);
		tex.SetPixels32(pixels);
		tex.Apply();
	}
}
