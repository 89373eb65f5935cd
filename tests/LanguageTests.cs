/*
 * Checks that L.t returns the given text under English. Under Turkish it returns a held
 * translation, or the text itself when none is held.
 */
using DorteTor;
using Xunit;

[Collection("engine")]
public class LanguageTests
{
	[Fact]
	public void EnglishGivesTheText()
	{
		L.load_EN();
		Assert.Equal("Crashed !!!", L.t("Crashed !!!"));
		Assert.Equal("RANK", L.t("BestScores", "RANK"));
	}

	[Fact]
	public void TurkishGivesTheHeldEntryElseTheText()
	{
		L.load_TR();
		try
		{
			Assert.NotEqual("Crashed !!!", L.t("Crashed !!!"));
			Assert.NotEqual("RANK", L.t("BestScores", "RANK"));
			Assert.Equal("no entry 123", L.t("no entry 123"));
		}
		finally { L.load_EN(); }
	}
}
