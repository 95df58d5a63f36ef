/*
 * Pulses every listed sprite's alpha between maxAlpha and minAlpha for as long as the object is
 * enabled.
 */
using UnityEngine;

public class BossBattleRedBorder : MonoBehaviour 
{
	public tk2dBaseSprite[] allSprites;
	public float minAlpha = 0.0f;
	public float maxAlpha = 0.6f;
	public float flashTime = 1.0f;
	void OnEnable () 
	{
		LeanTween.value(gameObject, UpdateBorderAlpha, maxAlpha, minAlpha, flashTime).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
	}
	
	void UpdateBorderAlpha(float alpha)
	{		
		Color alphaColor = Color.white;
		alphaColor.a = alpha;
		
		foreach(tk2dBaseSprite sprite in allSprites)
		{
			sprite.color = alphaColor;	
		}
	}
	
	void OnDisable()
	{
		// Cancels the tween so re-enabling does not stack a second loop.
		LeanTween.cancel(gameObject);
	}
}
