using System;
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class AdsTests : GameScene, IDisposable
{
	public void Dispose()
	{
		Kiip.TestMomentReward = null;
		Tapjoy.TestConnected = false;
		Tapjoy.TestCurrencyBalance = 0;
	}

	[Fact]
	public void KiipRewardAndTapjoyBalancePayDiamonds()
	{
		int diamonds = PlayerModel.instance.diamonds;
		Kiip.TestMomentReward = new Kiip.Content { quantity = 3 };
		AdsModel.instance.SubmitKiipMoment();
		// The reward comes 3 seconds on, with an alert panel (scene data here) that fails after it.
		Engine.Run(3.1f);
		Assert.Equal(diamonds + 3, (int)PlayerModel.instance.diamonds);

		Tapjoy.TestConnected = true;
		Tapjoy.TestCurrencyBalance = 5;
		// Back in the game, the offerwall's balance is checked 5 seconds on and spent.
		GameObject.Find("Models").SendMessage("OnApplicationPause", false);
		Engine.Run(5.1f);
		Assert.Equal(diamonds + 8, (int)PlayerModel.instance.diamonds);
		Assert.Equal(0, Tapjoy.TestCurrencyBalance);
	}
}
