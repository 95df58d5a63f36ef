using UnityEngine;

public class SleepingDragonScript : MonoBehaviour
{
	public float breathAmp = 0.3f;
	public float breathTime = 3f;

	float currentSinPos;

	tk2dSprite dragonSprite;

	// Use this for initialization
	void Start ()
	{
		dragonSprite = GetComponent<tk2dSprite> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//sin pos
		currentSinPos += Time.deltaTime / breathTime;
		if (currentSinPos > 1)
			currentSinPos--;

		float lSin = Mathf.Sin (Mathf.Deg2Rad * (currentSinPos * 360));

		// Vertical scale swings between 1 - breathAmp and 1 + breathAmp, e.g. 0.7 to 1.3 by
		// default.
		dragonSprite.scale = new Vector3 (1.0f, 1.0f + breathAmp * lSin, 1.0f);
	}

	void Destroy ()
	{

	}
}
