using UnityEngine;

/// <summary>
/// The glow of the stage 11 ruins, brightening and dimming once every period seconds.
/// </summary>
public class RuinsGlowScript : MonoBehaviour
{
	public tk2dBaseSprite[] glowSprites;
	public float minAlpha = 0.3f;
	public float maxAlpha = 1f;
	public float period = 3f;

	private float elapsed;

	private void Update()
	{
		if (glowSprites == null || period <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float wave = (Mathf.Sin(elapsed * 2f * Mathf.PI / period) + 1f) * 0.5f;
		float alpha = Mathf.Lerp(minAlpha, maxAlpha, wave);
		foreach (tk2dBaseSprite sprite in glowSprites)
		{
			if (sprite != null)
			{
				Color color = sprite.color;
				color.a = alpha;
				sprite.color = color;
			}
		}
	}
}
