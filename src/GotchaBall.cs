using UnityEngine;

/// <summary>
/// A dropped capsule holding a weapon part. Collecting it adds the part to the player's parts, and it
/// flies to the menu button, where the workshop is.
/// </summary>
public class GotchaBall : DroppedItem
{
	private WeaponPartID weaponPartID = WeaponPartID.None;

	/// <summary>
	/// A ball dropped without a part holds one drawn from the weapon-part drop table.
	/// </summary>
	public override void Initialize(Vector3 position, int count)
	{
		Initialize(position, count, Singleton<WeaponModel>.instance.GetRandomDroppedWeaponPart());
	}

	public void Initialize(Vector3 position, int count, WeaponPartID part)
	{
		weaponPartID = part;
		base.Initialize(position, count);
	}

	protected override void PayOut()
	{
		if (weaponPartID != WeaponPartID.None)
		{
			Singleton<WeaponModel>.instance.UpdateWeaponPartCountByOffset(weaponPartID, containedCount);
		}
	}

	protected override void ShowCollecting(HUD hud)
	{
	}

	protected override void ShowCollected(HUD hud)
	{
	}

	protected override Transform GetHUDIcon(HUD hud)
	{
		return hud.menuButton != null ? hud.menuButton.transform : null;
	}
}
