/*
 * Counts gun shots aimed within 10 degrees of straight up. On the eleventh such shot it spawns the
 * flare summon object and records objective progress, once per manager, then fires normally. Shots
 * at other angles leave the count unchanged, and it never resets.
 */
using UnityEngine;

public class FlareGunWeaponManager : GunWeaponManager
{
	GameObject 	taserClip;
	public GameObject	flareSummonObject;

    int     timesShotIntoSky;
    bool    summoned;

	#region Unity Lifecycle

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}

	#endregion
	#region implemented abstract members of GunWeaponManager
	protected override WeaponScript FireGun(Vector3 aimVector, bool isAutoFire)
    {
        if (Vector3.Angle(aimVector, Vector3.up) < 10)
        {
            timesShotIntoSky++;
        }
        if (timesShotIntoSky > 10 && !summoned)
        {

            UFOWeaponScript _flareUFO =  GameObject.Instantiate<GameObject>(flareSummonObject).GetComponent<UFOWeaponScript>();
            ObjectiveController.instance.TryAndAddProgress(ObjectiveID.objFlareGun,1);

            summoned= true;
        }

		return base.FireGun(aimVector, isAutoFire);
	}
	#endregion


}
