/*
 * Builds a level-selection screen from saved progress and draws it with immediate-mode GUI. Awake
 * reads the current stage and level from PlayerPrefs, picks a button font by screen width and
 * allocates the score tables. Start parses the pipe-separated lists of open stages and levels,
 * fills the tables through ScoreSetup and sizes the scroll area. OnGUI draws one button per level
 * in a horizontal scroll view, with unlocked levels showing score and time, and swaps backgrounds
 * through the static changeBG when a level is picked. The static flag b_showLevelSelection and the
 * static background references are shared with any code that calls changeBG.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_Levels : MonoBehaviour {
	public GameObject bgVertical;
	public GameObject bgHorizontal;

	public static List<int> l_openStages = new List<int>();

	public int AmtBtnPerStagePage;
	public int AmtBtnPerLevelPage;
	public GameObject screenMonsters;

	public Font f480x320;
	public Font f960x640;
	public Font f1024x768;
	public Font f2048x1536;
	
	bool b_open = false;
	public static bool b_showLevelSelection = true;
	public static bool b_showHorizontalBG = true;

	public GUIStyle StyleStageButtons;
	public GUIStyle StylePopBtnBack;

	int screenW, screenH;
	string[] sa_openStages;
	string[] sa_openLevels;
	bool b_displayStageSelectionPage;

	public static GameObject BGVertical;
	public static GameObject BGHorizontal;
	public static int[][] a_stagesAndScores;

	/// <summary>
	/// Runs before Start, so the arrays and list allocated here already exist when Start hands them
	/// to ScoreSetup.
	/// </summary>
	void Awake()
	{
		screenW = Screen.width;
		screenH = Screen.height;
		// The stage page is used only when config enables it and there is more than one stage;
		// otherwise currentStage is not read here and keeps whatever S_Config holds.
		b_displayStageSelectionPage = S_Config.showStageSelection && (S_Config.stageAmt > 1);
		// Captured once from the style so OnGUI can rescale padding from this base each frame
		// instead of compounding its own earlier result.
		newPadding = StyleStageButtons.padding.left;

		if(b_displayStageSelectionPage){
			
			S_Config.PlayerPrefSetup("Stage");
	        S_Config.currentStage = PlayerPrefs.GetInt(S_Config.gameName + "currentStage");
			
		}

		// Only these four exact widths get their own font; any other width, such as 1136, falls
		// back to the 960x640 font.
		int width = Screen.width;
		if(width == 480){
			StyleStageButtons.font = f480x320;
		}
		else if(width == 960){
			StyleStageButtons.font = f960x640;
		}
		else if(width == 1024){
			StyleStageButtons.font = f1024x768;
		}
		else if(width == 2048){
			StyleStageButtons.font = f2048x1536;
		}
		else{
			StyleStageButtons.font = f960x640;
		}

		S_Config.PlayerPrefSetup("Level"+ S_Config.currentStage);
		S_Config.currentLevel = PlayerPrefs.GetInt(S_Config.gameName + "currentLevel" + S_Config.currentStage);
		
		// Each slot stays null until ScoreSetup fills it, and only open indices are filled.
		a_stagesAndScores = new int [S_Config.stageAmt][];
		a_levelsAndScores = new int [S_Config.levelAmt][];
		l_openLevels = new List<int>();
	}


	// Use this for initialization
	void Start () {
		if(b_displayStageSelectionPage){
			// The saved value is a pipe-separated list of open indices, e.g. "0|1|3"; an empty or
			// missing value splits to a single empty string, so no index matches and nothing
			// opens.
			sa_openStages = PlayerPrefs.GetString(S_Config.gameName + "OpenStages").Split('|');
			ScoreSetup("Stage");
		}
		sa_openLevels = PlayerPrefs.GetString(S_Config.gameName + "OpenLevel" + S_Config.currentStage + "s").Split('|');
		ScoreSetup("Level"+S_Config.currentStage);

		b_showLevelSelection = true;
		BGHorizontal = bgHorizontal;
		BGVertical = bgVertical;
		changeBG("hor");

		// The pressed-button texture height sets the scroll area's height, 80 units taller before
		// scaling.
		float imgBtnLevelH = (Resources.Load("levelBtnImgs/fp_LevelBtn_down") as Texture2D).height;
        beginAreaX = 200 * S_Config.scalePercent;
        beginAreaY = 300 * S_Config.scalePercent;
        // The area is inset by beginAreaX on both sides; with scalePercent 1 on a 960-wide screen
        // that leaves 960 - 400 = 560 pixels.
        areaW = Screen.width - (beginAreaX * 2);
        areaH = (imgBtnLevelH + 80) * S_Config.scalePercent;
        scrollW = areaW;
        scrollH = areaH - 60 * S_Config.scalePercent;

        imgBtnBack = StylePopBtnBack.normal.background;
        imgBtnBackW = imgBtnBack.width * S_Config.scalePercent;
        imgBtnBackH = imgBtnBack.height * S_Config.scalePercent;
        space_30 = 30 * S_Config.scalePercent;
        scrollBtnH = 50 * S_Config.scalePercent;
        optionsSkin.horizontalScrollbar.fixedHeight = scrollBtnH;
        optionsSkin.horizontalScrollbarThumb.fixedHeight = scrollBtnH;
    }
	/// <summary>
	/// Reads the total count from S_Config by reflection and picks the stage or level tables by
	/// scoreType, then stores a {index, score, time} triple for each index found in the open list
	/// and records that index as open.
	/// </summary>
	private void ScoreSetup(string scoreType){
		System.Type configType = typeof(S_Config);
		string[] sa_openScores;
		int[][] scores;
		List<int> l_openScores;
		int scoreAmt;
		if(scoreType == "Stage"){
			sa_openScores = this.sa_openStages;
			scores = a_stagesAndScores;
			l_openScores = l_openStages;
			scoreAmt = (int)configType.GetField("stageAmt").GetValue(null);
		}
		else{
			sa_openScores = this.sa_openLevels;
			scores = this.a_levelsAndScores;
			l_openScores = this.l_openLevels;
			scoreAmt = (int)configType.GetField("levelAmt").GetValue(null);
		}
		for(int i = 0; i < scoreAmt; i ++){
			int openIndex = System.Array.IndexOf(sa_openScores,i.ToString());
			if(openIndex >= 0){
				if(scoreType == "Level" + S_Config.currentStage){
					// Level entries use per-index keys; when neither key exists both are written
					// as 0 and the slot becomes all zeros, so its first element is 0 rather than
					// the index.
					if(!PlayerPrefs.HasKey(S_Config.gameName +"Open"+scoreType+"sScore"+i) && !PlayerPrefs.HasKey(S_Config.gameName +"Open"+scoreType+"sTime"+i)){
						PlayerPrefs.SetInt(S_Config.gameName +"Open"+scoreType+"sScore"+i, 0);
						PlayerPrefs.SetInt(S_Config.gameName +"Open"+scoreType+"sTime"+i, 0);
						scores[i] = new int[3];
					}
					else{
						scores[i] = new int [] {i, PlayerPrefs.GetInt(S_Config.gameName +"Open"+scoreType+"sScore"+i), PlayerPrefs.GetInt(S_Config.gameName +"Open"+scoreType+"sTime"+i)};
					}
		            l_openScores.Add(i);
				}
				else{
					// Stage entries check the OpenStages key and read score and time keys that
					// carry no index, so every open stage gets the same two values.
					if(!PlayerPrefs.HasKey(S_Config.gameName +"Open"+scoreType+"s")){
						PlayerPrefs.SetInt(S_Config.gameName +"Open"+scoreType+"sScore", 0);
						PlayerPrefs.SetInt(S_Config.gameName +"Open"+scoreType+"sTime", 0);
						scores[i] = new int[3];
					}
					else{
						scores[i] = new int [] {i, PlayerPrefs.GetInt(S_Config.gameName +"Open"+scoreType+"sScore")
						, PlayerPrefs.GetInt(S_Config.gameName +"Open"+scoreType+"sTime")};
					}
		            l_openScores.Add(i);
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {
	}



	public bool b_UseLockedBtnBG = true;
	public GUISkin optionsSkin;

	int selected = -1;
	List<int> l_openLevels;
	int[][] a_levelsAndScores;
	
	float scrollVelocity;
	float timeTouchPhaseEnded;
	const float inertiaDuration = 0.5f;
	public Vector2 scrollPosition;
	float boxW;
	float boxH;
	float imgXPos;
	float imgYPos;

	float scrollW, scrollH;
	public int numRows;
	
	public Vector2 rowSize;
	public Vector2 windowMargin;
	public Vector2 listMargin;

	int newPadding;
	float beginAreaX;
	float beginAreaY;
	float areaW;
	float areaH;
	Texture2D imgBtnBack;
	float imgBtnBackW;
	float imgBtnBackH;
	float space_30;
	float scrollBtnH;

	/// <summary>
	/// Draws nothing once a level has been chosen, because the click handler clears
	/// b_showLevelSelection.
	/// </summary>
	void OnGUI(){
		GUI.skin = optionsSkin;
		
		if(b_showLevelSelection){
			GUILayout.BeginArea(new Rect(beginAreaX, beginAreaY, areaW, Screen.height));
				GUILayout.BeginVertical();
					scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(areaW), GUILayout.Height(areaH));
					GUILayout.BeginHorizontal(GUILayout.Width(scrollW), GUILayout.Height(scrollH));
						for(int j=0; j<S_Config.levelAmt; j++){
							// Locked and unlocked levels share StyleStageButtons, so each branch
							// sets its background before drawing.
							if(l_openLevels.Contains(j))
							{
								Texture2D imgBtnLevelUP = Resources.Load("levelBtnImgs/fp_LevelBtn_up") as Texture2D;
								Texture2D imgBtnLevelDown = Resources.Load("levelBtnImgs/fp_LevelBtn_down") as Texture2D;
								
								StyleStageButtons.normal.background = imgBtnLevelUP;
								StyleStageButtons.active.background = imgBtnLevelDown;
								// Padding is rescaled from the base captured in Awake; with
								// newPadding 10 and scalePercent 0.5, left and right become 10 and
								// top becomes 15.
								StyleStageButtons.padding.left = StyleStageButtons.padding.right = (int)Mathf.Floor(newPadding * (S_Config.scalePercent * 2));
								StyleStageButtons.padding.top = (int)Mathf.Floor(newPadding * (S_Config.scalePercent * 3));
								string score = a_levelsAndScores[j][1].ToString();
								string time = convertToTimeFormat(a_levelsAndScores[j][2]);
								// The run of newlines pushes the score and time lines far below
								// the level title within the button.
								string text = "Level " + (j+1) + "\n\n\n\n\n\n\n\n\n\n\n"
								+"Score \n" + score + "\n\n"
								+"Time\n" + time;
						
								if(GUILayout.Button(text, StyleStageButtons, GUILayout.Width(imgBtnLevelUP.width * S_Config.scalePercent), 
							                      		     GUILayout.Height(imgBtnLevelUP.height * S_Config.scalePercent))) 
								{
									// Picking a level stores it in S_Config, spawns the
									// screenMonsters prefab, hides this menu and switches to the
									// vertical background.
									S_Config.currentLevel = j;
									Instantiate(screenMonsters);
									b_showLevelSelection = false;
									changeBG("ver");
								}
							}
							else{
							//LOCKED BUTTON
								Texture2D imgBtnLevelLocked = Resources.Load("levelBtnImgs/"+S_Config.gameName+"LevelBtnLocked") as Texture2D;

								StyleStageButtons.normal.background = imgBtnLevelLocked;

								GUILayout.Box("Level "+  (j+1), StyleStageButtons,  GUILayout.Width(imgBtnLevelLocked.width * S_Config.scalePercent),  
					                      		     GUILayout.Height(imgBtnLevelLocked.height * S_Config.scalePercent));
							}
						}
					GUILayout.EndHorizontal();
					GUILayout.EndScrollView();
				
					GUILayout.Space(space_30);
					GUILayout.BeginHorizontal();
						if(GUILayout.Button(string.Empty, StylePopBtnBack, GUILayout.Width(imgBtnBackW), 
						                    GUILayout.Height(imgBtnBackH)))
						{
							// levelToLoad is set before the scene load starts, so it already holds
							// the main menu name when LoadingScene runs.
							S_WaitForLevelToLoad.levelToLoad = "MainMenu";
							Application.LoadLevel("LoadingScene");
						}
					GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// Any argument other than "hor" selects the vertical background; Start must have run first,
	/// since it assigns the static references used here.
	/// </summary>
	public static void changeBG(string change){
		if(change == "hor"){
			BGVertical.SetActiveRecursively(false);
			BGHorizontal.SetActiveRecursively(true);
		}
		else{
			BGVertical.SetActiveRecursively(true);
			BGHorizontal.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Splits whole seconds into minutes and seconds with two-digit padding, e.g. 125 gives
	/// "02:05"; minutes are not capped, so 6000 gives "100:00".
	/// </summary>
	private string convertToTimeFormat(int seconds){
	      int totalSeconds = Mathf.CeilToInt(seconds);
	
	      int secs = totalSeconds % 60;
	      
	      int minutes = totalSeconds / 60;
	      return string.Format("{0:00}:{1:00}",minutes, secs);
	}



	// Scroll methods ************************************************
	bool TestOutsideScrollDimensions() 
	{
       // Needs at least one active touch. Returns false only when the touch lies strictly inside
       // the rectangle that starts at beginAreaX, beginAreaY and spans scrollW by scrollH.
       Touch t = Input.touches[0]; 
       Vector2 pos = t.position;


		if(pos.x > beginAreaX && pos.x < (beginAreaX + scrollW) &&
		   pos.y > beginAreaY && pos.y < (beginAreaY + scrollH))
		{
			return false;
		}
		return true;
    }
    /// <summary>
    /// Measures the touch from the right screen edge, adds the scroll offset and both margins, then
    /// divides by the row width; on a 960-wide screen a touch at x 860 with zero offsets and
    /// rowSize.x 50 gives row 2, and the result never exceeds numRows.
    /// </summary>
    int TouchToRowIndex(Vector2 touchPos){
    	float flippedTouchX= Screen.width - touchPos.x; 
        flippedTouchX += scrollPosition.x; 
      	flippedTouchX += windowMargin.x; 
      	flippedTouchX += listMargin.x; 
      	
      	int rowIndex = (int)(flippedTouchX / rowSize.x);
      	
      	rowIndex = Mathf.Min(rowIndex, numRows);
      	return rowIndex;
    }
    //END of Scroll methods
}
