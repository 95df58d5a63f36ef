/*
 * Handles a puddle that picks a random sprite, splashes and can stick a blob to the boss's feet
 * when touched, then fades out and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class DiarrheaGunPuddleScript : MonoBehaviour
{
	public tk2dSprite puddleSprite;
	public GameObject splatPS;
	public GameObject attachObject;
	
	private float MAX_FADE_TIME = 1f;
	
	private Color curColor = Color.white;
	
	private void Start()
	{
		// The integer Random.Range picks a sprite suffix from 1 to 3.
		puddleSprite.SetSprite("DiarrheaPuddle" + Random.Range(1, 4));
		
		StartCoroutine("FadeOutPuddle");	
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals(GHConst.TAG_BODY_PART))
		{
			Vector3 splatPos = transform.position;
			splatPos.x = collider.transform.position.x;
			// The splash is placed under the touching part's x and nudged slightly toward the
			// camera.
			splatPos.z = splatPos.z - 0.05f;
			
			Instantiate(splatPS, splatPos, Quaternion.identity);
			
			BodyPart bodyPart = collider.GetComponent<BodyPart>();
			if (bodyPart != null)
			{
				//Chance of attaching to feet only
				if (bodyPart.bossScript.leftFoot == bodyPart || bodyPart.bossScript.rightFoot == bodyPart)
				{
					// Only the boss's feet can pick up a blob, with a 50% chance per touch, placed
					// within 0.1 of the foot.
					if (Random.value <= 0.5f)
					{
						bodyPart.AttachGameObject(Instantiate(attachObject, bodyPart.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), -1f), Quaternion.identity)  as GameObject, false);
					}
				}
			}
		}
	}
	
	private IEnumerator FadeOutPuddle()
	{
		// The puddle lasts 10 s, then its alpha falls from 1 to 0 over MAX_FADE_TIME before the
		// object is destroyed.
		yield return new WaitForSeconds(10f);
		
		float fadeTime = MAX_FADE_TIME;
		while (fadeTime > 0)
		{
			curColor.a = fadeTime / MAX_FADE_TIME;
			puddleSprite.color = curColor;
			
			fadeTime -= Time.deltaTime;
			
			yield return null;
		}
		
		Destroy(this.gameObject);
	}
}
