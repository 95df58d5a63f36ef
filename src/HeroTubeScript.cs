/*
 * Shows a random hero sprite in a tube and alternates between two coroutines: one that moves the
 * hero up, swaps the sprite and moves it back, and one that fires the attack line at the local
 * boss. After each swap the choice is made again, and each attack ends by going back to swapping.
 */
using UnityEngine;
using System.Collections;

public class HeroTubeScript : MonoBehaviour
{
	public tk2dSprite heroSprite;
	public LineAttackScript attackLine;
	public float moveAmount = 5f;
	public float attackChance = 1f;

	// Use this for initialization
	void Start ()
	{
		// Integer Random.Range excludes 9, so sprite names run from Stage15Hero1 to Stage15Hero8.
		heroSprite.SetSprite ("Stage15Hero" + (Random.Range (1, 9)));
		// The attack path is picked with about attackChance probability, and only when attackLine
		// is set.
		if ((Random.value > (1f - attackChance) && attackLine != null))
			StartCoroutine ("AttackBoss");
		else
			StartCoroutine ("MoveHeroOutAndChange");
	}

	IEnumerator MoveHeroOutAndChange ()
	{
		yield return new WaitForSeconds (Random.Range (10f, 20f));
		GHTool.MoveBy (gameObject, Vector3.up * moveAmount, 0.3f, 0f, EZAnimation.EASING_TYPE.BackIn, null, null);
		yield return new WaitForSeconds (0.3f);
		heroSprite.SetSprite ("Stage15Hero" + (Random.Range (1, 9)));
		yield return new WaitForSeconds (3f);
		GHTool.MoveBy (gameObject, Vector3.down * moveAmount, 0.3f, 0f, EZAnimation.EASING_TYPE.BackOut, null, null);
		if ((Random.value > (1f - attackChance) && attackLine != null))
			StartCoroutine ("AttackBoss");
		else
			StartCoroutine ("MoveHeroOutAndChange");
	}

	IEnumerator AttackBoss ()
	{
		yield return new WaitForSeconds (Random.Range (5f, 10f));
		attackLine.gameObject.SetActive (true);
		attackLine.RandomizeColor ();
		AudioSource lAudio = AudioController.instance.PlaySound (SoundEnum.LaserLoop, gameObject, 0.2f);
		lAudio.loop = true;

		BossScript lBoss = Singleton<BossController>.instance.GetLocalBoss ();
		int attackCount = 0;
		// Ten hits of 2 burn damage to the boss head, one each 0.5 seconds, give 5 seconds of
		// laser.
		while (attackCount < 10) {
			yield return new WaitForSeconds (0.5f);
			lBoss.AttackBoss (2f, 0f, WoundID.Burn, WeaponID.None, lBoss.head, BossActionStateID.Ouch);
			attackCount++;
		}
		lAudio.Stop ();
		Destroy (lAudio);
		attackLine.gameObject.SetActive (false);
		StartCoroutine ("MoveHeroOutAndChange");
	}
}
