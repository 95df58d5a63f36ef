using UnityEngine;

/// <summary>
/// The skeleton a boss turns into for a while inside the coffin (CoffinBoxScript). It is a boss in
/// every way (HP, death and revive, the six ragdoll parts, dragging); only its prefab differs: bone
/// sprites in place of the skin and clothes sheets, tagged "Skeleton" so the coffin knows to swap it
/// back. LoadSkeletonBoss keeps the replaced boss's info and voice, so the same boss returns.
/// </summary>
public class BossSkeletonScript : BossScript
{
}
