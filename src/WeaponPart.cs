/// <summary>
/// One part slot of a weapon recipe: which part and how many of it.
/// </summary>
public class WeaponPart
{
	public WeaponPartID weaponPartID { get; private set; }
	public int weaponPartCount { get; private set; }

	public WeaponPart(WeaponPartID weaponPartID, int weaponPartCount)
	{
		this.weaponPartID = weaponPartID;
		this.weaponPartCount = weaponPartCount;
	}
}
