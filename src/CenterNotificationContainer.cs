/*
 * Shows one localized notification line in a background box sized to the text, then fades both
 * out. ShowText plays a click unless the notice is an alert or error, scales the box width and
 * wrap width to the HUD camera, grows the box height per text line and publishes that height. It
 * then starts a timed fade that raises doneShowing when finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CenterNotificationContainer : MonoBehaviour {
	private float textY = 8f;
	private float textExtraY = 72f;
	
	public tk2dTextMesh containerText;
	public tk2dSlicedSprite bgSprite;
	
	private float bgFactor = 0.01041667f;
	private float testCameraWidth = 8.95f;
	public float height {get; private set;}
	
	protected float timeToFade = 4.0f;
	protected float fadeTime = 2.0f;
	
	public bool doneShowing;
	
	public void ShowText(string iText, NotificationType iType, bool playSound)
	{
		if (iType != NotificationType.Alert && iType != NotificationType.Error && playSound)
		{
			AudioController.instance.PlaySound(SoundEnum.Click);
		}
	
		Singleton<LocalizationModel>.instance.SetFont(containerText);
		iText = Singleton<LocalizationModel>.instance.GetLocalizedString(iText);
		
		// The ratio is relative to the 8.95 reference, so a camera product of exactly 8.95 gives a
		// scale of 1 and leaves the widths unchanged.
		float cameraScaleX = Singleton<HUD>.instance.hudCamera.orthographicSize * HUD.GetAspectRatio();
		float scaleX = cameraScaleX / testCameraWidth;
		
		float newBgSpriteWidth = bgSprite.dimensions.x * scaleX;
		containerText.wordWrapWidth = (int)(containerText.wordWrapWidth * scaleX);
		
		// Lines are counted on the formatted text so that wrapped lines count as well as explicit
		// breaks. For example, "A\nB" gives returnCount 2.
		char[] stringChar = containerText.FormatText(iText).ToCharArray();
		int returnCount = 1;
		for (int iChar = 0; iChar < stringChar.Length; iChar++)
		{
			if (stringChar[iChar] == '\n')
			{
				returnCount++;
			}
		}
		
		// With the defaults, two lines give 8 + 2 * 72 = 152 for the box height.
		float newBgSpriteHeight = textY + (((float)returnCount) * textExtraY);
		bgSprite.dimensions = new Vector2(newBgSpriteWidth, newBgSpriteHeight);
		// Height is exposed in scaled units so callers can read it after ShowText.
		height = bgFactor * newBgSpriteHeight;
		containerText.text = iText;
		StartCoroutine(FadeAndDestroySoon());
	}
	
	public void SetColor(Color iColor)
	{
	}
	
	/// <summary>
	/// Waits timeToFade, fades text and box together over fadeTime, then sets doneShowing. That is
	/// 6 seconds in total with the defaults.
	/// </summary>
	protected virtual IEnumerator FadeAndDestroySoon()
	{
		yield return new WaitForSeconds(timeToFade);
		GHTool.FadeTo(containerText.gameObject, 0.0f, fadeTime);
		GHTool.FadeTo(bgSprite.gameObject, 0.0f, fadeTime);
		yield return new WaitForSeconds(fadeTime);
		doneShowing = true;
	}
}
