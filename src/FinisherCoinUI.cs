using UnityEngine;

/// <summary>
/// The "+coins" number that pops up where a finisher prompt was completed.
/// </summary>
public class FinisherCoinUI : MonoBehaviour
{
	public tk2dTextMesh coinsText;
	public float lifeTime = 1f;
	/// <summary>
	/// HUD units the number rises over its life.
	/// </summary>
	public float riseDistance = 1f;
	/// <summary>
	/// Depth step per prompt still waiting in the group, so the newer numbers are drawn over the earlier.
	/// </summary>
	public float depthStepPerRemainingPrompt = 0.1f;

	private Vector3 startPosition;
	private Color startColor = Color.white;
	private float timer;
	private bool initialized;

	/// <summary>
	/// Shows coins as "+coins"; remainingInGroup is how many prompts of the group are still to come.
	/// </summary>
	public void Initialize(int coins, int remainingInGroup)
	{
		Vector3 position = transform.position;
		position.z += remainingInGroup * depthStepPerRemainingPrompt;
		transform.position = position;
		startPosition = position;

		if (coinsText != null)
		{
			coinsText.text = "+" + coins;
			coinsText.Commit();
			startColor = coinsText.color;
		}

		timer = 0f;
		initialized = true;
	}

	private void Update()
	{
		if (!initialized)
		{
			return;
		}

		timer += Time.deltaTime;
		float progress = Mathf.Clamp(timer / lifeTime, 0f, 1f);
		transform.position = startPosition + Vector3.up * (riseDistance * progress);

		if (coinsText != null)
		{
			Color color = startColor;
			color.a = startColor.a * Mathf.Clamp(2f - 2f * progress, 0f, 1f);
			coinsText.color = color;
		}

		if (timer >= lifeTime)
		{
			initialized = false;
			Destroy(gameObject);
		}
	}
}
