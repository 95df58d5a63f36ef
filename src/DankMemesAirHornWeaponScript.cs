/*
 * Meme trigger weapon that positions itself against the local boss's head on Start. If spawned
 * right of the head, it mirrors on x, turns its particle object 180 degrees around y and shifts
 * 2.5 units further right. Otherwise it shifts 2.5 units left. It then wobbles endlessly around z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DankMemesAirHornWeaponScript : DankMemesTriggerWeapon {
    public GameObject psGO;

    void Start() {
        Vector3 firstBossPos = Singleton<BossController>.instance.GetLocalBoss().head.transform.position;
        if (transform.position.x > firstBossPos.x) {
            transform.localScale = new Vector3(-1, 1, 1);
            psGO.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            transform.position += Vector3.right * 2.5f;
        } else {
            transform.position -= Vector3.right * 2.5f;
        }

        StartCoroutine(Wobble(20f, 1f));
    }

    /// <summary>
    /// Rotates about z from the start angle to +wobbleAmount, then to -wobbleAmount, then back, as
    /// wobbleTimer moves through 0, 0.1, -0.1 and 0. Example: at speed 1 a cycle lasts 0.4 s. Each
    /// cycle ends by starting a fresh coroutine, which rereads the current rotation.
    /// </summary>
    IEnumerator Wobble(float wobbleAmount, float wobbleSpeed) {
        Vector3 startRotation = transform.rotation.eulerAngles;
        float wobbleTime = .1f;
        float wobbleTimer = 0f;
        while (wobbleTimer < wobbleTime) {
            float percent = wobbleTimer / wobbleTime;
            transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer += wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        wobbleTimer = wobbleTime;
        while (wobbleTimer > -wobbleTime) {
            float percent = wobbleTimer / wobbleTime;
            transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer -= wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        wobbleTimer = -wobbleTime;
        while (wobbleTimer < 0) {
            float percent = wobbleTimer / wobbleTime;
            transform.rotation = Quaternion.Euler(startRotation + percent * wobbleAmount * Vector3.forward);
            wobbleTimer += wobbleSpeed * Time.deltaTime;
            yield return null;
        }
        StartCoroutine(Wobble(wobbleAmount, wobbleSpeed));
    }
}
