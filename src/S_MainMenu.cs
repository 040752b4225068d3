/*
 * Draws the title screen with Unity's immediate-mode GUI, sending each OnGUI call through a
 * delegate that points at the page now shown: the main buttons, or one of two instruction images.
 * Start must run first, because it picks fonts by screen width, sizes and centers every image by
 * S_Config.scalePercent, and points the delegate at MainMenu. Settings is not a page of its own
 * but a window drawn over the main page while b_showSettingsWindow is set. Meanwhile b_btnsActive
 * turns the main buttons into inert boxes. PLAY stores the target scene in S_WaitForLevelToLoad
 * and opens the loading scene.
 */
using UnityEngine;
using System.Timers;

public class S_MainMenu : MonoBehaviour {
    // DELEGATE CONFIG
    private delegate void GUIMethod();
	
	/// <summary>
	/// Static, so it is shared across instances and outlives the scene; Start resets it to true,
	/// and MainMenu draws nothing while it is false.
	/// </summary>
	public static bool b_showMainPage = true;

	
	// MENU MISC
	//---------------
	private bool b_btnsActive = true;
    /// <summary>
    /// Unscaled gap above the first button row; MainMenu multiplies it by S_Config.scalePercent, so
    /// 100 at a scale of 0.5 gives 50 pixels.
    /// </summary>
    public float menuYPosition = 100;
    /// <summary>
    /// Tracks whether AudioListener.volume is 0; Start and the sound toggle keep the two in step.
    /// </summary>
    public bool b_soundOn = true;
	
	
	// TEXTURES
	//-------------
	public Texture2D ImgMainPage;
	public Texture2D ImgInstructionsBG;
	public Texture2D ImgInstructionsBG2;
	public Texture2D ImgSettingsBG;
	public Texture2D ImgSoundOn;	
	public Texture2D ImgSoundOff;
	public Texture2D ImgReset;
	public Texture2D ImgBtnClose;
	public Texture2D ImgBtnEmpty;
	
	
	// POPUPS
	//--------------
	public GameObject MonsterPopUp;
	public GameObject WeaponPopUp;
	
	
	// COLLIDERS
	//--------------
	public GameObject ListenerToDestroy;
	public GameObject ManagerToDestroy;

	
	// 2D TEXT FONTS
	//-------------
	public Font f480x320;
	public Font f960x640;
	public Font f1024x768;
	public Font f2048x1536;
	
	
	// 2D TEXT STYLES
	//--------------------
	public GUIStyle StyleMainBtns;
	public GUIStyle StyleMainBtnsDeactive;
	public GUIStyle StyleSettings;
	
	
	// DIMESIONS
	//-----------------
	private float screenW;
	private float screenH;
	
	private float mainImgW;
	private float mainImgH;
	private float mainImgX;
	private float mainImgY;
	
	private	float settingsW;
	private	float settingsH;
	private	float settingsX;
	private	float settingsY;
	
	private	float soundImgW;
	private	float soundImgH;
	private	float soundX;
	private	float soundY;
	
	private	float insW;
	private	float insH;
	private	float insX;
	private	float insY;
	
	private float space_10;
	private float space_30;
	private float space_60;
	
	
	// WINDOWS
	//----------
	bool b_showSettingsWindow = false;
	bool b_showResetWindow = false;
	
