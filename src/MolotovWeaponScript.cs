/*
 * A Molotov weapon that adds no members to WeaponScript.
 */
using UnityEngine;

public class MolotovWeaponScript : WeaponScript
{
}
