/*
 * Cross-fades two tk2d sprites by moving sprite1's alpha back and forth between 1 and 0, taking
 * alternateSpeed seconds each way, while sprite2 stays fully opaque; alternateSpeed 2 gives a
 * four-second cycle.
 */
using UnityEngine;

public class AlternateSpriteScript : MonoBehaviour {
	public tk2dBaseSprite sprite1;
	public tk2dBaseSprite sprite2;
	
	private float alpha = 1f;
	private bool countDown = true;
	
	public float alternateSpeed = 1f;
	
	Color sprite1Col = Color.white;
	Color sprite2Col = Color.white;


	void Start ()
	{
		if (sprite1 != null)
		{
			sprite1Col.a = alpha;
			sprite1.color = sprite1Col;
		}
		
		if (sprite2 != null)
		{
			sprite2Col.a = 1;
			sprite2.color = sprite2Col;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (countDown)
		{
			alpha -= Time.deltaTime/alternateSpeed;
		}
		else
		{
			alpha += Time.deltaTime/alternateSpeed;
		}
		
		// Clamping at each end and reversing direction keeps alpha within 0 to 1 even when a long
		// frame overshoots.
		if (alpha <= 0.0f)
		{
			alpha = 0.0f;
			countDown = false;
		}
		else if (alpha >= 1f)
		{
			alpha = 1f;
			countDown = true;
		}
		
		if (sprite1 != null)
		{
			sprite1Col.a = alpha;
			sprite1.color = sprite1Col;
		}
	}
}
