/*
 * Drives the AllMenus scene with Scenes.Click and checks the controls drawn and the saved
 * PlayerPrefs values. It covers stepping from PLAY through stages, levels and popup pages into a
 * level, the one-stage shortcut, saved best scores, levels reread on each load, and buttons that
 * switch others off. Each test sets PlayerPrefs or Scenes.configure before opening the scene,
 * because Scenes.Config runs configure while it builds the scene.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AllMenusTests : Run
{
	[Fact]
	public void PlayStepsThroughStagesLevelsAndPagesToTheChosenLevel()
	{
		PlayerPrefs.SetString("fp_OpenStages", "0|1|");
		PlayerPrefs.SetString("fp_OpenLevel1s", "0|1|");
		Open("AllMenus");
		S_AllMenus menus = Find<S_AllMenus>();
		Scenes.Click("PLAY");
		Assert.Contains("Box STAGES", Drawn);
		// "#2" picks the second button with this style name, which opens stage 1.
		Scenes.Click("StyleStageButtons#2");
		Assert.Contains("Box STAGE 1 LEVELS", Drawn);
		Assert.Equal("Button", Named("Level 2").kind);
		Scenes.Click("Level 2");
		Assert.Equal("sup_heading", menus.StylePopUpHeading.normal.background.name);
		Scenes.Click("StylePopBtnNext");
		Assert.Equal("guns_heading", menus.StylePopUpHeading.normal.background.name);
		Scenes.Click("StylePopBtnBack");
		Assert.Equal("sup_heading", menus.StylePopUpHeading.normal.background.name);
		Scenes.Click("StylePopBtnBack");
		Assert.Contains("Box STAGE 1 LEVELS", Drawn);
		Scenes.Click("Level 2");
		// Pressing next past the guns page leaves the menu; the game's own level 1level1 is then
		// loaded, so play ends there.
		Scenes.Click("StylePopBtnNext");
		Scenes.Click("StylePopBtnNext");
		Assert.Equal(("1level1", "1level1"), (Scenes.current, S_WaitForLevelToLoad.levelToLoad));
	}

	[Fact]
	public void WithOneStagePlayOpensTheLevelList()
	{
		Scenes.configure = c => c.StageAmount = 1;
		Open("AllMenus");
		Scenes.Click("PLAY");
		Assert.Contains("Box STAGE 0 LEVELS", Drawn);
	}

	[Fact]
	public void ASavedBestScoreIsShownAndKeptWhenTheMenuStartsAgain()
	{
		PlayerPrefs.SetInt("fp_OpenLevel0sScore0", 120);
		PlayerPrefs.SetInt("fp_OpenLevel0sTime0", 65);
		Open("AllMenus");
		// A level first played after the menu started, and finished with no score.
		S_Config.saveScore(0, 0, 120, 65);
		S_Config.saveScore(0, 1, 0, 40);
		Open("AllMenus");
		Scenes.Click("PLAY");
		Scenes.Click("StyleStageButtons");
		// The saved 65 seconds is shown as 01:05.
		Assert.EndsWith("Score \n120\n\nTime\n01:05", Named("Level 1").name);
		Assert.EndsWith("Score \n0\n\nTime\n00:40", Named("Level 2").name);
		Assert.Equal(120, PlayerPrefs.GetInt("fp_OpenLevel0sScore0"));
	}

	[Fact]
	public void AMenuLoadedAgainListsOnlyTheLevelsOpenNow()
	{
		Scenes.configure = c => c.StageAmount = 1;
		PlayerPrefs.SetString("fp_OpenLevel0s", "0|1|");
		Open("AllMenus");
		PlayerPrefs.DeleteAll();
		Open("AllMenus");
		Scenes.Click("PLAY");
		// Once the prefs are cleared, Level 2 is drawn as a Box, not a Button, so it is locked.
		Assert.Equal("Box", Named("Level 2").kind);
	}

	[Fact]
	public void TrophiesLogsAndInstructionsOrSettingsTurnTheButtonsOff()
	{
		Open("AllMenus");
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console output is captured here so the test can check the line that TROPHIES writes.
		Console.SetOut(log);
		Scenes.Click("TROPHIES");
		Console.SetOut(console);
		Assert.Contains("TROPHIES", log.ToString());
		Scenes.Click("Settings");
		// While Settings is open, the other main controls are drawn as Boxes; a second click turns
		// them back into Buttons.
		Assert.Equal(new[] { "Box ImgMainPage", "Box PLAY", "Button Instructions", "Button Settings", "Box TROPHIES", "Box STORE" }, Drawn);
		Scenes.Click("Settings");
		Assert.Contains("Button PLAY", Drawn);
	}
}
