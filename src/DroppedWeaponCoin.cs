using UnityEngine;

/// <summary>
/// The pick-up side of a thrown coin weapon: the coin can be tapped while it is on the stage and
/// then flies to the gold counter like a dropped coin. The weapon moves and times the coin itself,
/// so it is neither placed, launched nor collected automatically here, and once collected it goes
/// back to the weapon's pool instead of being destroyed.
/// </summary>
public class DroppedWeaponCoin : DroppedCoin
{
	public override void Initialize(Vector3 position, int count)
	{
		ResetItem(count);
		Register();
	}

	protected override void RemoveItem()
	{
		CoinWeaponScript coinWeapon = GetComponentInParent<CoinWeaponScript>();
		if (coinWeapon != null)
		{
			coinWeapon.DestroyCollectedWeapon();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
