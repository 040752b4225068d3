/*
 * Drives a Unity IMGUI menu flow: a main menu, an optional stage picker, a level picker, and a
 * two-step option popup that finally passes a stage-and-level name to a loading scene. OnGUI calls
 * whichever page method currentGUIMethod holds, and each page moves to another by reassigning that
 * delegate. Awake reads the screen size, picks fonts and allocates the score tables. Start then
 * fills the open lists and scores from PlayerPrefs through ScoreSetup, parses option entries from
 * the XML asset and selects MainMenu last. Update turns a single touch in the popup's scroll area
 * into horizontal scrolling with a fading fling, sharing scrollPosition with the drawing pages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

public class S_AllMenus : MonoBehaviour
{
	/// <summary>
	/// Signature of the page-drawing methods; OnGUI runs the one held in currentGUIMethod on each
	/// GUI event.
	/// </summary>
	private delegate void GUIMethod();

	public Texture2D ImgMainPage;

	public Texture popUpBG;

	public TextAsset xmlFile;

	public int AmtBtnPerStagePage;

	public int AmtBtnPerLevelPage;

	public string id;

	public Font f480x320;

	public Font f960x640;

	public Font f1024x768;

	public Font f2048x1536;

	public GUIStyle StyleMainBtns;

	public GUIStyle StyleMainBtnsDeactive;

	public GUIStyle StyleStageButtons;

	public GUIStyle StylePopUpHeading;

	public GUIStyle StylePopUpDescription;

	public GUIStyle StylePopImgOptions;

	public GUIStyle StylePopBtnsOptionsBG;

	public GUIStyle StylePopBtnsOptions;

	public GUIStyle StylePopBtnBack;

	public GUIStyle StylePopBtnNext;

	public GUIStyle StylePopBtnOptionView;

	public GUIStyle StylePopBtnOptionViewDeactive;

	public float BtnNextPosX;

	public float BtnNextPosY;

	public float menuYPosition = 100f;

	public bool b_UseLockedBtnBG = true;

	public bool b_btnsReady;

	public static List<string> li_PurchasedBtns;

	public static string[] a_PurchasedBtns = new string[50];

	/// <summary>
	/// Options parsed from the XML asset by Start, in file order; ScrollPage reads the first
	/// numberOfOptions entries. There are 30 slots, so a file with more option elements throws
	/// IndexOutOfRangeException in Start.
	/// </summary>
	public static S_PopOption[] a_allOptions = new S_PopOption[30];

	/// <summary>
	/// Indexed by stage; ScoreSetup fills each open stage with {index, score, time} and leaves
	/// closed stages null.
	/// </summary>
	public static int[][] a_stagesAndScores;

	/// <summary>
	/// Indices of open stages, cleared and rebuilt by each ScoreSetup("Stage") call; StageSelection
	/// makes only these clickable.
	/// </summary>
	public static List<int> l_openStages = new List<int>();

	/// <summary>
	/// Indexed by level of the current stage, with the same {index, score, time} layout;
	/// LevelSelection reads elements 1 and 2 of each open level, so those rows must be filled
	/// before it draws.
	/// </summary>
	public static int[][] a_levelsAndScores;

	public static List<int> l_openLevels = new List<int>();

	/// <summary>
	/// numRows caps the result of TouchToRowIndex; rowSize.x is the width of one row, and the two
	/// margins are added to the touch distance before dividing by it.
	/// </summary>
	public int numRows;

	public Vector2 rowSize;

	public Vector2 windowMargin;

	public Vector2 listMargin;

	public Vector2 desScrollPosition;

	/// <summary>
	/// Row under a touch that began and has not moved, or -1; Update starts a fling at touch end
	/// only when this is -1.
	/// </summary>
	private int selected = -1;

	/// <summary>
	/// True only when S_Config enables stage selection and there is more than one stage; PLAY uses
	/// it to pick the first page, and choosing a stage clears it.
	/// </summary>
	private bool b_displayStageSelectionPage;

	/// <summary>
	/// Makes ScrollPage default currentOption to the first option once; it is never set back to
	/// true, so later visits keep the last selection.
	/// </summary>
	private bool b_loadFirstOptionDesc = true;

	/// <summary>
	/// Left padding of StyleStageButtons as set in the inspector, saved before LevelSelection
	/// overwrites padding, so each frame scales from this base instead of compounding.
	/// </summary>
	private int newPadding = 0;

	private float scrollW = 0f;

	private float scrollH = 0f;

	private bool b_btnsActive = true;

	/// <summary>
	/// Popup step, "sup" then "guns"; it prefixes the heading texture name and the PlayerPrefs key
	/// that lists the selectable option ids.
	/// </summary>
	private string pageType = string.Empty;

	/// <summary>
	/// STORE is clickable only while this and b_btnsActive are both true.
	/// </summary>
	public static bool b_btnStoreActive = false;

	private string[] sa_openStages;

	private string[] sa_openLevels;

	private float screenW;

	private float screenH;

	private float mainImgW;

	private float mainImgH;

	private float mainImgX;

	private float mainImgY;

	/// <summary>
	/// Fling speed in pixels per second from the last swipe; zero means no inertia is running.
	/// </summary>
	private float scrollVelocity;

	private float timeTouchPhaseEnded;

	private const float inertiaDuration = 0.5f;

	/// <summary>
	/// Shared by the LevelSelection and ScrollPage scroll views, and moved directly by the touch
	/// handling in Update.
	/// </summary>
	public Vector2 scrollPosition;

	private float boxW;

	private float boxH;

	private float imgXPos;

	private float imgYPos;

	private int numberOfOptions;

	private string[][] a_XMLOptions;

	private S_PopOption currentOption;

	/// <summary>
	/// Top-left of the popup layout area; TestOutsideScrollDimensions also uses it as the origin of
	/// the touchable scroll rectangle.
	/// </summary>
	private float beginAreaX;

	private float beginAreaY;

	private float guiLayoutW;

	private float guiLayoutH;

	private GUIMethod currentGUIMethod;

	private void Awake()
	{
		screenW = Screen.width;
		screenH = Screen.height;
		scrollW = screenW;
		scrollH = screenH;
		boxW = screenW;
		boxH = screenH;
		Debug.Log(Screen.width + "   " + Screen.height);
		// boxW and boxH equal the screen size here, so both positions come out as 0 and the popup
		// box covers the whole screen.
		imgXPos = Screen.width * 0.5f - boxW * 0.5f;
		imgYPos = Screen.height * 0.5f - boxH * 0.5f;
		b_displayStageSelectionPage = (S_Config.showStageSelection && S_Config.stageAmt > 1);
		newPadding = StyleStageButtons.padding.left;
		if (b_displayStageSelectionPage)
		{
			// Stage prefs are set up and the saved current stage is read only when the stage page
			// can appear; otherwise currentStage keeps its S_Config value for the level keys
			// below.
			S_Config.PlayerPrefSetup("Stage");
			S_Config.currentStage = PlayerPrefs.GetInt(S_Config.gameName + "currentStage");
		}
		// Fonts are matched on exact screen width; any width other than 480, 960, 1024 or 2048
		// falls back to the 960x640 font.
		int width = Screen.width;
		if (width == 480)
		{
			StyleStageButtons.font = StyleMainBtnsDeactive.font = StyleMainBtns.font = StylePopBtnsOptions.font = StylePopBtnOptionView.font = StylePopBtnOptionViewDeactive.font = f480x320;
		}
		else if (width == 960)
		{
			StyleStageButtons.font = StyleMainBtnsDeactive.font = StyleMainBtns.font = StylePopBtnsOptions.font = StylePopBtnOptionView.font = StylePopBtnOptionViewDeactive.font = f960x640;
		}
		else if (width == 1024)
		{
			StyleStageButtons.font = StyleMainBtnsDeactive.font = StyleMainBtns.font = StylePopBtnsOptions.font = StylePopBtnOptionView.font = StylePopBtnOptionViewDeactive.font = f1024x768;
		}
		else if (width == 2048)
		{
			StyleStageButtons.font = StyleMainBtnsDeactive.font = StyleMainBtns.font = StylePopBtnsOptions.font = StylePopBtnOptionView.font = StylePopBtnOptionViewDeactive.font = f2048x1536;
		}
		else
		{
			StyleStageButtons.font = StyleMainBtnsDeactive.font = StyleMainBtns.font = StylePopBtnsOptions.font = StylePopBtnOptionView.font = StylePopBtnOptionViewDeactive.font = f960x640;
		}
		// Level prefs are keyed by stage number, e.g. stage 2 reads gameName + "currentLevel2".
		S_Config.PlayerPrefSetup("Level" + S_Config.currentStage);
		S_Config.currentLevel = PlayerPrefs.GetInt(S_Config.gameName + "currentLevel" + S_Config.currentStage);
		// Only the outer arrays are created here; ScoreSetup fills the rows for open entries.
		a_stagesAndScores = new int[S_Config.stageAmt][];
		a_levelsAndScores = new int[S_Config.levelAmt][];
	}

	private void Start()
	{
		if (b_displayStageSelectionPage)
		{
			// Open indices are stored as one '|'-separated string, e.g. "0|1|3" opens stages 0, 1
			// and 3.
			sa_openStages = PlayerPrefs.GetString(S_Config.gameName + "OpenStages").Split('|');
			ScoreSetup("Stage");
		}
		sa_openLevels = PlayerPrefs.GetString(S_Config.gameName + "OpenLevel" + S_Config.currentStage + "s").Split('|');
		ScoreSetup("Level" + S_Config.currentStage);
		mainImgW = ImgMainPage.width * S_Config.scalePercent;
		mainImgH = ImgMainPage.height * S_Config.scalePercent;
		mainImgX = screenW * 0.5f - mainImgW * 0.5f;
		mainImgY = screenH * 0.5f - mainImgH * 0.5f;
		StylePopBtnsOptions.contentOffset = new Vector2(62f * S_Config.scalePercent, 15f * S_Config.scalePercent);
		// The popup layout is placed by fractions of the box: it starts 22% in and 20% down and is
		// 56.5% wide; the scroll view gets 19 scaled pixels of extra width and 39% of the box
		// height.
		beginAreaX = imgXPos + boxW * 0.22f;
		beginAreaY = imgYPos + boxH * 0.2f;
		guiLayoutW = boxW * 0.565f;
		guiLayoutH = Screen.height;
		scrollW = guiLayoutW + 19f * S_Config.scalePercent;
		scrollH = boxH * 0.39f;
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(xmlFile.text);
		// Each option element must have at least four child nodes, read by position as id, name,
		// description and image resource path.
		XmlNodeList options = xmlDocument.GetElementsByTagName("option");
		numberOfOptions = options.Count;
		a_XMLOptions = new string[numberOfOptions][];
		for (int i = 0; i < numberOfOptions; i++)
		{
			XmlNodeList childNodes = options[i].ChildNodes;
			a_XMLOptions[i] = new string[4]
			{
				childNodes[0].InnerText,
				childNodes[1].InnerText,
				childNodes[2].InnerText,
				childNodes[3].InnerText
			};
			S_PopOption popOption = new S_PopOption();
			popOption.id = a_XMLOptions[i][0];
			popOption.name = a_XMLOptions[i][1];
			popOption.description = a_XMLOptions[i][2];
			popOption.imgSource = a_XMLOptions[i][3];
			popOption.b_availible = true;
			a_allOptions[i] = popOption;
		}
		// currentGUIMethod stays null until this line, and OnGUI calls it without a null check.
		currentGUIMethod = MainMenu;
	}

	private void OnGUI()
	{
		currentGUIMethod();
	}

	private void MainMenu()
	{
		GUI.Box(new Rect(mainImgX, mainImgY, mainImgW, mainImgH), new GUIContent(ImgMainPage));
		GUILayout.BeginArea(new Rect(0f, 0f, screenW, screenH));
		GUILayout.BeginVertical();
		GUILayout.Space(menuYPosition * S_Config.scalePercent);
		// Every main button takes its size from this texture, e.g. a 400x80 background at
		// scalePercent 0.5 gives 200x40 buttons.
		Texture2D background = StyleMainBtns.normal.background;
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Instructions and Settings clear b_btnsActive, so every main button then draws in its
		// inactive style until Instructions or Settings is pressed again.
		if (b_btnsActive)
		{
			if (GUILayout.Button("PLAY", StyleMainBtns, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				// Goes to the stage picker only when it is enabled; otherwise goes straight to the
				// levels of the current stage.
				currentGUIMethod = b_displayStageSelectionPage ? StageSelection : LevelSelection;
			}
		}
		else
		{
			GUILayout.Box(new GUIContent("PLAY"), StyleMainBtnsDeactive, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent));
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (b_btnsActive)
		{
			if (GUILayout.Button("Instructions", StyleMainBtns, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				b_btnsActive = false;
			}
			if (GUILayout.Button("Settings", StyleMainBtns, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				b_btnsActive = false;
			}
		}
		else
		{
			if (GUILayout.Button("Instructions", StyleMainBtnsDeactive, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				b_btnsActive = true;
			}
			if (GUILayout.Button("Settings", StyleMainBtnsDeactive, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				b_btnsActive = true;
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (b_btnsActive)
		{
			if (GUILayout.Button("TROPHIES", StyleMainBtns, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				Debug.Log("TROPHIES");
			}
		}
		else
		{
			GUILayout.Box(new GUIContent("TROPHIES"), StyleMainBtnsDeactive, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent));
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (b_btnStoreActive && b_btnsActive)
		{
			if (GUILayout.Button("STORE", StyleMainBtns, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent)))
			{
				// Opens the in-app purchase popup prefab, removes the ad banner and records that
				// no ads are loaded.
				Instantiate(S_Config.InAppPopUp);
				AdBinding.destroyAdBanner();
				S_Config.hasAdsLoaded = false;
			}
		}
		else
		{
			GUILayout.Box(new GUIContent("STORE"), StyleMainBtnsDeactive, GUILayout.Width(background.width * S_Config.scalePercent), GUILayout.Height(background.height * S_Config.scalePercent));
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	private void StageSelection()
	{
		GUILayout.BeginArea(new Rect(0f, 0f, screenW, screenH));
		GUILayout.BeginVertical();
		GUILayout.Box("STAGES");
		GUILayout.BeginHorizontal(GUILayout.Width(screenW), GUILayout.Height(300f));
		GUILayout.FlexibleSpace();
		// StyleStageButtons is shared by every button, so its backgrounds are reassigned just
		// before each draw; the textures are loaded by name on every GUI event.
		for (int i = 0; i < S_Config.stageAmt; i++)
		{
			GUILayout.Space(5f);
			if (l_openStages.Contains(i))
			{
				// Open stage i uses gameName + "StageBtn" + i under stageBtnImgs, with a "_down"
				// suffix for the pressed look; locked stages use "_deactive" and are drawn as a
				// box that cannot be clicked.
				Texture2D btnImg = Resources.Load("stageBtnImgs/" + S_Config.gameName + "StageBtn" + i) as Texture2D;
				Texture2D btnImgDown = Resources.Load("stageBtnImgs/" + S_Config.gameName + "StageBtn" + i + "_down") as Texture2D;
				StyleStageButtons.normal.background = btnImg;
				StyleStageButtons.active.background = btnImgDown;
				if (GUILayout.Button(string.Empty, StyleStageButtons, GUILayout.Width(btnImg.width * S_Config.scalePercent), GUILayout.Height(btnImg.height * S_Config.scalePercent)))
				{
					// LevelSetup runs before the page switch so LevelSelection reads the chosen
					// stage's open levels and scores.
					b_displayStageSelectionPage = false;
					S_Config.currentStage = i;
					LevelSetup();
					currentGUIMethod = LevelSelection;
				}
			}
			else
			{
				Texture2D btnImgDeactive = Resources.Load("stageBtnImgs/" + S_Config.gameName + "StageBtn" + i + "_deactive") as Texture2D;
				StyleStageButtons.normal.background = btnImgDeactive;
				GUILayout.Box(string.Empty, StyleStageButtons, GUILayout.Width(btnImgDeactive.width * S_Config.scalePercent), GUILayout.Height(btnImgDeactive.height * S_Config.scalePercent));
			}
			GUILayout.Space(5f);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	// Sets up the current stage's open levels and scores, as Awake and Start do.
	private void LevelSetup()
	{
		S_Config.PlayerPrefSetup("Level" + S_Config.currentStage);
		S_Config.currentLevel = PlayerPrefs.GetInt(S_Config.gameName + "currentLevel" + S_Config.currentStage);
		// Reallocating drops rows left from the previous stage, so levels closed in this stage
		// stay null.
		a_levelsAndScores = new int[S_Config.levelAmt][];
		sa_openLevels = PlayerPrefs.GetString(S_Config.gameName + "OpenLevel" + S_Config.currentStage + "s").Split('|');
		ScoreSetup("Level" + S_Config.currentStage);
	}

	private void LevelSelection()
	{
		GUILayout.BeginArea(new Rect(0f, 0f, screenW, screenH));
		GUILayout.BeginVertical();
		GUILayout.Box("STAGE " + S_Config.currentStage + " LEVELS");
		// The scroll view is the popup scroll height minus 200 scaled pixels tall, and the buttons
		// run in one horizontal row.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(scrollW), GUILayout.Height(scrollH - 200f * S_Config.scalePercent));
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width), GUILayout.Height(100f));
		for (int i = 0; i < S_Config.levelAmt; i++)
		{
			if (l_openLevels.Contains(i))
			{
				Texture2D btnImg = Resources.Load("levelBtnImgs/" + S_Config.gameName + S_Config.currentStage + "LevelBtn" + i) as Texture2D;
				Texture2D btnImgDown = Resources.Load("levelBtnImgs/" + S_Config.gameName + S_Config.currentStage + "LevelBtn" + i + "_down") as Texture2D;
				StyleStageButtons.normal.background = btnImg;
				StyleStageButtons.active.background = btnImgDown;
				// Padding is recomputed from the saved base each time, e.g. base 10 at
				// scalePercent 0.5 gives left and right floor(10*1.0)=10 and top floor(10*1.5)=15.
				StyleStageButtons.padding.left = StyleStageButtons.padding.right = (int)Mathf.Floor(newPadding * (S_Config.scalePercent * 2f));
				StyleStageButtons.padding.top = (int)Mathf.Floor(newPadding * (S_Config.scalePercent * 3f));
				// Element 1 is the score and element 2 the time in seconds; the run of newlines
				// pushes them below the level label.
				string text = "Level " + (i + 1) + "\n\n\n\n\n\n\n\n\n\n\nScore \n" + a_levelsAndScores[i][1] + "\n\nTime\n" + convertToTimeFormat(a_levelsAndScores[i][2]);
				if (GUILayout.Button(text, StyleStageButtons, GUILayout.Width(btnImg.width * S_Config.scalePercent), GUILayout.Height(btnImg.height * S_Config.scalePercent)))
				{
					S_Config.currentLevel = i;
					// Choosing a level opens the popup at its first step.
					pageType = "sup";
					currentGUIMethod = ScrollPage;
				}
			}
			else
			{
				// Every locked level uses one shared texture whose name has no stage number.
				Texture2D btnImgLocked = Resources.Load("levelBtnImgs/" + S_Config.gameName + "LevelBtnLocked") as Texture2D;
				StyleStageButtons.normal.background = btnImgLocked;
				GUILayout.Box("Level " + (i + 1), StyleStageButtons, GUILayout.Width(btnImgLocked.width * S_Config.scalePercent), GUILayout.Height(btnImgLocked.height * S_Config.scalePercent));
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	private void ScrollPage()
	{
		Debug.Log(pageType);
		GUI.Box(new Rect(imgXPos, imgYPos, boxW, boxH), new GUIContent(popUpBG));
		GUILayout.BeginArea(new Rect(beginAreaX, beginAreaY, guiLayoutW, guiLayoutH));
		GUILayout.BeginVertical();
		// The heading texture is pageType + "_heading", e.g. "sup_heading" on the first step.
		Texture2D headingImg = Resources.Load(pageType + "_heading") as Texture2D;
		StylePopUpHeading.normal.background = headingImg;
		float width = headingImg.width * S_Config.scalePercent;
		float height = headingImg.height * S_Config.scalePercent;
		GUILayout.Box(string.Empty, StylePopUpHeading, GUILayout.Width(width), GUILayout.Height(height));
		GUILayout.Space(25f * S_Config.scalePercent);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(scrollW), GUILayout.Height(scrollH));
		Rect viewRect = new Rect(0f, 0f, rowSize.x, rowSize.y);
		for (int i = 0; i < numberOfOptions; i++)
		{
			S_PopOption popOption = a_allOptions[i];
			string text = popOption.name;
			// Runs once, on the first row of the first draw.
			if (b_loadFirstOptionDesc)
			{
				currentOption = a_allOptions[0];
				b_loadFirstOptionDesc = false;
			}
			Texture2D background = StylePopBtnsOptionsBG.normal.background;
			// Each row is the option background width less 46 scaled pixels.
			width = background.width * S_Config.scalePercent - 46f * S_Config.scalePercent;
			height = background.height * S_Config.scalePercent;
			GUILayout.BeginHorizontal(StylePopBtnsOptionsBG, GUILayout.Width(width), GUILayout.Height(height));
			GUILayout.Label(text, StylePopBtnsOptions);
			// An option is selectable when its id occurs in the PlayerPrefs string gameName +
			// pageType; Contains tests for a substring, so id "1" also matches a stored "12".
			if (PlayerPrefs.GetString(S_Config.gameName + pageType).Contains(popOption.id))
			{
				if (GUILayout.Button("SELECT", StylePopBtnOptionView, GUILayout.Width(300f * S_Config.scalePercent), GUILayout.Height(height)))
				{
					// SELECT only changes which option's image and description are shown below.
					currentOption = popOption;
				}
			}
			else
			{
				GUILayout.Box("INACTIVE", StylePopBtnOptionViewDeactive, GUILayout.Width(300f * S_Config.scalePercent), GUILayout.Height(height));
			}
			GUILayout.EndHorizontal();
		}
		viewRect.y += rowSize.y;
		GUILayout.EndScrollView();
		GUILayout.Space(42f * S_Config.scalePercent);
		GUILayout.BeginHorizontal();
		// Image and description come from currentOption, which the first-row default above sets
		// before this point.
		Texture2D optionImg = Resources.Load(currentOption.imgSource) as Texture2D;
		GUILayout.Box(new GUIContent(optionImg), StylePopImgOptions, GUILayout.Width(guiLayoutW / 3f), GUILayout.Height(90f));
		GUILayout.Space(14f * S_Config.scalePercent);
		string description = (currentOption != null) ? currentOption.description : "LOADING...";
		desScrollPosition = GUILayout.BeginScrollView(desScrollPosition, GUILayout.Width(guiLayoutW / 3f * 2f - 25f), GUILayout.Height(90f));
		GUILayout.Label(description, StylePopUpDescription);
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
		GUILayout.Space(10f * S_Config.scalePercent);
		GUILayout.BeginHorizontal();
		Texture2D imgBtnBack = StylePopBtnBack.normal.background;
		if (GUILayout.Button(string.Empty, StylePopBtnBack, GUILayout.Width(imgBtnBack.width * S_Config.scalePercent), GUILayout.Height(imgBtnBack.height * S_Config.scalePercent)))
		{
			// Back steps from guns to sup, and from sup to the level list.
			if (pageType == "guns")
			{
				pageType = "sup";
			}
			else
			{
				currentGUIMethod = LevelSelection;
			}
		}
		// The gap is the layout width minus twice the back button width, which places the next
		// button against the right edge when both buttons are the same width.
		GUILayout.Space(guiLayoutW - imgBtnBack.width * S_Config.scalePercent * 2f);
		Texture2D imgBtnNext = StylePopBtnNext.normal.background;
		if (GUILayout.Button(string.Empty, StylePopBtnNext, GUILayout.Width(imgBtnNext.width * S_Config.scalePercent), GUILayout.Height(imgBtnNext.height * S_Config.scalePercent)))
		{
			// Next moves from sup to guns; from guns it stores the level name and loads the
			// loading scene, e.g. stage 1 level 3 gives "1level3".
			if (pageType != "guns")
			{
				pageType = "guns";
			}
			else
			{
				S_WaitForLevelToLoad.levelToLoad = S_Config.currentStage + "level" + S_Config.currentLevel;
				Application.LoadLevel("LoadingScene");
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Rebuilds the open list and score rows for stages when given "Stage", or otherwise for the
	/// current stage's levels, from the split open-index array read beforehand.
	/// </summary>
	private void ScoreSetup(string scoreType)
	{
		Type type = typeof(S_Config);
		string[] openEntries;
		int[][] scores;
		List<int> openList;
		int amount;
		if (scoreType == "Stage")
		{
			openEntries = sa_openStages;
			scores = a_stagesAndScores;
			openList = l_openStages;
			// stageAmt and levelAmt are read as static fields through reflection, so GetValue
			// takes null.
			amount = (int)type.GetField("stageAmt").GetValue(null);
		}
		else
		{
			openEntries = sa_openLevels;
			scores = a_levelsAndScores;
			openList = l_openLevels;
			amount = (int)type.GetField("levelAmt").GetValue(null);
		}
		openList.Clear();
		for (int i = 0; i < amount; i++)
		{
			// An index is open only when its decimal string is a whole element of the split array,
			// e.g. "1|10" opens 1 and 10 but not 0.
			int index = Array.IndexOf(openEntries, i.ToString());
			if (index >= 0)
			{
				// Matches whenever a level scoreType is passed, since callers build it from the
				// current stage.
				if (scoreType == "Level" + S_Config.currentStage)
				{
					// Keys carry the stage and the level, e.g. stage 2 level 4 uses gameName +
					// "OpenLevel2sScore4" and "OpenLevel2sTime4"; a level with neither key gets
					// both saved as 0 and a row of zeros.
					if (!PlayerPrefs.HasKey(S_Config.gameName + "Open" + scoreType + "sScore" + i) && !PlayerPrefs.HasKey(S_Config.gameName + "Open" + scoreType + "sTime" + i))
					{
						PlayerPrefs.SetInt(S_Config.gameName + "Open" + scoreType + "sScore" + i, 0);
						PlayerPrefs.SetInt(S_Config.gameName + "Open" + scoreType + "sTime" + i, 0);
						scores[i] = new int[3];
					}
					else
					{
						scores[i] = new int[3]
						{
							i,
							PlayerPrefs.GetInt(S_Config.gameName + "Open" + scoreType + "sScore" + i),
							PlayerPrefs.GetInt(S_Config.gameName + "Open" + scoreType + "sTime" + i)
						};
					}
					openList.Add(i);
				}
				else
				{
					// Stage rows check the open-stages key and read one unindexed score and time
					// pair, so every open stage shows the same values.
					if (!PlayerPrefs.HasKey(S_Config.gameName + "Open" + scoreType + "s"))
					{
						PlayerPrefs.SetInt(S_Config.gameName + "Open" + scoreType + "sScore", 0);
						PlayerPrefs.SetInt(S_Config.gameName + "Open" + scoreType + "sTime", 0);
						scores[i] = new int[3];
					}
					else
					{
						scores[i] = new int[3]
						{
							i,
							PlayerPrefs.GetInt(S_Config.gameName + "Open" + scoreType + "sScore"),
							PlayerPrefs.GetInt(S_Config.gameName + "Open" + scoreType + "sTime")
						};
					}
					openList.Add(i);
				}
			}
		}
	}

	private void Update()
	{
		// With anything but a single touch, the list keeps scrolling from the last fling: t runs
		// from 0 to 1 over 0.5 s and velocity fades linearly to 0. The velocity is zeroed once t
		// reaches 1, when it has fully faded.
		if (Input.touchCount != 1)
		{
			selected = -1;
			if (scrollVelocity != 0f)
			{
				// Example: 0.25 s after release t is 0.5, so a 400 px/s fling moves at 200 px/s.
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float velocity = Mathf.Lerp(scrollVelocity, 0f, t);
				scrollPosition.x += velocity * Time.deltaTime;
				if (t >= 1f)
				{
					scrollVelocity = 0f;
				}
			}
		}
		else if (!TestOutsideScrollDimensions())
		{
			// Touches outside the popup scroll rectangle are ignored and leave selected unchanged.
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				// A new touch stops any fling and records the row it landed on.
				selected = TouchToRowIndex(touch.position);
				scrollVelocity = 0f;
			}
			else if (touch.phase == TouchPhase.Canceled)
			{
				selected = -1;
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				selected = -1;
				// Dragging moves the scroll offset by the finger's x movement.
				scrollPosition.x += touch.deltaPosition.x;
			}
			else if (touch.phase == TouchPhase.Ended && selected <= -1)
			{
				// selected is -1 here only after a Moved or Canceled phase, so a plain tap never
				// flings; if the last frame moved less than 10 pixels, velocity keeps the zero set
				// at Began.
				if (Mathf.Abs(touch.deltaPosition.x) >= 10f)
				{
					// Velocity is pixels per second truncated to int, e.g. 20 px over 0.02 s gives
					// 1000.
					scrollVelocity = (int)(touch.deltaPosition.x / touch.deltaTime);
				}
				// Start time for the fade in the inertia branch above.
				timeTouchPhaseEnded = Time.time;
			}
		}
	}

	/// <summary>
	/// Formats seconds as mm:ss, e.g. 125 gives "02:05"; minutes are not capped, so 6000 gives
	/// "100:00".
	/// </summary>
	private string convertToTimeFormat(int seconds)
	{
		int totalSeconds = Mathf.CeilToInt(seconds);
		int secs = totalSeconds % 60;
		int minutes = totalSeconds / 60;
		return string.Format("{0:00}:{1:00}", minutes, secs);
	}

	/// <summary>
	/// Touch y counts up from the bottom, so Screen.height - y converts it to GUI coordinates
	/// before testing the scrollW by scrollH rectangle at beginArea; only the first touch is read,
	/// so callers need at least one touch.
	/// </summary>
	private bool TestOutsideScrollDimensions()
	{
		Vector2 pos = Input.touches[0].position;
		if (pos.x > beginAreaX && pos.x < beginAreaX + scrollW && Screen.height - pos.y > beginAreaY && Screen.height - pos.y < beginAreaY + scrollH)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The row index counts from the right screen edge, adds the scroll offset and both margins,
	/// then divides by row width; e.g. width 960, touch x 860, scroll 50, margins 10 and 10,
	/// rowSize.x 100 gives 170/100 = 1. The cap is numRows, not numRows - 1.
	/// </summary>
	private int TouchToRowIndex(Vector2 touchPos)
	{
		float distance = Screen.width - touchPos.x;
		distance += scrollPosition.x;
		distance += windowMargin.x;
		distance += listMargin.x;
		int index = (int)(distance / rowSize.x);
		index = Mathf.Min(index, numRows);
		return index;
	}
}
