/*
 * Buys a coin-priced paint for the Pencil through the weapon customisation panel, which the HUD
 * loads from a shipped prefab. One coin short, the paint press opens the coin funding panel and
 * leaves the paint locked and unequipped. With the last coin added, the same press unlocks and
 * equips it and leaves no gold.
 */
using UnityEngine;
using Xunit;

public class PaintTests : GameScene
{
	[Fact]
	public void PaintIsBoughtWithCoinsAndRefusedWhenShort()
	{
		GameObject panelPrefab = Prefabs.Make("WeaponCustomizationPanel");
		WeaponCustomizationPanel panel = Prefabs.Filled<WeaponCustomizationPanel>(panelPrefab);
		panel.customizationListItemPrefab = panel.customizationNoneListItemPrefab = Prefabs.Make("ListItem");
		panel.customizationListItemPrefab.AddComponent<UIListItemContainer>();
		Prefabs.Filled<WeaponCustomizationPanelListItem>(panel.customizationListItemPrefab);
		Resources.Ship("Prefabs/HUD/WeaponCustomizationPanel", panelPrefab);
		Resources.Ship("WeaponCustomizationIcons/PencilCustomizationPrefab",
			Prefabs.Make("PencilCustomizationPrefab").AddComponent<WeaponCustomizationWeaponPrefab>().gameObject);
		HUD.instance.ShowWeaponCustomizationPanel(WeaponID.Pencil);
		// The panel that is shown is read back from the HUD; the one filled above is only its
		// prefab.
		panel = HUD.instance.weaponCustomizationPanel;
		WeaponCustomizationInfo red = WeaponCustomizationModel.instance.GetCustomizationInfo(WeaponCustomizationID.Red);
		Assert.Equal(CustomizationUnlockType.Coin, red.unlockType);

		PlayerModel.instance.AddGold(red.unlockPrice - 1);
		panel.ButtonPressed(WeaponCustomizationID.Red);
		// Short of gold, the coin funding panel offers the difference for a diamond.
		Prefabs.AlertPanel<CoinFundingPanel>("CoinFundingPanel");
		panel.paintButton.SimulateClick();
		CoinFundingPanel funding = GameObject.Find("CoinFundingPanel(Clone)").GetComponent<CoinFundingPanel>();
		Assert.Equal(LocalizationModel.instance.GetLocalizedString("EDIT_FUNDING_DEC"), funding.coinDec.text);
		// The gap is one coin, and the panel asks one diamond for it.
		Assert.Equal("1", funding.diamondsText.text);
		Assert.Equal(WeaponCustomizationID.None, WeaponModel.instance.GetCustomization(WeaponID.Pencil));
		Assert.False(red.isUnlocked);

		PlayerModel.instance.AddGold(1);
		panel.paintButton.SimulateClick();
		Assert.Equal(WeaponCustomizationID.Red, WeaponModel.instance.GetCustomization(WeaponID.Pencil));
		Assert.True(red.isUnlocked);
		Assert.Equal(0, (int)PlayerModel.instance.gold);
	}
}
