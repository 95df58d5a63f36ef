using UnityEngine;

/// <summary>
/// The pick-up side of a thrown coin weapon. The weapon moves and times the coin, and a collected coin
/// goes back to the weapon's pool.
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
