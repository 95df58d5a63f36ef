using UnityEngine;

/// <summary>
/// Fades its sprite's alpha between minAlpha and maxAlpha once every period seconds (the flashing
/// boss battle border).
/// </summary>
public class AutoSineFadeSprite : MonoBehaviour
{
	public float minAlpha = 0f;
	public float maxAlpha = 1f;
	public float period = 1f;

	private tk2dBaseSprite sprite;
	private float elapsed;

	private void Awake()
	{
		sprite = GetComponent<tk2dBaseSprite>();
	}

	private void Update()
	{
		if (sprite == null || period <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float wave = (Mathf.Sin(elapsed * 2f * Mathf.PI / period) + 1f) * 0.5f;
		Color color = sprite.color;
		color.a = Mathf.Lerp(minAlpha, maxAlpha, wave);
		sprite.color = color;
	}
}