	Rect windowRect0;
	Rect windowRect1;
	Rect windowRect2;
	
	
	public static bool b_btnStoreActive = false;
	public static bool b_btnGCActive = false;
	
	
    /// <summary>
    /// OnGUI invokes whichever page method this holds, and pages switch by reassigning it.
    /// </summary>
    private GUIMethod currentGUIMethod;
	
	
	
	
	/// <summary>
	/// MENU START
	/// </summary>
	private void Start()
	{ 
		b_showMainPage = true;
		
		screenW = Screen.width;
        screenH = Screen.height;
		
		// Only these exact widths match; any other width, for example 1136, falls to the default
		// and gets the 960x640 font. All three styles share one font.
		switch (Screen.width)
		{
		case 480:
			StyleMainBtns.font = StyleSettings.font = StyleMainBtnsDeactive.font = f480x320;
			break;
		
		case 960:
			StyleMainBtns.font = StyleSettings.font = StyleMainBtnsDeactive.font = f960x640;
			break;
		
		case 1024:
			StyleMainBtns.font = StyleSettings.font = StyleMainBtnsDeactive.font = f1024x768;
			break;
		
		case 2048:
			StyleMainBtns.font = StyleSettings.font = StyleMainBtnsDeactive.font = f2048x1536;
			break;
		
		default:
			StyleMainBtns.font = StyleSettings.font = StyleMainBtnsDeactive.font = f960x640;
			break;
		}
		
		
		// MAIN PAGE DIMENSIONS
		mainImgW = ImgMainPage.width * S_Config.scalePercent;
		mainImgH = ImgMainPage.height * S_Config.scalePercent;
		// Centers the image: on a 960-wide screen with an 800-wide scaled image, X = 480 - 400 =
		// 80. The instructions and settings sizes below follow the same rule.
		mainImgX = (screenW * 0.5f) - (mainImgW * 0.5f);
		mainImgY = (screenH * 0.5f) - (mainImgH * 0.5f);		
		
		// INSTRUCTIONS DIMENSIONS
		insW = ImgInstructionsBG.width * S_Config.scalePercent;
		insH = ImgInstructionsBG.height * S_Config.scalePercent;
		insX = (screenW * 0.5f) - (insW * 0.5f);
		insY = (screenH * 0.5f) - (insH * 0.5f);
	
		// SETTINGS DIMENSIONS
		settingsW = ImgSettingsBG.width * S_Config.scalePercent;
		settingsH = ImgSettingsBG.height * S_Config.scalePercent;
		settingsX = (screenW * 0.5f) - (settingsW * 0.5f);
		settingsY = (screenH * 0.5f) - (settingsH * 0.5f);
		
		// SOUND DIMENSIONS
		soundImgW = ImgSoundOn.width * S_Config.scalePercent;
		soundImgH = ImgSoundOn.height * S_Config.scalePercent;
		// Inset and top offset inside the settings window, given in unscaled units, so 300 at
		// scale 2 places the sound row 600 pixels down.
		soundX = 90 * S_Config.scalePercent;
		soundY = 300 * S_Config.scalePercent;
		
		space_10 = 10 * S_Config.scalePercent;
		space_30 = 30 * S_Config.scalePercent;
		space_60 = 60 * S_Config.scalePercent;
		
		
		b_btnGCActive = b_btnStoreActive = false;
		
        currentGUIMethod = MainMenu;
		
		
		// A listener already muted keeps the toggle showing off, so the first press turns sound on
		// rather than muting again.
		if(AudioListener.volume == 0)
		{ 
			b_soundOn = false;
		}
		
		GameCenterBinding.authenticateLocalPlayer();
		
		if( GameCenterBinding.isGameCenterAvailable() )
		{
			// The Flurry user id is set here only if Game Center is available right away; MainMenu
			// retries later.
			FlurryBinding.setUserid(GameCenterBinding.playerAlias());
		}
    }
	
	
	
