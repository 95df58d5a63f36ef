using System;
using UnityEngine;
using Xunit;

public class StoreTests : GameScene, IDisposable
{
	PlayerModel player { get { return PlayerModel.instance; } }

	public StoreTests()
	{
		// The alert panel prefabs as the scene gives them: a title, a text and two buttons.
		foreach (string name in new[] { "DiamondFundingPanel", "AlertPanelNormal" })
		{
			var go = new GameObject(name);
			go.SetActive(false);
			var panel = go.AddComponent<AlertPanelScript>();
			panel.title = Part<tk2dTextMesh>(go, "title");
			panel.description = Part<tk2dTextMesh>(go, "description");
			panel.yesButton = Part<tk2dUIItem>(go, "yes");
			panel.yesButtonText = Part<tk2dTextMesh>(panel.yesButton.gameObject, "text");
			panel.noButton = Part<tk2dUIItem>(go, "no");
			Resources.Ship("Prefabs/Panels/" + name, go);
		}
	}

	public void Dispose()
	{
		GoogleIAB.TestPurchasesPaid = false;
	}

	static AlertPanelScript OpenPanel(string name)
	{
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
		Assert.Equal(diamonds + 2 * IAPModel.GetIAPAmount(IAPItem.diamonds1), (int)player.diamonds);
	}
}
