/*
 * Checks LevelInfo's star thresholds, prize money, level locks and skip offer against the level
 * data and per-level stats. Each test starts from a reset engine with the current level set to 0,
 * because calculatePrizeMoney reads the stars from GameSession.currentLevel. A test that needs
 * another level moves it first through reflection.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class LevelInfoTests
{
	public LevelInfoTests() { Engine.Reset(); SetCurrentLevel(0); }

	// calculatePrizeMoney takes the stars from GameSession.currentLevel (set by loadLevel).
	static void SetCurrentLevel(int i) { typeof(GameSession).GetProperty("currentLevel").SetValue(null, i); }

	[Theory] // level 1: 3 stars up to 6 s, 2 stars up to 12 s
	[InlineData(0f, 0)]
	[InlineData(6f, 3)]
	[InlineData(12f, 2)]
	[InlineData(12.5f, 1)]
	public void StarsFromTime(float time, int stars)
	{
		// A time of 0 gives 0 stars rather than 3, and 12.5 s, just past the 12 s 2-star limit,
		// gives 1.
		Assert.Equal(stars, LevelInfo.calculateStarCount(0, time));
	}

	[Fact]
	public void FirstWinPaysReachAndImprovedStarsScaledByStar3Time()
	{
		// (3*3 + 10 + 7.5*3) * 6 * 0.05 = 12.45
		Assert.Equal(12, LevelInfo.calculatePrizeMoney(0, 5f, 0, 3));
	}

	[Fact]
	public void PrizeIsAtLeastTheStarCount()
	{
		// With a success already recorded, the reach bonus of 10 from the first-win sum no longer
		// appears.
		LevelInfo.increasePlayerLevelStat("successCount", 0);
		// best stars fell from 3 to 2: (3*3 - 7.5) * 6 * 0.05 = 0.45, raised to the 3 stars
		Assert.Equal(3, LevelInfo.calculatePrizeMoney(0, 5f, 3, 2));
	}

	[Fact]
	public void RepeatWinOnLongLevelScalesWithItsStar3Time()
	{
		// 150 s is past level 53's 95 s star_3_time but within 190 s, so 2 stars; the sum 64.125
		// comes out as 64.
		SetCurrentLevel(52); // level 53: 2 stars up to 190 s, star_3_time 95
		LevelInfo.increasePlayerLevelStat("successCount", 52);
		// (3*2 + 7.5*1) * 95 * 0.05 = 64.125
		Assert.Equal(64, LevelInfo.calculatePrizeMoney(52, 150f, 1, 2));
	}

	[Fact]
	public void FirstLevelOpenNextLockedUntilPreviousWon()
	{
		Assert.False(LevelInfo.isLevelLocked(0));
		Assert.True(LevelInfo.isLevelLocked(1));
		// A best time for index 0 unlocks index 1 only.
		LevelInfo.updatePlayerBestTime(0, 20f);
		Assert.False(LevelInfo.isLevelLocked(1));
		Assert.True(LevelInfo.isLevelLocked(2));
	}

	[Fact]
	public void SkipStatUnlocksNextLevel()
	{
		// A skip recorded on index 4 opens index 5 with no best time for 4.
		LevelInfo.increasePlayerLevelStat("skip", 4);
		Assert.False(LevelInfo.isLevelLocked(5));
	}

	[Fact]
	public void LevelLockDisabledOpensEveryLevel()
	{
		GameDebug.levelLockDisabled = true;
		Assert.False(LevelInfo.isLevelLocked(30));
	}

	[Fact]
	public void SkipOfferedAfterThreeFailuresWhileNextIsLocked()
	{
		LevelInfo.increasePlayerLevelStat("failCount", 3);
		LevelInfo.increasePlayerLevelStat("failCount", 3);
		// Two failures are not enough and the third turns the skip on. Recording a skip turns it
		// off again.
		Assert.False(LevelInfo.isSkipAvailable(3));
		LevelInfo.increasePlayerLevelStat("failCount", 3);
		Assert.True(LevelInfo.isSkipAvailable(3));
		LevelInfo.increasePlayerLevelStat("skip", 3);
		Assert.False(LevelInfo.isSkipAvailable(3));
	}
}
