using UnityEngine;
using System.Collections;

/// <summary>
/// A talk bubble over a boss on the map ("Fight Me!") that pops up for a few seconds.
/// </summary>
public class MapBubbleScript : MonoBehaviour
{
	private const float POP_TIME = 0.2f;
	private const float SHOW_TIME = 3f;
	// Above the boss's head and in front of it.
	private static readonly Vector3 BUBBLE_OFFSET = new Vector3(0f, 1.2f, -0.5f);

	public tk2dTextMesh bubbleText;

	public void InitializeBubble(string text)
	{
		if (bubbleText != null)
		{
			LocalizationModel.instance.SetFont(bubbleText);
			bubbleText.text = LocalizationModel.instance.GetLocalizedString(text);
		}
		transform.localPosition = BUBBLE_OFFSET;
		StartCoroutine(ShowBubble());
	}

	private IEnumerator ShowBubble()
	{
		Vector3 fullScale = transform.localScale;
		GHTool.Scale(gameObject, Vector3.zero, fullScale, POP_TIME);
		yield return new WaitForSeconds(POP_TIME + SHOW_TIME);
		GHTool.ScaleTo(gameObject, Vector3.zero, POP_TIME);
		yield return new WaitForSeconds(POP_TIME);
		Destroy(gameObject);
	}
}
