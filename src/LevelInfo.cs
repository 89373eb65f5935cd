/*
 * Holds a fixed table of 68 levels with leaderboard ids, star time limits and night-mode flags,
 * plus static helpers that turn a finish time into stars and prize money and that read and write
 * per-level progress through PlayerPrefsExtended. Level indexes are zero-based into l, while
 * stored keys use the one-based level name. A stored best time of 0 means the level was never
 * finished; calculateStarCount maps it to 0 stars, and isLevelLocked uses that, with a skip count,
 * to lock the following level.
 */
using UnityEngine;

public class LevelInfo {

  public int			         levelId;
  public string		       leaderboardId;
  public float	         star_1_time;
  public float	         star_2_time;
  public float	         star_3_time;

  public bool            skipAd;

  public bool            nightMode;

  public LevelInfo (int levelId, string leaderboardId,float star_1_time, float star_2_time, float star_3_time, bool nightMode=false)
  {
    this.levelId = levelId;
    this.leaderboardId = leaderboardId;
    this.star_1_time = star_1_time;
    this.star_2_time = star_2_time;
    this.star_3_time = star_3_time;

    // skipAd is true only for level ids 1 and 2.
    skipAd = levelId == 1 || levelId == 2;

    this.nightMode = nightMode;
  }

  public static readonly float REACH_NEW_LEVEL_MONEY = 10f;
  public static readonly float STAR_MONEY = 3f;
  public static readonly float IMPROVING_STAR_MONEY = 7.5f;
  public static readonly float TIME_FACTOR = 0.05f;

