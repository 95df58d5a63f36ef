/*
 * Checks that gold, hearts, the intro flag and part counts survive a Restart, and that after
 * save.dat is replaced with unreadable text, Start begins with no gold and a save.dat.bad file is
 * present.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameScene
{
	[Fact]
	public void ProgressComesBackAfterARestart()
	{
		PlayerModel.instance.AddGold(1234);
		PlayerModel.instance.AddHeart(2);
		NarratorModel.instance.MarkIntroSequenceCompleted();
		WeaponModel.instance.UpdateWeaponPartCountByOffset(WeaponPartID.Wood, 3);
		// Hearts are read back rather than taken as 2, because AddHeart adds to whatever count the
		// player starts with.
		int hearts = PlayerModel.instance.hearts;
		Restart();
		Assert.Equal(1234, (int)PlayerModel.instance.gold);
		Assert.Equal(hearts, (int)PlayerModel.instance.hearts);
		Assert.True(NarratorModel.instance.isIntroSequenceCompleted());
		Assert.Equal(3, WeaponModel.instance.GetWeaponPartCount(WeaponPartID.Wood));
	}

	[Fact]
	public void AnUnreadableSaveStartsAfreshAndIsKept()
	{
		Engine.Quit();
		string save = Path.Combine(dataPath, "save.dat");
		Assert.True(File.Exists(save));
		File.WriteAllText(save, "not a save");
		Start();
		Assert.Equal(0, (int)PlayerModel.instance.gold);
		Assert.True(File.Exists(save + ".bad"));
	}
}
