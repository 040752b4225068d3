/*
 * Covers the first menu, the level-choice and main menus, instructions, settings, reset, quit and
 * the loading scene. Frame clicks without loading, so a test can read Application.levelRequested.
 * Scenes.Click and Play carry the load through.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Run
{
	[Fact]
	public void FirstMenuFitsTheBackgroundAndLoadsInstructionsOrTheLevelChoice()
	{
		Screen.width = 800;
		Screen.height = 600;
		Scenes.Load("Main");
		// A 1600 x 1000 image on an 800 x 600 screen scales by 0.5 to 800 x 500. It is centred
		// with a (600 - 500) / 2 = 50 margin.
		Find<S_Main>().mainBGImg = new Texture2D(1600, 1000) { name = "mainBGImg" };
		Scenes.Play();
		Rect bg = Named("mainBGImg").rect;
		Assert.Equal((0f, 50f, 800f, 500f), (bg.x, bg.y, bg.width, bg.height));
		Rect info = Named("StyleMainBtnInfo").rect;
		// Compare the 256-pixel width the next test finds at 960 wide.
		Assert.Equal((128f, 64f), (info.width, info.height));
		Frame("StyleMainBtnInfo");
		Assert.Equal("Instructions", Application.levelRequested);
		Frame("StyleMainBtnPlay");
		Assert.Equal("LevelChoice", Application.levelRequested);
	}

	[Fact]
	public void FirstMenuButtonsKeepTheirSizeFrom960Wide()
	{
		Screen.width = 960;
		Open("Main");
		Assert.Equal(256f, Named("StyleMainBtnPlay").rect.width);
	}

	[Fact]
	public void StageButtonLoadsStages()
	{
		Open("LevelChoice");
		Assert.True(Scenes.Click("BtnStages"));
		Assert.Equal("Stages", Scenes.current);
	}

	[Fact]
	public void PlayGoesThroughTheLoadingSceneToStagesAndSignsIn()
	{
		Open("MainMenu");
		// Opening the main menu signs in to Game Center and hands Flurry the player id.
		Assert.Contains("authenticateLocalPlayer", GameCenterBinding.told);
		Assert.Equal("LocalPlayer", FlurryBinding.userId);
		// The stored controls value 1 is logged as Control Used: 2, one more than stored.
		PlayerPrefs.SetInt("controls", 1);
		Frame("PLAY");
		Assert.Equal("LoadingScene", Application.levelRequested);
		Assert.Contains("Control Used: 2", FlurryBinding.events);
		Scenes.Play();
		Assert.Equal("Stages", Scenes.current);
	}

	[Fact]
	public void InstructionsShowTwoPagesThenTheMenu()
	{
		Open("MainMenu");
		Scenes.Click("INSTRUCTIONS");
		// Each instruction page is a single full-screen button that advances when clicked.
		Assert.Equal(new[] { "Button ImgInstructionsBG" }, Drawn);
		Scenes.Click("ImgInstructionsBG");
		Assert.Equal(new[] { "Button ImgInstructionsBG2" }, Drawn);
		Scenes.Click("ImgInstructionsBG2");
		Assert.Contains("Button PLAY", Drawn);
	}

	[Fact]
	public void SettingsSwitchSoundAndControlsAndClose()
	{
		Open("MainMenu");
		Scenes.Click("SETTINGS");
		Assert.Contains("Window ImgSettingsBG", Drawn);
		// While settings are open, the menu buttons are drawn as Boxes and take no clicks.
		Assert.Contains("Box PLAY", Drawn);
		// The sound buttons set AudioListener.volume to 0 and 1, and ImgBtnEmpty toggles controls
		// between 1 and 0.
		Scenes.Click("ImgSoundOn");
		Assert.Equal(0, AudioListener.volume);
		Scenes.Click("ImgSoundOff");
		Assert.Equal(1, AudioListener.volume);
		Scenes.Click("ImgBtnEmpty");
		Assert.Equal(1, PlayerPrefs.GetInt("controls"));
		Scenes.Click("ImgBtnEmpty");
		Assert.Equal(0, PlayerPrefs.GetInt("controls"));
		Scenes.Click("ImgBtnClose");
		Assert.DoesNotContain("Window ImgSettingsBG", Drawn);
		Assert.Contains("Button PLAY", Drawn);
	}

	[Fact]
	public void ResetAsksAndOnlyYesDeletesTheSavedDataAndReloads()
	{
		Open("MainMenu");
		PlayerPrefs.SetInt("fp_OpenLevel0sScore0", 120);
		Scenes.Click("SETTINGS");
		// The #2 suffix selects the second ImgBtnEmpty, which asks to confirm the reset.
		Scenes.Click("ImgBtnEmpty#2");
		Assert.Contains("Label CONTINUE DELETION OF LEVEL INFO?", Drawn);
		Scenes.Click("NO");
		Assert.DoesNotContain("Label CONTINUE DELETION OF LEVEL INFO?", Drawn);
		Assert.True(PlayerPrefs.HasKey("fp_OpenLevel0sScore0"));
		Scenes.Click("ImgBtnEmpty#2");
		Frame("YES");
		Assert.False(PlayerPrefs.HasKey("fp_OpenLevel0sScore0"));
		// Yes deletes the saved keys and requests scene index 1, which plays as MainMenu.
		Assert.Equal(1, Application.levelRequested);
		Scenes.Play();
		Assert.Equal("MainMenu", Scenes.current);
	}

	[Fact]
	public void QuitQuits()
	{
		Open("MainMenu");
		Scenes.Click("QUIT");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void LoadingSceneRemovesTheBannerAndLoadsTheLevelOnce()
	{
		// On its first frame the loading scene lowers the banner and requests levelToLoad. A
		// second frame requests nothing.
		AdBinding.bannerUp = true;
		S_WaitForLevelToLoad.levelToLoad = "MainMenu";
		Scenes.Load("LoadingScene");
		Player.Frame();
		Assert.Equal("MainMenu", Application.levelRequested);
		Assert.False(AdBinding.bannerUp);
		Application.levelRequested = null;
		Player.Frame();
		Assert.Null(Application.levelRequested);
	}
}