  /// <summary>
  /// Entry i has levelId i+1; the declared size must equal the entry count or the initializer does
  /// not compile.
  /// </summary>
  public static LevelInfo[] l = new LevelInfo[68] {
      new LevelInfo(1, "LEADERBOARD_ID_LEVEL_1",6000,12,06,false),
      new LevelInfo(2, "LEADERBOARD_ID_LEVEL_2",6000,12,06,false),
      new LevelInfo(3, "LEADERBOARD_ID_LEVEL_3",6000,12,06,false),
      new LevelInfo(4, "LEADERBOARD_ID_LEVEL_4",6000,16,08, true),
      new LevelInfo(5, "LEADERBOARD_ID_LEVEL_5", 6000,18,09,false),
      new LevelInfo(6, "LEADERBOARD_ID_LEVEL_6", 6000,18,09, true),
      new LevelInfo(7, "LEADERBOARD_ID_LEVEL_7", 6000,18,09,false),
      new LevelInfo(8, "LEADERBOARD_ID_LEVEL_8", 6000,22,11,false),
      new LevelInfo(9, "LEADERBOARD_ID_LEVEL_9", 6000,12,06,false),
      new LevelInfo(10, "LEADERBOARD_ID_LEVEL_10", 6000,16,08,false),
      new LevelInfo(11, "LEADERBOARD_ID_LEVEL_11", 6000,20,10, true),
      new LevelInfo(12, "LEADERBOARD_ID_LEVEL_12", 6000,20,10,false),
      new LevelInfo(13, "LEADERBOARD_ID_LEVEL_13", 6000,20,10,false),
      new LevelInfo(14, "LEADERBOARD_ID_LEVEL_14", 6000,22,11,false),
      new LevelInfo(15, "LEADERBOARD_ID_LEVEL_15", 6000,26,13, true),
      new LevelInfo(16, "LEADERBOARD_ID_LEVEL_16", 6000,26,13,false),
      new LevelInfo(17, "LEADERBOARD_ID_LEVEL_17", 6000,36,18,false),
      new LevelInfo(18, "LEADERBOARD_ID_LEVEL_18", 6000,28,14, true),
      new LevelInfo(19, "LEADERBOARD_ID_LEVEL_19", 6000,40,20,false),
      new LevelInfo(20, "LEADERBOARD_ID_LEVEL_20", 6000,40,20, true),
      new LevelInfo(21, "LEADERBOARD_ID_LEVEL_21", 6000,24,12,false),
      new LevelInfo(22, "LEADERBOARD_ID_LEVEL_22", 6000,40,20,false),
      new LevelInfo(23, "LEADERBOARD_ID_LEVEL_23", 6000,40,20,false),
      new LevelInfo(24, "LEADERBOARD_ID_LEVEL_24", 6000,40,20, true),
      new LevelInfo(25, "LEADERBOARD_ID_LEVEL_25", 6000,34,17,false),
      new LevelInfo(26, "LEADERBOARD_ID_LEVEL_26", 6000,40,20,false),
      new LevelInfo(27, "LEADERBOARD_ID_LEVEL_27", 6000,70,35,false),
      new LevelInfo(28, "LEADERBOARD_ID_LEVEL_28", 6000,32,16,false),
      new LevelInfo(29, "LEADERBOARD_ID_LEVEL_29", 6000,50,25,false),
      new LevelInfo(30, "LEADERBOARD_ID_LEVEL_30", 6000,70,35,false),
      new LevelInfo(31, "LEADERBOARD_ID_LEVEL_31", 6000,40,20,false),
      new LevelInfo(32, "LEADERBOARD_ID_LEVEL_32", 6000,32,16,false),
      new LevelInfo(33, "LEADERBOARD_ID_LEVEL_33", 6000,40,20,false),
      new LevelInfo(34, "LEADERBOARD_ID_LEVEL_34", 6000,28,14,false),
      new LevelInfo(35, "LEADERBOARD_ID_LEVEL_35", 6000,70,35, true),
      new LevelInfo(36, "LEADERBOARD_ID_LEVEL_36", 6000,60,30, true),
      new LevelInfo(37, "LEADERBOARD_ID_LEVEL_37", 6000,70,35,false),
      new LevelInfo(38, "LEADERBOARD_ID_LEVEL_38", 6000,30,15,false),
      new LevelInfo(39, "LEADERBOARD_ID_LEVEL_39", 6000,60,30,true),
      new LevelInfo(40, "LEADERBOARD_ID_LEVEL_40", 6000,80,40,false),
      new LevelInfo(41, "LEADERBOARD_ID_LEVEL_41", 6000,140,70,false),
      new LevelInfo(42, "LEADERBOARD_ID_LEVEL_42", 6000,40,20,false),
      new LevelInfo(43, "LEADERBOARD_ID_LEVEL_43", 6000,32,16,false),
      new LevelInfo(44, "LEADERBOARD_ID_LEVEL_44", 6000,12,06,false),
      new LevelInfo(45, "LEADERBOARD_ID_LEVEL_45", 6000,50,25,false),
      new LevelInfo(46, "LEADERBOARD_ID_LEVEL_46", 6000,20,10,false),
      new LevelInfo(47, "LEADERBOARD_ID_LEVEL_47", 6000,46,23, true),
      new LevelInfo(48, "LEADERBOARD_ID_LEVEL_48", 6000,110,55,false),
      new LevelInfo(49, "LEADERBOARD_ID_LEVEL_49", 6000,88,44,false),
      new LevelInfo(50, "LEADERBOARD_ID_LEVEL_50", 6000,32,16,false),
      new LevelInfo(51, "LEADERBOARD_ID_LEVEL_51", 6000,50,25,false),
      new LevelInfo(52, "LEADERBOARD_ID_LEVEL_52", 6000,30,15,false),
      new LevelInfo(53, "LEADERBOARD_ID_LEVEL_53", 6000,190,95,false),
      new LevelInfo(54, "LEADERBOARD_ID_LEVEL_54", 6000,70,35,false),
      new LevelInfo(55, "LEADERBOARD_ID_LEVEL_55", 6000,34,17, true),
      new LevelInfo(56, "LEADERBOARD_ID_LEVEL_56", 6000,36,18,false),
      new LevelInfo(57, "LEADERBOARD_ID_LEVEL_57", 6000,70,35,false),
      new LevelInfo(58, "LEADERBOARD_ID_LEVEL_58", 6000,56,28, true),
      new LevelInfo(59, "LEADERBOARD_ID_LEVEL_59", 6000,70,35,false),
      new LevelInfo(60, "LEADERBOARD_ID_LEVEL_60", 6000,70,35,true),
      new LevelInfo(61, "LEADERBOARD_ID_LEVEL_61", 6000,70,35,false),
      new LevelInfo(62, "LEADERBOARD_ID_LEVEL_62", 6000,60,30,false),
      new LevelInfo(63, "LEADERBOARD_ID_LEVEL_63", 6000,46,23, true),
      new LevelInfo(64, "LEADERBOARD_ID_LEVEL_64", 6000,86,43,true),
      new LevelInfo(65, "LEADERBOARD_ID_LEVEL_65", 6000,46,23,false),
      new LevelInfo(66, "LEADERBOARD_ID_LEVEL_66", 6000,74,37,false),
      new LevelInfo(67, "LEADERBOARD_ID_LEVEL_67", 6000,54,27, true),
      new LevelInfo(68, "LEADERBOARD_ID_LEVEL_68", 6000,34,17,false)
  };

