/*
 * Checks Facebook sign-in: with no test user the permission check calls its failure action, with
 * one set its success action; Dispose clears the user and logs out between tests.
 */
using System;
using Xunit;

public class FacebookTests : GameScene, IDisposable
{
	public void Dispose()
	{
		FB.TestUserId = null;
		FB.LogOut();
	}

	[Fact]
	public void TestUserSignsInAndNobodyFails()
	{
		string result = null;
		FacebookController.instance.CheckFacebookPermissions(null, () => result = "ok", () => result = "failed");
		Assert.Equal("failed", result);
		Assert.False(FacebookController.IsLoggedIn());

		FB.TestUserId = "1234";
		FacebookController.instance.CheckFacebookPermissions(null, () => result = "ok", () => result = "failed");
		Assert.Equal("ok", result);
		Assert.Equal("1234", FacebookController.GetUserID());
	}
}
