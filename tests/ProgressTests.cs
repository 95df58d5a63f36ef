using System.Collections.Generic;
using Xunit;

public class ProgressTests : GameScene
{
	[Fact]
	public void NarratorMessagesShowOnlyAsOftenAsTheSheetAllows()
	{
		NarratorMessageInfo intro = NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence1);
		Assert.True(intro.canShow());
		intro.increaseTimesSeen();
		Assert.False(intro.canShow());
		Restart();
		Assert.False(NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence1).canShow());
		Assert.True(NarratorModel.instance.GetNarratorMessageInfo(NarratorMessageID.IntroSequence2).canShow());
	}

	[Fact]
	public void LanguageChangeIsToldAndKept()
	{
		var told = new List<Language>();
		GameController.instance.LanguageChangedDelegate += told.Add;
		Assert.Equal("Buy", LocalizationModel.instance.GetLocalizedString("BUY"));
		LocalizationModel.instance.currentLanguage = Language.French;
		Assert.Equal(new[] { Language.French }, told);
		// A text the sheet has only in English is shown in English; an unknown key as itself.
		Assert.Equal("Buy", LocalizationModel.instance.GetLocalizedString("BUY"));
		Assert.Equal("NO_SUCH_KEY", LocalizationModel.instance.GetLocalizedString("NO_SUCH_KEY"));
		Restart();
		Assert.Equal(Language.French, LocalizationModel.instance.currentLanguage);
	}

	[Fact]
	public void BossLooksComeFromTheirSheets()
	{
		BossCustomizationModel looks = BossCustomizationModel.instance;
		List<BossCustomizationInfo> beards = looks.GetOrderedCustomizationInfoFrom(BossCustomizationCategory.Beard);
		Assert.NotEmpty(beards);
		Assert.All(beards, b => Assert.Equal(BossCustomizationCategory.Beard, b.categoryID));
		Assert.NotEmpty(looks.GetLayoutsFor(BossCustomizationCategory.Beard));
		Assert.Same(beards[0], looks.GetCustomizationInfo(BossCustomizationCategory.Beard, beards[0].customizationID));
	}
}
