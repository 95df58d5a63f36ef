/*
 * Fires confetti when the boss dies. Start adds OnBossKill to the BossController singleton's death
 * delegate and OnDestroy removes it. Each kill starts ThrowConfetti, which emits three shrinking
 * bursts from every particle system in the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage1Script : StageScript
{
    public List<ParticleSystem> confettiParticles;

    public override void Start()
    {
        base.Start();

        Singleton<BossController>.instance.bossDeathDelegate += OnBossKill;
    }

    public void OnDestroy()
    {
        Singleton<BossController>.instance.bossDeathDelegate -= OnBossKill;
    }

    private void OnBossKill(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
    {
        StartCoroutine(ThrowConfetti());
    }

    private IEnumerator ThrowConfetti()
    {
        foreach (var ps in confettiParticles)
        {
            ps.Emit(20);
        }
        // The bursts come at 0, 1.1 and 2.3 seconds, with 20, 15 and 10 particles per system.
        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(0.9f);
        foreach (var ps in confettiParticles)
        {
            ps.Emit(15);
        }
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(0.9f);
        foreach (var ps in confettiParticles)
        {
            ps.Emit(10);
        }
        yield return new WaitForSeconds(0.15f);
    }
}
