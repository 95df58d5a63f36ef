using UnityEngine;
using System.Collections;

/// <summary>
/// The boss's speech bubble, following the head. It is not the boss's child, so it removes itself once
/// its boss is gone; a hidden bubble is only see-through, so that it keeps watching.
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
