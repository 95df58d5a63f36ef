/*
 * Shows the frag cannon's remaining ammo as up to three pips plus a number. The display is
 * refreshed when a shell is popped and after the base reload animation finishes. PopBulletShell
 * reads ammoLeft before the base call runs.
 */
using System.Collections;
using UnityEngine;

public class FragCannonWeaponManager : ShotgunWeaponManager
{
    public GameObject pip1;
    public GameObject pip2;
    public GameObject pip3;
    public tk2dTextMesh inidicatorText;
    private void UpdateDisplay()
    {
        // Thresholds: 9 or more shows three pips, 5 to 8 shows two, 1 to 4 shows one, and 0 or
        // less shows none.
        if (ammoLeft > 8)
        {
            pip1.SetActive(true);
            pip2.SetActive(true);
            pip3.SetActive(true);
        }
        else if (ammoLeft > 4)
        {
            pip1.SetActive(true);
            pip2.SetActive(true);
            pip3.SetActive(false);
        }
        else if (ammoLeft > 0)
        {
            pip1.SetActive(true);
            pip2.SetActive(false);
            pip3.SetActive(false);
        }
        else
        {
            pip1.SetActive(false);
            pip2.SetActive(false);
            pip3.SetActive(false);
        }

        inidicatorText.text = "" + ammoLeft;
    }

    public override GameObject PopBulletShell()
    {
        UpdateDisplay();
        return base.PopBulletShell();
    }

    protected override IEnumerator executeReloadAnimation()
    {
        yield return StartCoroutine(base.executeReloadAnimation());
        UpdateDisplay();
    }
}
