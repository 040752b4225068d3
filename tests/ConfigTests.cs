/*
 * Exercises the static S_Config save and kill counters and the S_PopOption parser. Results are
 * read only from PlayerPrefs keys, S_Config statics and the lines recorded in
 * GameCenterBinding.told. Each test inherits Run's constructor, so it starts with nothing saved
 * and the statics reset. Most tests open Stages first, so configuration has run before saveScore
 * or CreatureKill is called. Keys join the fp_ prefix with stage and level numbers:
 * fp_OpenLevel0sScore1 is stage 0, level 1.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigTests : Run
{
	[Fact]
	public void SavingAScoreUnlocksTheNextLevelKeepsBestsAndReportsToGameCenter()
	{
		Open("Stages");
		// Clearing level 0 of stage 0 opens level 1 in the pipe-terminated open list. It also
		// writes both the level's and the stage's best score and time.
		S_Config.saveScore(0, 0, 120, 65);
		Assert.Equal("0|1|", PlayerPrefs.GetString("fp_OpenLevel0s"));
		Assert.Equal((120, 65), (PlayerPrefs.GetInt("fp_OpenLevel0sScore0"), PlayerPrefs.GetInt("fp_OpenLevel0sTime0")));
		Assert.Equal((120, 65), (PlayerPrefs.GetInt("fp_OpenStage0sScore"), PlayerPrefs.GetInt("fp_OpenStage0sTime")));
		// A first clear of this level reports a new level time, the score on the points
		// leaderboard and fp_training. The next test shows that a level-1 save never sends
		// fp_training.
		Assert.Contains("reportAchievement fp_newLevelTime 100", GameCenterBinding.told);
		Assert.Contains("reportScore 120 fp_PointsLeaderboard", GameCenterBinding.told);
		Assert.Contains("reportAchievement fp_training 100", GameCenterBinding.told);
	}

	[Fact]
	public void BestScoreOnlyRisesBestTimeOnlyFallsAndStageTotalsSwapTheLevelsBest()
	{
		Open("Stages");
		S_Config.saveScore(0, 1, 120, 65);
		// A lower score and a slower time (100, 80) leave the stored best (120, 65) alone. Score
		// keeps the maximum and time keeps the minimum.
		S_Config.saveScore(0, 1, 100, 80);
		Assert.Equal((120, 65), (PlayerPrefs.GetInt("fp_OpenLevel0sScore1"), PlayerPrefs.GetInt("fp_OpenLevel0sTime1")));
		S_Config.saveScore(0, 1, 200, 50);
		Assert.Equal((200, 50), (PlayerPrefs.GetInt("fp_OpenLevel0sScore1"), PlayerPrefs.GetInt("fp_OpenLevel0sTime1")));
		// Seeding the stage total shows it is adjusted by the change in the level's best: 500 -
		// 200 + 280 = 580.
		PlayerPrefs.SetInt("fp_OpenStage0sScore", 500);
		S_Config.saveScore(0, 1, 280, 50);
		Assert.Equal(580, PlayerPrefs.GetInt("fp_OpenStage0sScore"));
		Assert.Equal(50, PlayerPrefs.GetInt("fp_OpenStage0sTime"));
		// Level 2's first time adds to the stage time: 50 + 30 = 80.
		S_Config.saveScore(0, 2, 10, 30);
		Assert.Equal(80, PlayerPrefs.GetInt("fp_OpenStage0sTime"));
		Assert.DoesNotContain("reportAchievement fp_training 100", GameCenterBinding.told);
	}

	[Fact]
	public void TheNextLevelOpensOnlyWithinTheLevelCountAndTheFirstSaveOnlySeeds()
	{
		Open("Stages");
		// levelAmt is 3, so level index 3 has no next level and nothing new opens.
		S_Config.saveScore(0, 3, 10, 10);
		Assert.Equal("0|", PlayerPrefs.GetString("fp_OpenLevel0s"));
		// The first save into stage 1 only seeds its list with 0|. A later save of level 1 then
		// opens level 2.
		S_Config.saveScore(1, 0, 10, 10);
		Assert.Equal("0|", PlayerPrefs.GetString("fp_OpenLevel1s"));
		S_Config.saveScore(1, 1, 10, 10);
		Assert.Equal("0|2|", PlayerPrefs.GetString("fp_OpenLevel1s"));
	}

	[Fact]
	public void TheTenthKillOfACreatureAndEachAfterReportAnAchievement()
	{
		Open("Stages");
		// Nine kills of each creature stay below the reporting threshold.
		for (int i = 0; i < 9; i++)
		{
			S_Config.CreatureKill("Spider");
			S_Config.CreatureKill("Tick");
		}
		Assert.DoesNotContain(GameCenterBinding.told, t => t.StartsWith("reportAchievement fp_"));
		// Both the tenth and the eleventh spider kill report, so every kill from the tenth on
		// sends the achievement.
		S_Config.CreatureKill("Spider");
		S_Config.CreatureKill("Spider");
		S_Config.CreatureKill("Tick");
		Assert.Equal(2, GameCenterBinding.told.Count(t => t == "reportAchievement fp_spiders 100"));
		Assert.Equal(1, GameCenterBinding.told.Count(t => t == "reportAchievement fp_ticks 100"));
		// Tick kills are stored under TickssKilled, as the counter writes that key.
		Assert.Equal((11, 10), (PlayerPrefs.GetInt("SpidersKilled"), PlayerPrefs.GetInt("TickssKilled")));
	}

	[Fact]
	public void ConfigurationSetsTheStaticsTheScaleAndTheDefaultUnlocks()
	{
		Screen.width = 960;
		Open("MainMenu");
		// scalePercent is the screen width over a 2048-wide design: 960 / 2048 = 0.46875.
		Assert.Equal(960 / 2048f, S_Config.scalePercent);
		Assert.Equal(("fp_", true, 2, 3), (S_Config.gameName, S_Config.showStageSelection, S_Config.stageAmt, S_Config.levelAmt));
		Assert.True(S_Config.b_iAds && S_Config.b_GameCenter && S_Config.b_InAppPurchase);
		Assert.NotNull(S_Config.InAppPopUp);
		// The default gun and sup unlocks are written at start when nothing is saved.
		Assert.Equal(("0001|0009|", "0000|"), (PlayerPrefs.GetString("fp_guns"), PlayerPrefs.GetString("fp_sup")));
		// PlayerPrefSetup seeds fp_OpenStages with 0| only when the key is absent, so a stored
		// 0|1| survives a second call.
		S_Config.PlayerPrefSetup("Stage");
		Assert.Equal("0|", PlayerPrefs.GetString("fp_OpenStages"));
		PlayerPrefs.SetString("fp_OpenStages", "0|1|");
		S_Config.PlayerPrefSetup("Stage");
		Assert.Equal("0|1|", PlayerPrefs.GetString("fp_OpenStages"));
	}

	[Fact]
	public void SavedUnlocksAreNotReplacedOnStart()
	{
		PlayerPrefs.SetString("fp_guns", "0001|0009|0008|");
		// Even an empty saved fp_sup counts as present, so start does not replace it with 0000|.
		PlayerPrefs.SetString("fp_sup", "");
		Open("MainMenu");
		Assert.Equal(("0001|0009|0008|", ""), (PlayerPrefs.GetString("fp_guns"), PlayerPrefs.GetString("fp_sup")));
	}

	[Fact]
	public void AnOptionStringParsesAndPrints()
	{
		// The five pipe-separated fields are id, name, description, image path and a bool
		// availability.
		S_PopOption option = S_PopOption.optionFromString("0008|BFG|The biggest gun.|optionImgs/guns_0008|true");
		Assert.Equal(("0008", "BFG", "The biggest gun.", "optionImgs/guns_0008", true),
			(option.id, option.name, option.description, option.imgSource, option.b_availible));
		Assert.Equal("<S_PopOption>\nID: 0008\nName: BFG\nDescription: The biggest gun.\nImgSource: optionImgs/guns_0008\nAvailible: True", option.ToString());
	}

	[Fact]
	public void AnOptionStringWithoutFiveFieldsGivesAnEmptyOptionAndABadAvailabilityThrows()
	{
		// Four fields give an option with a null id and false availability. A fifth field that is
		// not a bool makes parsing throw.
		S_PopOption option = S_PopOption.optionFromString("0008|BFG|The biggest gun.|optionImgs/guns_0008");
		Assert.Equal((null, false), (option.id, option.b_availible));
		Assert.Throws<FormatException>(() => S_PopOption.optionFromString("0008|BFG|x|y|maybe"));
	}
}
