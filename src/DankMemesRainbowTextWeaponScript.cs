/*
 * Meme text weapon that, on init, shows a random string, jumps up to 4 units in a random xy
 * direction and tilts the text by up to 25 degrees. It then starts two endless coroutines, one
 * wobbling the text and one cycling its colour. The first body part entering its trigger is
 * attacked once, after which its collider is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DankMemesRainbowTextWeaponScript : WeaponScript {
    public tk2dTextMesh memeText;
    public string[] texts = new string[] { "REKT", "N0 SC0PE", "U wot M8", "xXx_BOSS_xXx", "MFW B0SS", "1337", "H4X", "GET REKT", "Sample Text", "MLG", "aww yeah", "ayy", "AaaAaaaay", "LMAO", "PWNT", "2 Spoops 3 me", "Still pwned U", "U mad bro?", "4 + 16 = 20 " };

    public override void InitWeapon(int weaponLevel) {
        base.InitWeapon(weaponLevel);

        memeText.text = texts[Random.Range(0, texts.Length)];
        // insideUnitCircle is cast to Vector3 with z = 0, so the offset lies in the xy plane
        // within radius 4.
        transform.position = transform.position + 4f * (Vector3)(Random.insideUnitCircle);

        StartCoroutine(CycleColour());
        memeText.gameObject.transform.rotation = Quaternion.Euler(Random.Range(-25f, 25f) * Vector3.forward);
        StartCoroutine(WobbleText(Random.Range(-10f, 10f), Random.Range(.8f, 2f)));
    }

    /// <summary>
    /// Wobble angles are taken from the weapon transform's rotation but written to the text
    /// object's rotation.
    /// </summary>
    IEnumerator WobbleText(float wobbleAmount, float wobbleSpeed) {
        Vector3 startRotation = transform.rotation.eulerAngles;
        float wobbleTime = .1f;
        float wobbleTimer = 0f;
        while (wobbleTimer < wobbleTime) {
            float percent = wobbleTimer / wobbleTime;
            memeText.gameObject.transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer += wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        wobbleTimer = wobbleTime;
        while (wobbleTimer > -wobbleTime) {
            float percent = wobbleTimer / wobbleTime;
            memeText.gameObject.transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer -= wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        wobbleTimer = -wobbleTime;
        while (wobbleTimer < 0) {
            float percent = wobbleTimer / wobbleTime;
            memeText.gameObject.transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer += wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        StartCoroutine(WobbleText(wobbleAmount, wobbleSpeed));

    }

    IEnumerator CycleColour() {
        // Starts at (255,17,17). Each of three passes moves 17 per frame from one channel to the
        // next over 14 frames, so a channel goes from 255 to 17 while the next goes from 17 to
        // 255. A full cycle takes 42 frames.
        int[] rgbColour = new int[3];
        rgbColour[0] = 255;
        rgbColour[1] = 17;
        rgbColour[2] = 17;
        for (int decColour = 0; decColour < 3; decColour += 1) {
            int incColour = decColour == 2 ? 0 : decColour + 1;
            for (int i = 17; i < 255; i += 17) {
                rgbColour[decColour] -= 17;
                rgbColour[incColour] += 17;
                // Array entries 1 and 2 feed blue and green, so the colour fades red to blue to
                // green and back to red.
                Color lightColor = new Color(rgbColour[0] / 255f, rgbColour[2] / 255f, rgbColour[1] / 255f);
                memeText.color = lightColor;
                yield return null;
            }
        }
        StartCoroutine(CycleColour());
    }

    void OnTriggerEnter(Collider collider) {
        if (collider.tag == "BodyPart") {
            AttackBoss(collider.gameObject.GetComponent<BodyPart>(), transform.position);
            // Disabling the weapon's own collider keeps it to one hit.
            this.collider.enabled = false;
        }
    }
}
