/*
 * Draws the attack beam from the hero's head to the local boss's head each frame, keeps the hit
 * particles at a fixed offset from the boss head, and gives line and particles the same random
 * opaque color.
 */
using UnityEngine;
using System;

public class LineAttackScript : MonoBehaviour
{
	public GameObject heroHeadPos;
	public ParticleSystem attackParticles;
	private LineRenderer line;
	private BossScript currentBoss;

	// Use this for initialization
	void Start ()
	{
		line = GetComponent<LineRenderer> ();
		currentBoss = Singleton<BossController>.instance.GetLocalBoss ();
		line.SetPosition (0, Vector3.zero);
		line.SetPosition (1, Vector3.zero);
		// The object hides itself after setup and stays hidden until activated for an attack.
		gameObject.SetActive (false);
	}

	void Update ()
	{
		if (currentBoss != null && heroHeadPos != null) {
			line.SetPosition (0, heroHeadPos.transform.position);
			line.SetPosition (1, currentBoss.head.transform.position);
			// The offset sets the particles slightly forward, left and up of the boss head.
			attackParticles.gameObject.transform.position = currentBoss.head.transform.position + Vector3.forward * 0.3f + Vector3.left * 0.4f + Vector3.up * 0.4f;
		}
	}

	public void RandomizeColor ()
	{
		Color lColor = new Color (UnityEngine.Random.Range (0f, 1f), UnityEngine.Random.Range (0f, 1f), UnityEngine.Random.Range (0f, 1f), 1f);
		line.SetColors (lColor, lColor);
		attackParticles.startColor = lColor;
	}
}