	// Render
	//----------
    private void OnGUI()
    {
        // A page that reassigns the delegate keeps drawing for the rest of this call; the new page
        // appears from the next call.
        currentGUIMethod();
    }
	
	
	// Main Menu
	private void MainMenu()
	{
		// Rechecks availability on each MainMenu call until it reports true, then sets the Flurry
		// user id once and stops checking.
		if(!b_btnGCActive)
		{
			b_btnGCActive = GameCenterBinding.isGameCenterAvailable();
			
			if( b_btnGCActive )
			{
				FlurryBinding.setUserid(GameCenterBinding.playerAlias());
			}
		}
		
		// The settings window check sits inside this block, so the window only appears while the
		// main page is shown.
		if(b_showMainPage)
		{
			
			
			GUI.Box(new Rect(mainImgX, mainImgY, mainImgW, mainImgH), new GUIContent(ImgMainPage));
			GUILayout.BeginArea(new Rect(0,0,screenW, screenH));
			
				GUILayout.BeginVertical();
				
					GUILayout.Space(menuYPosition * S_Config.scalePercent);
				
					// Every main button takes its size from the normal background of
					// StyleMainBtns, scaled.
					Texture2D img_bg = StyleMainBtns.normal.background;
					
					
					// PLAY BTN
					GUILayout.BeginHorizontal();
					
						GUILayout.FlexibleSpace();
						
							// While settings is open, each button is replaced by a box of the same
							// size in the inactive style, so the layout does not shift.
							if( b_btnsActive == true)
							{
								if(GUILayout.Button("PLAY", StyleMainBtns, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent)))
								{
									S_WaitForLevelToLoad.levelToLoad = "Stages";
									// PlayerPrefs.GetInt returns 0 for a missing key, so an unset
									// preference is logged as control 1, and any nonzero value as
									// control 2.
									int controlSetting = PlayerPrefs.GetInt("controls") == 0 ? 1 : 2;
									FlurryBinding.logEvent("Control Used: " + controlSetting, false);
									// The loading scene reads levelToLoad, so it must be assigned
									// before this load.
									Application.LoadLevel("LoadingScene");
								}
							}
							else
							{
								GUILayout.Box(new GUIContent("PLAY"), StyleMainBtnsDeactive, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent));
							}
						///////////////////////
						
						GUILayout.FlexibleSpace();
						
					GUILayout.EndHorizontal();
					
	
					// INST AND SETTINGS BTN
					GUILayout.BeginHorizontal();
					
						GUILayout.FlexibleSpace();
						
