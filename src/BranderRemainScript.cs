/*
 * Shows a randomly chosen brand-scar sprite that fades out and then destroys itself. Nothing
 * happens until InitRemain sets its image, alpha and start time.
 */
using System;
using UnityEngine;

public class BranderRemainScript : MonoBehaviour
{
	private void Update()
	{
		// A zero initializeTime means InitRemain hasn't run yet.
		if (this.initializeTime != 0f)
		{
			// Alpha drops by 1 per maxFadeTime seconds, so a remain starting at 0.5 disappears
			// after 10 s with the default of 20.
			float num = Time.deltaTime / this.maxFadeTime;
			this.currentAlpha -= num;
			if (this.currentAlpha <= 0f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			Color color = this.scarSprite.color;
			color.a = this.currentAlpha;
			this.scarSprite.color = color;
		}
	}

	public void InitRemain(float alpha, bool isEasterEgg = false)
	{
		string name;
		// Easter-egg remains draw from their own image set.
		if (isEasterEgg)
		{
			name = this.EasterEggImageNames[UnityEngine.Random.Range(0, this.EasterEggImageNames.Length)];
		}
		else
		{
			name = this.ScarImageNames[UnityEngine.Random.Range(0, this.ScarImageNames.Length)];
		}
		this.scarSprite.SetSprite(name);
		this.currentAlpha = alpha;
		Color color = this.scarSprite.color;
		color.a = this.currentAlpha;
		this.scarSprite.color = color;
		this.initializeTime = Time.time;
	}

	public tk2dSprite scarSprite;

	private readonly string[] ScarImageNames = new string[]
	{
		"BranderScarSmiley",
		"BranderScarJoe",
		"BranderScarMoney",
		"BranderScarLOL",
		"BranderScarExclamationMark",
		"BranderScarHeart"
	};

	private readonly string[] EasterEggImageNames = new string[]
	{
		"BranderScarNoob",
		"BranderScarRip",
		"BranderScarRekt"
	};

	private float initializeTime;

	public float maxFadeTime = 20f;

	private float currentAlpha;
}
