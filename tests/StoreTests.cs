/*
 * Drives diamond purchases through the funding panel. The static GoogleIAB.TestPurchasesPaid flag
 * decides whether a purchase is paid. The constructor sets up both alert panel prefabs, and
 * Dispose turns paid purchases off again so the next test starts unpaid. OpenPanel finds an open
 * panel under the HUD by its clone name.
 */
using System;
using UnityEngine;
using Xunit;

public class StoreTests : GameScene, IDisposable
{
	PlayerModel player { get { return PlayerModel.instance; } }

	public StoreTests()
	{
		// The alert panel prefabs as the scene gives them.
		Prefabs.AlertPanel("DiamondFundingPanel");
		Prefabs.AlertPanel("AlertPanelNormal");
	}

	public void Dispose()
	{
		GoogleIAB.TestPurchasesPaid = false;
	}

	static AlertPanelScript OpenPanel(string name)
	{
		// Instantiated prefabs carry the "(Clone)" suffix, so names are matched with it. Null
		// means no such panel is open.
		foreach (AlertPanelScript panel in HUD.instance.GetComponentsInChildren<AlertPanelScript>())
		{
			if (panel.name == name + "(Clone)")
			{
				return panel;
			}
		}
		return null;
	}

	// Wants more diamonds than the player has, so the funding panel comes, and presses its buy button.
	void BuyFromFundingPanel()
	{
		// Asking for ten more diamonds than the current balance makes the check fail.
		Assert.False(player.HaveEnoughDiamond((int)player.diamonds + 10, true, PurchaseType.WeaponPart, "1"));
		Engine.Step();
		OpenPanel("DiamondFundingPanel").yesButton.SimulateClick();
		Engine.Run(1f);
	}

	[Fact]
	public void UnpaidPurchaseGrantsNothing()
	{
		int diamonds = player.diamonds;
		BuyFromFundingPanel();
		Assert.Equal(diamonds, (int)player.diamonds);
		Assert.True(IAPModel.instance.IsPlayerCheap());
		Assert.Equal(LocalizationModel.instance.GetLocalizedString("PURCHASE_FAILED"), OpenPanel("AlertPanelNormal").description.text);
	}

	[Fact]
	public void PaidPurchaseGrantsTheDiamondsOnce()
	{
		GoogleIAB.TestPurchasesPaid = true;
		int diamonds = player.diamonds;
		BuyFromFundingPanel();
		Assert.Equal(diamonds + IAPModel.GetIAPAmount(IAPItem.diamonds1), (int)player.diamonds);
		Assert.Equal(1, IAPModel.instance.iapPurchaseCount);
		Assert.False(IAPModel.instance.IsPlayerCheap());
		Assert.Null(OpenPanel("AlertPanelNormal"));
		// The pack was consumed, so it sells again.
		BuyFromFundingPanel();
		// The second purchase adds the same amount again, so two packs have been granted in total.
		Assert.Equal(diamonds + 2 * IAPModel.GetIAPAmount(IAPItem.diamonds1), (int)player.diamonds);
	}
}