  /// <summary>
  /// Stars are counted against GameSession.currentLevel's limits, while the other terms use
  /// levelIndex.
  /// </summary>
  public static int calculatePrizeMoney(int levelIndex, float time, int bestStarCount_old, int bestStarCount_new)
  {
    LevelInfo levelInfo = l [levelIndex];

    int starCount = calculateStarCount (GameSession.currentLevel, time);

    float prizeMoney = STAR_MONEY * starCount;

    // eger ilk defa bu level da oynanmis ise
    if (getPlayerStatLevelStat ("successCount", levelIndex) == 0) {
      prizeMoney += REACH_NEW_LEVEL_MONEY;
    }

    // Each star gained over the old best adds 7.5; equal counts add nothing.
    prizeMoney += IMPROVING_STAR_MONEY * ((float) bestStarCount_new - bestStarCount_old);

    // Example for index 1 (star_3_time 6), 3 stars, first success, best going from 0 to 3: 9 + 10
    // + 22.5 = 41.5, times 6 times 0.05 gives 12.45, rounded to 12.
    prizeMoney = prizeMoney * levelInfo.star_3_time * TIME_FACTOR;

    // Floor so a finish never pays less than one per star earned.
    if (prizeMoney < starCount)
      prizeMoney = starCount;

    return Mathf.RoundToInt (prizeMoney);
  }

  public static int calculateStarCount(int levelIndex, float time)
  {
		// 0 is the stored value for a never-finished level, so it yields 0 stars instead of 3.
		if (time == 0)
			return 0;
		else {
			// Limits are upper bounds checked fastest first; for index 0 (limits 12 and 6), time 5
			// gives 3 stars, 10 gives 2, 20 gives 1.
			if (time <= l [levelIndex].star_3_time)
				return 3;
			else if (time <= l [levelIndex].star_2_time)
				return 2;
			else
				return 1;
		}
	}
  
  public static string getLevelName(int levelIndex)
  {
    // Index 0 gives "1"; every stored key below is built from this name.
    return ""+(levelIndex+1);
  }

  public static float getPlayerBestTime(int levelIndex)
  {
    return PlayerPrefsExtended.GetFloat ("Level_" + getLevelName (levelIndex) + "_bestTime", 0);
  }

  public static void updatePlayerBestTime(int levelIndex, float time)
  {
    // With no best yet (0) any time is stored; after that only a strictly lower time replaces it,
    // so 7.5 replaces 8 but 8 does not.
    if (getPlayerBestTime (levelIndex) == 0 || time < getPlayerBestTime (levelIndex)) {
      PlayerPrefsExtended.SetFloat ("Level_" + getLevelName (levelIndex) + "_bestTime", time);
    }
  }

  public static int getPlayerStarCount(int levelIndex)
  {
    return calculateStarCount (levelIndex, getPlayerBestTime (levelIndex));
  }

  public static void increasePlayerLevelStat(string statName, int levelIndex)
  {
    // A missing count reads as 0, so the first call stores 1.
    int playerStat = getPlayerStatLevelStat (statName, levelIndex);
    playerStat += 1;
    PlayerPrefsExtended.SetInt ("Level_" + getLevelName (levelIndex) + "_" + statName, playerStat);
  }

  public static int getPlayerStatLevelStat(string statName, int levelIndex)
  {
    return PlayerPrefsExtended.GetInt ("Level_" + getLevelName (levelIndex) + "_" + statName, 0);
  }

  public static bool isLevelLocked(int levelIndex)
  {
	  // The debug flag turns off all locking.
	  if (GameDebug.levelLockDisabled)
	    return false;

    // Index 0 is never locked; any other is locked when the previous level has neither a skip
    // count nor any stars. Index 68, one past the table, reports unlocked.
    if (levelIndex != 0 && getPlayerStatLevelStat ("skip", levelIndex - 1) == 0 && getPlayerStarCount (levelIndex - 1) == 0 && levelIndex < l.Length)
      return true;
    else
      return false;
  }

  public static bool isSkipAvailable(int levelIndex)
  {
    // Skip is offered when the next level is locked and this one has 3 or more stored failures;
    // for the last index, 67, the next index reports unlocked, so no skip is offered.
    if (isLevelLocked (levelIndex + 1) && getPlayerStatLevelStat ("failCount", levelIndex) >= 3)
      return true;
    else
      return false;
  }
}
