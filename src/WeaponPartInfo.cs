/*
 * Holds a weapon part's fixed prices and count, plus a drop chance set after construction. The
 * JoeBadge part's diamond cost comes from ServerVarsModel instead of the stored value. Count
 * changes are passed to WeaponModel.
 */
using UnityEngine;

public class WeaponPartInfo
{
	public	WeaponPartInfo (WeaponPartID iWeaponPartID, int iCostDiamond, int iSellPrice, int totalCount)
	{
		weaponPartID = iWeaponPartID;
		costDiamond = iCostDiamond;
		sellPrice = iSellPrice;
		this.totalCount = totalCount;
	}
	
	public	WeaponPartID 	weaponPartID {get; private set;}
	
	public	int 	sellPrice 		{get; private set;}
	/// <summary>
	/// Set only by the constructor; UpdateCountByOffset changes the count through WeaponModel
	/// rather than here.
	/// </summary>
	public	int		totalCount		{get; private set;}
	
	public	float	dropChance		{get; private set;}
	
	int costDiamond;
	
	public float GetWeaponPartDiamondWeight()
	{
		if (weaponPartID == WeaponPartID.JoeBadge)
		{
			Debug.Log("Check server vars for JoeBadge info");
			return costDiamond;
		}
		else
			return costDiamond;
	}
	
	public int GetWeaponPartDiamondCost()
	{
		// The JoeBadge price is read from server vars at call time, while the weight method above
		// still returns the stored cost.
		if (weaponPartID == WeaponPartID.JoeBadge)
			return ServerVarsModel.joeBadgeDiamondCost;
		else
			return costDiamond;
	}
	
	public void UpdateCountByOffset(int iOffset)
	{
		WeaponModel.instance.UpdateWeaponPartCountByOffset(weaponPartID, iOffset);
	}
	
	public void SetDropChance(float iDropChance)
	{
		dropChance = iDropChance;
	}
	
	public string GetDisplayName()
	{
		Debug.Log("TODO: Read from localization info");
		return weaponPartID.ToString();
	}
}
