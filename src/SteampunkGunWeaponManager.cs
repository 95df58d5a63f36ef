/*
 * Drives the second shell cover and the reload decorations of the Steampunk gun. Selecting the
 * weapon caches the cover's start and end positions. Each shell-cover animation snaps the second
 * cover open over the first 10% of shellCoverTime and eases it back over the rest. A reload stops
 * both spinners, flips the two toggles through five timed steps and restarts the spinners at the
 * end.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// custom weapon manager which manages a drastically different gun
/// based off the Steampunk gun.
/// </summary>
public class SteampunkGunWeaponManager : GunWeaponManager
{
    public GameObject shellCover2;
    public Transform shellCoverBeginTransform2;
    public Transform shellCoverEndTransform2;
    protected Vector3 shellCoverBeginPos2;
    protected Vector3 shellCoverEndPos2;
    public AutoSpinScript spinner1, spinner2;
    public tk2dSprite toggle1, toggle2;

    // on weapon select, store the second shell cover positions
    public override void SelectWeapon ()
	{
        base.SelectWeapon ();

        // Local positions are cached here and fall back to zero when a marker transform is
        // missing.
        shellCoverBeginPos2 = (shellCoverBeginTransform2 == null) ? Vector3.zero : shellCoverBeginTransform2.localPosition;
        shellCoverEndPos2 = (shellCoverEndTransform2 == null) ? Vector3.zero : shellCoverEndTransform2.localPosition;
    }

    

    protected override void AnimateShellCover ()
	{
        base.AnimateShellCover();

            // For a shellCoverTime of 1 s, the cover opens from 0 to 0.1 s and closes from 0.1 to
            // 1 s. At 0.55 s it is halfway closed.
            if (Time.time <= (shellCoverStart + (shellCoverTime * 0.1f)))
            {
                shellCover2.transform.localPosition = Vector3.Lerp(shellCoverBeginPos2, shellCoverEndPos2,
                    (Time.time - shellCoverStart) / (shellCoverTime * 0.1f));
            }
            else if (Time.time <= (shellCoverStart + shellCoverTime))
            {
                shellCover2.transform.localPosition = Vector3.Lerp(shellCoverEndPos2, shellCoverBeginPos2,
                    (Time.time - (shellCoverStart + shellCoverTime * 0.1f)) / (shellCoverTime * 0.9f));
            }
            else if (Time.time > (shellCoverStart + shellCoverTime))
            {
                // After the animation the cover is put back at its start position.
                shellCover2.transform.localPosition = shellCoverBeginPos2;   // safety measure
            }
    }

    public override void ReloadWeapon()
    {
        spinner1.enabled = false;
        spinner2.enabled = false;
        // The coroutine splits reloadTime into five waits. With reloadTime 2, each toggle change
        // comes 0.4 s apart, and the spinners resume at the end of the reload.
        StartCoroutine(WoggleToggles(reloadTime[weaponLevel]));


        base.ReloadWeapon();
    }

    IEnumerator WoggleToggles(float time)
    {
        // A scale of (-1, 1, 1) mirrors the toggle sprite on x, and (1, 1, 1) shows it normally;
        // the steps below flip between the two.
        Vector3 floopo = new Vector3(-1f, 1f, 1f);
        Vector3 spoopo = new Vector3(1f, 1f, 1f);

        toggle1.scale = floopo;
        toggle2.scale = spoopo;

        yield return new WaitForSeconds(time / 5f);

        toggle1.scale = spoopo;

        yield return new WaitForSeconds(time / 5f);

        toggle2.scale = floopo;

        yield return new WaitForSeconds(time / 5f);

        toggle2.scale = spoopo;

        yield return new WaitForSeconds(time / 5f);

        toggle1.scale = floopo;

        yield return new WaitForSeconds(time / 5f);

        toggle1.scale = spoopo;
        toggle2.scale = floopo;

        spinner1.enabled = true;
        spinner2.enabled = true;


    }

}
