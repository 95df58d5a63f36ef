using UnityEngine;
using System.Collections;

/// <summary>
/// The boss's speech bubble. BossScript sets the text, places the bubble above the head and fades it
/// in, then fades it out after a while; in between the bubble follows the head. The bubble is not a
/// child of the boss, so it removes itself once the boss it belongs to is gone. A hidden bubble is
/// only see-through, never inactive, so that it keeps watching its boss.
/// </summary>
public class BubbleScript : MonoBehaviour
{
	private const float FADE_TIME = 0.3f;
	// Same offset and depth BossScript places the bubble at.
	private const float HEAD_OFFSET_Y = 0.38f;
	private const float BUBBLE_Z = -2f;

	public tk2dTextMesh bubbleText;
	public tk2dBaseSprite bubbleBackground;

	public bool isShowing { get; private set; }

	private Transform bossTransform;
	private bool hadBossTransform;
	private float alpha = 1f;

	public void SetBossTransform(Transform t)
	{
		bossTransform = t;
		hadBossTransform = t != null;
	}

	public void SetText(string text)
	{
		if (bubbleText != null)
		{
			LocalizationModel.instance.SetFont(bubbleText);
			bubbleText.text = text;
		}
	}

	public void FadeInText()
	{
		isShowing = true;
		StopAllCoroutines();
		StartCoroutine(Fade(1f, FADE_TIME));
	}

	/// <summary>
	/// A time of 0 hides the bubble at once.
	/// </summary>
	public void FadeOutText(float time = FADE_TIME)
	{
		isShowing = false;
		StopAllCoroutines();
		if (time <= 0f)
		{
			SetAlpha(0f);
			return;
		}
		StartCoroutine(Fade(0f, time));
	}

	private void LateUpdate()
	{
		if (hadBossTransform && bossTransform == null)
		{
			// The boss was destroyed: nothing left to speak for.
			Destroy(gameObject);
			return;
		}
		if (isShowing && bossTransform != null)
		{
			Vector3 position = bossTransform.position;
			position.y += HEAD_OFFSET_Y;
			position.z = BUBBLE_Z;
			transform.position = position;
		}
	}

	private IEnumerator Fade(float targetAlpha, float time)
	{
		float startAlpha = alpha;
		float elapsed = 0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
			SetAlpha(Mathf.Lerp(startAlpha, targetAlpha, Mathf.Clamp(elapsed / time, 0f, 1f)));
		}
		SetAlpha(targetAlpha);
	}

	private void SetAlpha(float newAlpha)
	{
		alpha = newAlpha;
		if (bubbleText != null)
		{
			Color textColor = bubbleText.color;
			textColor.a = newAlpha;
			bubbleText.color = textColor;
		}
		if (bubbleBackground != null)
		{
			Color backgroundColor = bubbleBackground.color;
			backgroundColor.a = newAlpha;
			bubbleBackground.color = backgroundColor;
		}
	}
}
