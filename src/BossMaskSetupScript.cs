/*
 * Scales this object to fill the main orthographic camera's view, or removes it when the mask
 * buffer is disabled.
 */
using UnityEngine;

public class BossMaskSetupScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if (Singleton<GameController>.instance.disableMaskBuffer)
		{
			Destroy(gameObject);
			return;
		}
		float aspectRatio = HUD.GetAspectRatio();
		
		// The view height is twice orthographicSize, and the width is that height times the
		// aspect, so size 5 at aspect 1.5 gives 15 by 10.
		float tworOW = Camera.main.orthographicSize * 2;
		float width = aspectRatio * 2 * Camera.main.orthographicSize;
		
		transform.localScale = new Vector3(width, tworOW, 1);	
		
		transform.position = new Vector3(0,0, -0.45f);
	}
}
