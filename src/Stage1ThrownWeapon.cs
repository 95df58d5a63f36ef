/*
 * Declares a stage weapon type that adds nothing to WeaponScript.
 */
using UnityEngine;

public class Stage1ThrownWeapon : WeaponScript
{
}