							if( b_btnsActive == true )
							{
								if(GUILayout.Button("INSTRUCTIONS", StyleMainBtns, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent)))
								{
									currentGUIMethod = Instructions;
									FlurryBinding.logEvent("Instructions Opened", false);
								}
								if(GUILayout.Button("SETTINGS", StyleMainBtns, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent)))
								{
									// Disabling the main buttons here leaves the settings window
									// as the only way back, through its close or YES button.
									b_showSettingsWindow = true;
									b_btnsActive = false;
								}
							}
							else
							{
								GUILayout.Box(new GUIContent("INSTRUCTIONS"), StyleMainBtnsDeactive, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent));
								GUILayout.Box(new GUIContent("SETTINGS"), StyleMainBtnsDeactive, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent));

							}
						///////////////////////	
						
						GUILayout.FlexibleSpace();
						
					GUILayout.EndHorizontal();
					
					
					// QUIT ROW
					GUILayout.BeginHorizontal();
					
						// QUIT
						GUILayout.BeginHorizontal();
						
							GUILayout.FlexibleSpace();
							// QUIT has no inactive variant, so it stays clickable while settings
							// is open.
							if(GUILayout.Button("QUIT", StyleMainBtns, GUILayout.Width(img_bg.width * S_Config.scalePercent), GUILayout.Height(img_bg.height * S_Config.scalePercent)))
							{
								Application.Quit();
							}
						GUILayout.EndHorizontal();
						///////////////////////
						
						GUILayout.FlexibleSpace();
					
					GUILayout.EndHorizontal();
					
				GUILayout.EndVertical();
			GUILayout.EndArea(); 
			

		
		if(b_showSettingsWindow == true)
		{		
			// Full-screen empty box drawn behind the settings window.
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
			
			Rect rect = new Rect(settingsX, settingsY, settingsW, settingsH );
			// The rectangle is rebuilt from settingsX and settingsY on every call, so the window
			// is redrawn at the centered position each time.
			rect = GUI.Window(1, rect, DoWindow, ImgSettingsBG, StyleSettings); 
		}
		}
	}
	
	
	// Settings 	
	private void DoWindow(int windowID)
	{      	
		// CLOSE BTN
		if( GUI.Button(new Rect(settingsW - soundImgW, soundImgW, soundImgW, soundImgH), ImgBtnClose, StyleSettings) )
		{
			// Closing also drops a pending reset confirmation and turns the main buttons back on.
			b_showResetWindow = false;
			b_showSettingsWindow = false;
			b_btnsActive = true;
		}
		
		
		GUILayout.BeginArea(new Rect(0, 0, settingsW, settingsH));
		GUILayout.BeginVertical();
		
			GUILayout.Space(soundY);
		
		
			// SOUND BTN
			GUILayout.BeginHorizontal();
				
				// The icon follows b_soundOn, so it shows the state before any click in this pass.
				Texture2D img = b_soundOn ? this.ImgSoundOn : this.ImgSoundOff;
				GUILayout.Space(soundX);
				GUILayout.Label("SOUND", StyleSettings);

				if(GUILayout.Button(img, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH)))
				{
					// Volume is set to exactly 0 or 1, matching the check Start makes on
					// AudioListener.volume.
					if(b_soundOn == true)
					{
						b_soundOn = false;
						AudioListener.volume = 0;
					}
					else
					{
						b_soundOn = true;
						AudioListener.volume = 1;
					}
				}
				GUILayout.Space(soundX);
			
			GUILayout.EndHorizontal();
			/////////////////
			
			GUILayout.Space(space_60);
			
			
			// CONTROLS
			GUILayout.BeginHorizontal();
				
				GUILayout.Space(soundX);
				GUILayout.Label("CONTROLS 1", StyleSettings);
			
			
				// Works as a two-way choice: the selected scheme shows ImgReset in a box that
				// cannot be clicked, the other an empty button that selects it; 0 means scheme 1.
				if(PlayerPrefs.GetInt("controls") == 0)
				{
					GUILayout.Box(this.ImgReset, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH));


					GUILayout.Label("  CONTROLS 2", StyleSettings);
					if(GUILayout.Button(ImgBtnEmpty, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH)))
					{
						PlayerPrefs.SetInt("controls", 1);
					}
				}
				else
				{
					if(GUILayout.Button(this.ImgBtnEmpty, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH)))
					{
						PlayerPrefs.SetInt("controls", 0);
					}
					
					GUILayout.Label("  CONTROLS 2", StyleSettings);
					GUILayout.Box(this.ImgReset, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH));
				}
				
				GUILayout.Space(soundX);
			
			GUILayout.EndHorizontal();
			/////////////////
			
			GUILayout.Space(space_60);
			
			
			// RESET
			GUILayout.BeginHorizontal();
				
				// The first press only marks this row and opens the confirmation below; nothing is
				// deleted yet.
				Texture2D imgReset = b_showResetWindow ? this.ImgReset : this.ImgBtnEmpty;
				GUILayout.Space(soundX);
				GUILayout.Label("RESET GAME", StyleSettings);
				if(GUILayout.Button(imgReset, StyleSettings, GUILayout.Width(soundImgW), GUILayout.Height(soundImgH)))
				{
					b_showResetWindow = true;
				}
				
				GUILayout.Space(soundX);
			
			GUILayout.EndHorizontal();
			/////////////////
			
			// ARE YOU SHURE?
			if(b_showResetWindow)
			{
				GUILayout.Space(space_30);
				
				
				GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUILayout.Label("CONTINUE DELETION OF LEVEL INFO?", StyleSettings);
					GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				
				
				GUILayout.BeginHorizontal();
				
					GUILayout.FlexibleSpace();
					
					if(GUILayout.Button("YES", StyleSettings))
					{
						// Deletes every PlayerPrefs key, including the controls choice, then
						// clears the window flags and loads scene index 1.
						PlayerPrefs.DeleteAll();
						b_showResetWindow = false;
						b_showSettingsWindow = false;
						b_btnsActive = true;
						Application.LoadLevel(1);
					}
					
					GUILayout.Space(soundX);
					
					if(GUILayout.Button("NO", StyleSettings))
					{
						// Only hides the confirmation; the settings window stays open.
						b_showResetWindow = false;
					}
					
					GUILayout.FlexibleSpace();

				GUILayout.EndHorizontal();
			}
			/////////////////
			
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	
	// Instructions
	private void Instructions()
	{
		// The whole instruction image is the button; a click moves to the second page, and a click
		// there returns to MainMenu.
		if (GUI.Button (new Rect (insX, insY, insW, insH), ImgInstructionsBG))
		{
			currentGUIMethod = Instructions2;
		}
	}
	private void Instructions2()
	{
		if (GUI.Button (new Rect (insX, insY, insW, insH), ImgInstructionsBG2))
		{
			currentGUIMethod = MainMenu;
		}
	}
}
