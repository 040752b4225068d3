/*
 * Drives the Stages level chooser, the S_GeneralPopUp option pop-ups and touch scrolling through
 * the Scenes player. Results are read from drawn controls, PlayerPrefs and
 * S_WaitForLevelToLoad.levelToLoad. Clicking an open level stores S_Config.currentLevel and opens
 * the sup pop-up. Next steps on to guns and then loads the level, while Back steps back and
 * finally closes the pop-up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Run
{
	[Fact]
	public void LevelChooserShowsOpenLevelsWithScoresAndOpensTheOptionPopUp()
	{
		// Only levels 0 and 1 are open, so the third level is drawn as an inert Box.
		PlayerPrefs.SetString("fp_OpenLevel0s", "0|1|");
		PlayerPrefs.SetInt("fp_OpenLevel0sScore1", 120);
		PlayerPrefs.SetInt("fp_OpenLevel0sTime1", 3725);
		PlayerPrefs.SetInt("fp_OpenLevel0sTime0", 65);
		Open("Stages");
		// Button names are one-based, so Level 2 shows index 1. Times print as minutes and
		// seconds: 3725 s is 62:05 and 65 s is 01:05.
		Assert.EndsWith("Score \n120\n\nTime\n62:05", Named("Level 2").name);
		Assert.EndsWith("Score \n0\n\nTime\n01:05", Named("Level 1").name);
		Assert.Equal("Box", Named("Level 3").kind);
		// Back goes through LoadingScene, with MainMenu queued as the scene it loads next.
		Frame("StylePopBtnBack");
		Assert.Equal(("LoadingScene", "MainMenu"), (Application.levelRequested, S_WaitForLevelToLoad.levelToLoad));
		Application.levelRequested = null;
		Scenes.Click("Level 2");
		Assert.Equal(1, S_Config.currentLevel);
		Assert.Equal("sup", Find<S_GeneralPopUp>().id);
		// While a pop-up is open, BGVertical is active and the level buttons are not drawn.
		Assert.True(Player.scene.Single(o => o.name == "BGVertical").active);
		Assert.DoesNotContain(GUI.drawn, c => c.Is("Level 2"));
	}

	[Fact]
	public void OptionPopUpsStepThroughAndLoadTheChosenLevel()
	{
		Open("Stages");
		Scenes.Click("Level 1");
		// The list's area starts 36% down the 2048 x 1536 box (768 high at this scale), centred.
		Assert.Equal(768 * 0.36f, GUI.drawn.First(c => c.kind == "Area").rect.y, 2);
		// With the default unlocks, one sup choice is SELECTED and the other eight are INACTIVE.
		Assert.Single(Drawn, "Label SELECTED");
		Assert.Equal(8, Drawn.Count(c => c == "Button INACTIVE"));
		// Next stores the chosen sup id, logs it to Flurry, then opens the guns pop-up.
		Scenes.Click("StylePopBtnNext");
		Assert.Equal("0000", PlayerPrefs.GetString("sup"));
		Assert.Contains("sup sup=Attack 1", FlurryBinding.events);
		Assert.Equal("guns", Find<S_GeneralPopUp>().id);
		Scenes.Click("StylePopBtnBack");
		Assert.Equal("sup", Find<S_GeneralPopUp>().id);
		Scenes.Click("StylePopBtnBack");
		Assert.Null(Find<S_GeneralPopUp>());
		// Backing out of the first pop-up closes it and the level buttons become clickable again.
		Assert.Equal("Button", Named("Level 1").kind);
		Scenes.Click("Level 1");
		Scenes.Click("StylePopBtnNext");
		Scenes.Click("StylePopBtnNext");
		// Level index 0 of stage 0 loads the scene 0level0.
		Assert.Equal(("0level0", "0level0"), (Scenes.current, S_WaitForLevelToLoad.levelToLoad));
		Assert.Equal("0001", PlayerPrefs.GetString("guns"));
	}

	[Fact]
	public void NextIsEnabledByAnOwnedChoiceOrWhenNothingIsOwned()
	{
		Open("Stages");
		Scenes.Click("Level 1");
		// Picking an unowned choice draws Next as a disabled Box. Picking the owned one enables it
		// again.
		Scenes.Click("INACTIVE");
		Assert.Contains("Box StylePopBtnNextDeactive", Drawn);
		Scenes.Click("SELECT");
		Assert.Contains("Button StylePopBtnNext", Drawn);

		Scenes.Reset();
		// With fp_guns saved before start, no sup choice starts SELECTED. Next then stays enabled
		// even after an INACTIVE pick.
		PlayerPrefs.SetString("fp_guns", "0001|");
		Open("Stages");
		Scenes.Click("Level 1");
		Assert.DoesNotContain("Label SELECTED", Drawn);
		Scenes.Click("INACTIVE");
		Assert.Contains("Button StylePopBtnNext", Drawn);
	}

	[Fact]
	public void ADragMovesEachList()
	{
		Open("Stages");
		Scenes.Click("Level 1");
		// A touch's y counts up from the bottom of the screen: y 200 is the pop-up's list.
		Scenes.Drag(400, 200, 0, 60);
		// A drag longer than 10 pixels flings, so the list travels further than the finger did.
		Assert.True(Find<S_GeneralPopUp>().scrollPosition.y > 60);

		Open("AllMenus");
		Scenes.Click("STORE");
		Scenes.Drag(800, 40, 0, 80);
		Assert.True(Find<S_InAppPopUp>().scrollPosition.y > 80);
		Scenes.Click("StylePopBtnClose");

		Scenes.Click("PLAY");
		Scenes.Click("StyleStageButtons");
		// The stage buttons scroll sideways, so a leftward drag lowers x.
		Scenes.Drag(500, 550, -100, 0);
		Assert.True(Find<S_AllMenus>().scrollPosition.x < -100);
	}

	[Fact]
	public void OnlyAReleaseMoving10PixelsFlingsAndTheFlingStops()
	{
		Open("Stages");
		Scenes.Click("Level 1");
		S_GeneralPopUp popUp = Find<S_GeneralPopUp>();
		// This drag ends without a fling and leaves exactly 27. The next one flings, adding more
		// than 30 on top.
		Scenes.Drag(400, 350, 0, 36);
		Assert.Equal(27, popUp.scrollPosition.y);
		Scenes.Drag(400, 350, 0, 40);
		float flung = popUp.scrollPosition.y;
		Assert.True(flung > 27 + 30);
		// Thirty more frames leave the position where the fling ended, so the fling has stopped.
		Scenes.Play(30);
		Assert.Equal(flung, popUp.scrollPosition.y);
	}

	[Fact]
	public void TouchesOutsideAListDoNothing()
	{
		Open("Stages");
		Scenes.Click("Level 1");
		// Drags starting at (50, 50) or at y 530 fall outside the list and leave it at 0.
		Scenes.Drag(50, 50, 0, 100);
		Scenes.Drag(400, 530, 0, 40);
		Assert.Equal(0, Find<S_GeneralPopUp>().scrollPosition.y);

		Open("AllMenus");
		Scenes.Click("PLAY");
		Scenes.Click("StyleStageButtons");
		// A drag starting at x 100 misses the stage strip, so x stays 0.
		Scenes.Drag(100, 600, -100, 0);
		Assert.Equal(0, Find<S_AllMenus>().scrollPosition.x);
	}
}
