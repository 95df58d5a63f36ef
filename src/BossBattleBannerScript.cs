/*
 * Shows the win banner: Start plays the banner animation and runs ShowBanner, which keeps the
 * reward text hidden for a second, then reveals it with a growing pop, waits four seconds and
 * closes. Close, also reached through the optional button, runs once, stops ShowBanner, fades both
 * texts to transparent over FADE_TIME and destroys the banner. Setting rewardText writes straight
 * to the text mesh.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The banner after a won boss battle: "Congratulations", then the stage feature the win unlocked.
/// BossBattleController unlocks the feature once the banner is gone.
/// </summary>
public class BossBattleBannerScript : MonoBehaviour
{
	private const float REWARD_DELAY = 1f;
	private const float SHOW_TIME = 4f;
	private const float FADE_TIME = 0.3f;
	private const float REWARD_POP_SCALE = 0.5f;

	public LWFSprite bannerLWF;
	public tk2dTextMesh congratulationsText;
	public tk2dTextMesh rewardTextMesh;
	/// <summary>
	/// Optional: tapping the banner closes it early.
	/// </summary>
	public tk2dUIItem closeButton;

	private string reward = string.Empty;
	private bool closing;

	public string rewardText
	{
		get { return reward; }
		set
		{
			reward = value;
			if (rewardTextMesh != null)
			{
				LocalizationModel.instance.SetFont(rewardTextMesh);
				rewardTextMesh.text = reward;
			}
		}
	}

	private void Start()
	{
		if (closeButton != null)
		{
			closeButton.OnClick += Close;
		}
		if (congratulationsText != null)
		{
			LocalizationModel.instance.SetFont(congratulationsText);
		}
		if (bannerLWF != null)
		{
			bannerLWF.Play();
		}
		StartCoroutine(ShowBanner());
	}

	private void OnDestroy()
	{
		if (closeButton != null)
		{
			closeButton.OnClick -= Close;
		}
	}

	private IEnumerator ShowBanner()
	{
		if (rewardTextMesh != null)
		{
			rewardTextMesh.gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(REWARD_DELAY);

		if (rewardTextMesh != null)
		{
			rewardTextMesh.gameObject.SetActive(true);
			Vector3 scale = rewardTextMesh.transform.localScale;
			// The reward text grows from half its scale to its full scale over FADE_TIME.
			GHTool.Scale(rewardTextMesh.gameObject, scale * REWARD_POP_SCALE, scale, FADE_TIME);
		}
		yield return new WaitForSeconds(SHOW_TIME);
		Close();
	}

	private void Close()
	{
		if (closing)
		{
			return;
		}
		closing = true;
		// Stops ShowBanner, so a pending reveal or timed close cannot run once the fade has begun.
		StopAllCoroutines();
		StartCoroutine(FadeAndDestroy());
	}

	private IEnumerator FadeAndDestroy()
	{
		float elapsed = 0f;
		while (elapsed < FADE_TIME)
		{
			// Yields before each step; alpha reaches 0 on the frame when elapsed passes FADE_TIME,
			// and only then is the banner destroyed.
			yield return null;
			elapsed += Time.deltaTime;
			float alpha = 1f - Mathf.Clamp(elapsed / FADE_TIME, 0f, 1f);
			SetTextAlpha(congratulationsText, alpha);
			SetTextAlpha(rewardTextMesh, alpha);
		}
		Destroy(gameObject);
	}

	private void SetTextAlpha(tk2dTextMesh textMesh, float alpha)
	{
		if (textMesh == null)
		{
			return;
		}
		Color color = textMesh.color;
		color.a = alpha;
		textMesh.color = color;
	}
}
