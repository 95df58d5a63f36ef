/*
 * Plays a looping fire sound while it exists and burns any boss body part that is dragged through
 * it. It drops one coin at most every timeBetweenCoins seconds: deltaCoinTime counts down in
 * Update and is refilled whenever a coin drops. OnDestroy stops the loop.
 */
using UnityEngine;

public class FireScript : MonoBehaviour
{
	public float timeBetweenCoins = 10f;
	float deltaCoinTime;
	AudioSource fireSound;

	void Start()
	{
		fireSound = AudioController.instance.PlaySound(SoundEnum.soundStage4FeatureFire, null, 1);
		fireSound.loop = true;
	}

	void Update()
	{
		if (deltaCoinTime > 0)
		{
			deltaCoinTime -= Time.deltaTime;
		}
	}
	
	void Destroy()
	{

	}

	void OnDestroy()
	{
		fireSound.loop = false;
		fireSound.Stop();
	}

	void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.tag == GHConst.TAG_BODY_PART)
		{
			BodyPart bp = iCollider.gameObject.GetComponent<BodyPart>();
			if ( bp != null)
			{
				BossScript bs = bp.GetComponentInParent<BossScript>();
				if (bs != null)
				{
					// Only parts of a boss that is currently being dragged are burned or paid for.
					if (bs.isBeingDragged)
					{
						bp.ApplyWound(WoundID.Burn);
						if (deltaCoinTime <= 0)
						{
							deltaCoinTime = timeBetweenCoins;
							Singleton<StageController>.instance.DropCoins(1, bp.transform.position);
						}
					}
				}

			}
		}
	}
}
