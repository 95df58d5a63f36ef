/*
 * A flare projectile that, after splitDelay, replaces itself with three copies fanned upward, and
 * shows its fire visual on impact. Each flare is removed autoDestroyTime after it wakes, whether
 * or not it has split.
 */
using UnityEngine;
using System.Collections;

public class FlareGunWeaponScript : ProjectileWeaponScript
{
    bool    isSplit;
	public float 	splitDelay;

    public GameObject   bulletSprite;
    public GameObject   fire;
    public int numberOfSplit = 3;

    protected override void Awake()
    {
		base.Awake();

        
        StartCoroutine(SplitInto(3));
        Invoke("RemoveFire", autoDestroyTime);


	}

    IEnumerator SplitInto (int count)
	{
		yield return new WaitForSeconds (splitDelay);
		if (!isSplit) 
        {
			for (int i = 0; i < count; i++) 
            {
				GameObject newProjectile = (GameObject) Instantiate (this.gameObject, transform.position, transform.rotation);

				// Clones run Awake and start their own SplitInto; marking them split before their
				// delay ends makes them skip splitting, so only the first flare splits.
				newProjectile.GetComponent<FlareGunWeaponScript> ().SetSplit (true);

                Vector3 velocity = newProjectile.GetComponent<Rigidbody>().velocity;
				// Copy i keeps this flare's velocity plus 3*i upward, e.g. 0, 3 and 6 for three
				// copies.
				newProjectile.GetComponent<Rigidbody> ().velocity = gameObject.GetComponent<Rigidbody> ().velocity + Vector3.up * i * 3f;
                velocity = newProjectile.GetComponent<Rigidbody>().velocity;
		       
			}
			Destroy (this.gameObject);
		}
	}

	public void SetSplit( bool split)
	{
		isSplit = split;
	}

    protected override void OnCollisionEnter(Collision collision)
    {
        
        bulletSprite.SetActive(false);
        fire.SetActive(true);
        
        base.OnCollisionEnter(collision);
     
    }


    void RemoveFire()
    {
        
        Destroy(this.gameObject);
    }
}
