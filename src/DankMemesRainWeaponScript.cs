/*
 * Meme trigger weapon that moves each frame along the vector set through SetMovementVector. It
 * also wobbles endlessly around z with a random amount between -35 and 35 degrees and a random
 * speed between 0.5 and 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DankMemesRainWeaponScript : DankMemesTriggerWeapon {
    private Vector3 movementVector = Vector3.zero;
    private float movementSpeed = 10f;

    void Start() {
        StartCoroutine(Wobble(Random.Range(-35f, 35f), Random.Range(.5f, 2f)));
    }

    public void SetMovementVector(Vector3 newVector) {
        movementVector = newVector;
    }

    void Update() {
        // The vector is used as given, so its length scales the speed. Example: (0, -1, 0) moves
        // 10 units per second downward; the default zero vector leaves it still.
        transform.position += Time.deltaTime * movementSpeed * movementVector;
    }

    /// <summary>
    /// Swings from the start angle to +amount, then to -amount, then back, and restarts. Example:
    /// at speed 2 one cycle takes 0.2 s.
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
