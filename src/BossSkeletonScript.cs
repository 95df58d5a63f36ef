using UnityEngine;

/// <summary>
/// The skeleton a boss turns into for a while inside the coffin (CoffinBoxScript); only its prefab
/// differs from a boss. LoadSkeletonBoss keeps the boss's info and voice, so the same boss returns.
/// </summary>
public class BossSkeletonScript : BossScript
{
}
