using UnityEngine;

using System.Collections.Generic;
using System.Xml;

public class S_GeneralPopUp : MonoBehaviour {
	
	const float inertiaDuration = 0.5f; // Duration of scroll inertia

	/// <summary>
	/// The option table is static with 30 fixed slots. More than 30 options in the XML would throw
	/// in Start.
	/// </summary>
	public static string[] a_PurchasedBtns = new string[50];
	public static List<string> li_PurchasedBtns;
	
	public bool b_btnsReady = false;
	
	public string id;
	
	public Texture2D defaultProdImg;
	
	public static S_PopOption[] a_allOptions = new S_PopOption[30];
	
	public TextAsset xmlFile;
	
	public GameObject nextScreen;
	public GameObject prevScreen;
	
	public Vector2 scrollPosition;
	public Vector2 desScrollPosition;
	
	public Font f480x320, f960x640, f1024x768, f2048x1536;
	public Font fDes480x320, fDes960x640, fDes1024x768, fDes2048x1536;
	
	
	public GUIStyle StylePopUpHeading,
					StylePopUpDescription,
					StylePopImgOptions,
					StylePopBtnsOptionsBG,
					StylePopBtnsOptions,
					StylePopBtnBack,
					StylePopBtnNext,
					StylePopBtnOptionView,
					StylePopBtnOptionViewSelected,
					StylePopBtnOptionViewDeactive,
					StylePopBtnNextDeactive;
	
	public float BtnNextPosX, BtnNextPosY;
	
	//positions and dimensions
	private float boxW, boxH;
	
	private float imgW, imgH, imgXPos, imgYPos;
	
	private float beginAreaX, beginAreaY, scrollW, scrollH, guiLayoutW, guiLayoutH;
	
	private float scrollVelocity; // Velocity (speed) of scroll inertia
	private float timeTouchPhaseEnded; // Used to calculate duration of scroll inertia
	
	public int numRows; // Total number of rows in the scroll content
	public Vector2 rowSize; // (width,height) of each row
	public Vector2 windowMargin; // (horizontal, vertical) offset of content from the scroll bounds
	public Vector2 listMargin; // Space around the edges of the whole content
	
	private S_PopOption currentOption;
	
	private int selected = -1;

	
	string[][] a_XMLOptions;
	
	int numberOfOptions;
	
	private Font currentFont;
	private Font currentDesFont;
	
	private float headingBoxW, headingBoxH;
	private float btnImgW, btnImgH;
	private float btnOptionsViewW;
	private float desImgW, desImgH;
	private float desW, desH;
	
	private float imgBtnBackW, imgBtnBackH;
	private float imgBtnNextW, imgBtnNextH;
	
	private float space_10, space_14, space_25,space_42;
	private float space_betweenBtns;
	
	private Texture2D imgOption;
	
	//NEW BUTTON VARIALBES
	private Texture2D imgBtnBack;
	private Texture2D imgBtnNext;
	
	private bool b_btnNextActive;
	
	private bool b_runUpdateMethod = true;
	
	private bool b_loadFirstOptionDesc = true;
	
	// Use this for initialization
	void Start () {
		
		//sets up font size
		int width = Screen.width;
		
		// Fonts are chosen by exact screen width. Any width not listed falls back to the 960 set.
		if(width==480)
		{
			currentFont = f480x320;
			currentDesFont = fDes480x320;
		}
		else if(width==960)
		{
			currentFont = f960x640;
			currentDesFont = fDes960x640;
		}
		else if(width==1024)
		{
			currentFont = f1024x768;
			currentDesFont = fDes1024x768;
		}
		else if(width==2048)
		{
			currentFont = f2048x1536;
			currentDesFont = fDes2048x1536;
		}
		else
		{
			currentFont = f960x640;
			currentDesFont = fDes960x640;
		}
		
		
		//Set fonts
		StylePopBtnsOptions.font = 			StylePopBtnOptionViewSelected.font = 
		StylePopBtnOptionViewDeactive.font =StylePopBtnOptionView.font =currentFont;
		StylePopUpDescription.font =currentDesFont;
		
		
		//offset of text for button
		StylePopBtnsOptions.contentOffset = new Vector2(62*S_Config.scalePercent, 15*S_Config.scalePercent);
		
		//positions and dimensions
		boxW = 2048*S_Config.scalePercent;
		boxH = 1536*S_Config.scalePercent;
		
		imgXPos = Screen.width*0.5f-boxW*0.5f;
		// Both positions centre the 2048-wide box on the screen, and the layout area below is
		// offset inside it.
		imgYPos = Screen.height*0.5f-boxH*0.5f;
		
		beginAreaX = imgXPos+boxW*0.22f;
		beginAreaY = imgYPos+boxH*0.36f;

		guiLayoutW = boxW*0.565f;
		guiLayoutH = Screen.height;
		
		scrollW = guiLayoutW+19*S_Config.scalePercent;
		scrollH = boxH*0.39f;
		
		/*--------->HERE GO THROUGH XML AND ADD OPTIONS <---------*/
		
		XmlDocument doc = new XmlDocument();
		// With no resolver, the XML loader will not fetch external DTDs or entities referenced by
		// the bundled file.
		doc.XmlResolver = null;
        doc.LoadXml(xmlFile.text);

        XmlNodeList options = doc.GetElementsByTagName("option");
		
		numberOfOptions = options.Count;
		
		
		a_XMLOptions = new string[numberOfOptions][];
		
        for (int i = 0; i < numberOfOptions; i++)
        {
			// Each option needs at least four child nodes in this order: id, name, description,
			// image path. Whitespace or comment nodes count as children and would shift these
			// positions.
			XmlNodeList contents = options[i].ChildNodes;
			a_XMLOptions[i] = new string[4];
			a_XMLOptions[i][0] = contents[0].InnerText;
			a_XMLOptions[i][1] = contents[1].InnerText;
			a_XMLOptions[i][2] = contents[2].InnerText;
			a_XMLOptions[i][3] = contents[3].InnerText;
			
			S_PopOption tempPO = new S_PopOption();
			tempPO.id = a_XMLOptions[i][0];
			tempPO.name = a_XMLOptions[i][1];
			tempPO.description = a_XMLOptions[i][2];
			tempPO.imgSource = a_XMLOptions[i][3];
			
			// Every option is marked available here. Ownership is decided later in OnGUI from the
			// stored string.
			tempPO.b_availible = true;
			a_allOptions[i] = tempPO;
        }
		
		
		//calc in menu height
		headingBoxW = StylePopUpHeading.normal.background.width*S_Config.scalePercent;
		headingBoxH = StylePopUpHeading.normal.background.height*S_Config.scalePercent;
		
		//spacings
		space_10 = 10*S_Config.scalePercent;
		space_14 = 14*S_Config.scalePercent;
		space_25 = 25*S_Config.scalePercent;
		space_42 = 42*S_Config.scalePercent;
		
		imgOption = StylePopBtnsOptionsBG.normal.background;
		
		btnImgW = imgOption.width*S_Config.scalePercent-46*S_Config.scalePercent;
		btnImgH = imgOption.height*S_Config.scalePercent;
		
		btnOptionsViewW = 300*S_Config.scalePercent;
		
		// The description row splits the layout width: one third for the image and two thirds,
		// minus 25 pixels, for the text.
		desImgW = guiLayoutW/3;
		desImgH= defaultProdImg.height*S_Config.scalePercent;
		
		desW = guiLayoutW/3*2-25;
		desH = defaultProdImg.height*S_Config.scalePercent;
		
		imgBtnBack = StylePopBtnBack.normal.background;
		imgBtnBackW = imgBtnBack.width*S_Config.scalePercent;
		imgBtnBackH = imgBtnBack.height*S_Config.scalePercent;
		
		imgBtnNext = StylePopBtnNext.normal.background;
		imgBtnNextW = imgBtnNext.width*S_Config.scalePercent;
		imgBtnNextH = imgBtnNext.height*S_Config.scalePercent;
		
		space_betweenBtns = guiLayoutW-(imgBtnNext.width*S_Config.scalePercent)*2;

		b_btnNextActive = true;
		// Next starts enabled only when nothing is saved under gameName+id.
		b_btnNextActive = checkBtnNextActive();
		
		print (b_btnNextActive);
		
	}
	
	bool checkBtnNextActive()
	{
		print ("INSIDE CHECK "+(PlayerPrefs.GetString(S_Config.gameName+id)==string.Empty));
		
		if(PlayerPrefs.GetString(S_Config.gameName+id) == string.Empty)
		{
			
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(b_runUpdateMethod)
		{
		// Handle native touch events
		if (Input.touchCount == 1) {
			// The helper returns true when the touch is outside the scroll area, so those touches
			// neither select nor scroll.
			if (TestOutsideScrollDimensions()) return;
			
			Touch touch = Input.touches[0];
			switch (touch.phase) {
				case TouchPhase.Began: // When a touch has first been detected, change the message and record the starting position
					// Record initial touch position.
					selected = TouchToRowIndex(touch.position);
				
					// Stop inertia when a new touch is detected
					scrollVelocity = 0;
					break;
				case TouchPhase.Moved: // Determine direction by comparing the current touch position with the initial one
					selected = -1;
					scrollPosition.y += touch.deltaPosition.y;
					break;
				case TouchPhase.Ended: // Report that a direction has been chosen when the finger is lifted	
					// A touch that was still a tap when lifted does not start inertia.
					if(selected>-1) break;
					if (Mathf.Abs(touch.deltaPosition.y) >= 10)
						scrollVelocity = (int)(touch.deltaPosition.y / touch.deltaTime);
					
					timeTouchPhaseEnded = Time.time;
					break;
				case TouchPhase.Canceled:
					selected = -1;
					break;
			}
			
		} else {
			selected = -1;
			
			// If there has been a velocity calculated from a swipe, provide inertia for the scroll
			if (scrollVelocity != 0)
			{
				// t is the fraction of inertiaDuration elapsed. Lerp clamps at t=1, and the stop
				// check below ends inertia at t>=1, which is 0.5 s after release.
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocity = Mathf.Lerp(scrollVelocity, 0, t); // Make the scroll inertia ease (slow down) over time
				
				scrollPosition.y += frameVelocity*Time.deltaTime;
				
				if (t >= 1)   scrollVelocity = 0;
			}
		}
		
	}
	}//END UPDATE
	
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(beginAreaX, beginAreaY, guiLayoutW, guiLayoutH));
		
		
		GUILayout.BeginVertical();
		
		/*------START TITLE BTNs------------*/
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Box("", StylePopUpHeading, GUILayout.Width(headingBoxW), GUILayout.Height(headingBoxH));
		
		GUILayout.BeginVertical();
		
		GUILayout.Space(space_25);
		
		GUILayout.Label("(Unlock = in-game pick-ups)", StylePopUpDescription);
		
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		/*------END TITLE BTNs------------*/
		GUILayout.Space(space_25);
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(scrollW), GUILayout.Height(scrollH));
		
		//rect bound by viewport
		Rect rowRect = new Rect(0, 0, rowSize.x, rowSize.y);
		
		
		for (int i = 0; i < numberOfOptions; i++) {
			
			
			S_PopOption tempPO = a_allOptions[i];
			
			string btnOption = tempPO.name.ToUpper();
			
			if(b_loadFirstOptionDesc)
			{
				// Option 0 is shown on the first drawn frame, so the XML must contain at least one
				// option.
				currentOption = a_allOptions[0];
				b_loadFirstOptionDesc = false;
			}
			
			/*-----OPTIONS------*/
			GUILayout.BeginHorizontal(StylePopBtnsOptionsBG, GUILayout.Width(btnImgW), GUILayout.Height(btnImgH));
			 
			 GUILayout.Label(btnOption, StylePopBtnsOptions);
			
			
			
			// An option counts as owned when its id appears anywhere in the stored string for
			// gameName+id.
			if(PlayerPrefs.GetString(S_Config.gameName+id).Contains(tempPO.id))
			{
				if(currentOption != tempPO)
				{
					if (GUILayout.Button("SELECT", StylePopBtnOptionView,
					 GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH))) 
					{				
						currentOption = tempPO;
						b_btnNextActive = true;
					}
				}					
				else
				{
					GUILayout.Label("SELECTED", StylePopBtnOptionViewSelected,
					 GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH));
					
					// Selecting the currently owned option each frame keeps Next enabled while it
					// is shown.
					currentOption = tempPO;
					b_btnNextActive = true;
				}
			}
			else
			{
				if (GUILayout.Button("INACTIVE", StylePopBtnOptionViewDeactive,
				 GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH))) 
				{	 
					currentOption = tempPO;
					// Choosing an unowned option re-runs the stored-string check instead of
					// enabling Next outright.
					b_btnNextActive = checkBtnNextActive ();
				}
			}
			
			GUILayout.EndHorizontal();
			/*-----END OPTIONS------*/
		
		}
		
		rowRect.y += rowSize.y;
		
		GUILayout.EndScrollView();
		
		GUILayout.Space(space_42);
		
		
		/*------DESCRIPTIONS------*/
		string tempDescription;
		
		GUILayout.BeginHorizontal();
		
		//Add image
		Texture2D tempPImg;
		// The image is loaded from Resources every GUI pass. It is null if imgSource names no
		// Texture2D.
		tempPImg = Resources.Load(currentOption.imgSource) as Texture2D;
		
		GUILayout.Box(new GUIContent(tempPImg), StylePopImgOptions, GUILayout.Width(desImgW), GUILayout.Height(desImgH));
		
		GUILayout.Space(space_14);
		
		if(currentOption==null)
		{
			tempDescription = "LOADING...";
		}
		else
		{
			tempDescription = currentOption.description;
		}
		
		
		desScrollPosition = GUILayout.BeginScrollView(desScrollPosition, GUILayout.Width(desW), GUILayout.Height(desH));
		
		GUILayout.Label(tempDescription, StylePopUpDescription); 
		
		GUILayout.EndScrollView();
		
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(space_10);
		
		GUILayout.BeginHorizontal();
		/*-----BUTTONS------*/
		/*-BACK BUTTON-*/
		if(GUILayout.Button("", StylePopBtnBack,
			GUILayout.Width(imgBtnBackW), GUILayout.Height(imgBtnBackH)))
		{
            if (prevScreen != null)
            {
                Instantiate(prevScreen);
                Destroy(gameObject);
            }
            else
            {
                S_Levels.b_showLevelSelection = true;
                S_Levels.changeBG("hor");
            }


			// The popup is destroyed in either branch once Back is pressed.
			Destroy(gameObject);
			
		}
		/*-END BACK BUTTON-*/
		
		GUILayout.Space(space_betweenBtns);
		
		/*-NEXT BUTTON-*/
		if(b_btnNextActive)
		{
			if(GUILayout.Button("", StylePopBtnNext,
				GUILayout.Width(imgBtnNextW), GUILayout.Height(imgBtnNextH)))
			{
				if(nextScreen!=null)
				{	
					
					// Both branches log the chosen option name to Flurry under the popup id before
					// leaving.
					Dictionary<string, string> parameter = new Dictionary<string, string>();
					parameter.Add(id, currentOption.name);
					FlurryBinding.logEventWithParameters(id,parameter, false);
					
					Instantiate(nextScreen);
					Destroy(gameObject);
				}
				else
				{
					Dictionary<string, string> parameter = new Dictionary<string, string>();
					parameter.Add(id, currentOption.name);
					FlurryBinding.logEventWithParameters(id,parameter, false);
					// The level name is built from the stage and level statics, for example stage
					// 2, level 3 gives "2level3".
					S_WaitForLevelToLoad.levelToLoad = S_Config.currentStage+"level"+S_Config.currentLevel;
					Application.LoadLevel("LoadingScene");
				}
				// This key has no gameName prefix, unlike the one read by checkBtnNextActive. It
				// is written after Instantiate or LoadLevel has been called, in the same frame.
				PlayerPrefs.SetString(id, currentOption.id);
				
				
			}
		}
		else
			GUILayout.Box("", StylePopBtnNextDeactive,
				GUILayout.Width(imgBtnNextW), GUILayout.Height(imgBtnNextH));
		/*-END NEXT BUTTON-*/
		/*-----END BUTTONS------*/
		
		
		GUILayout.EndHorizontal();
		
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
		
		
	}//END GUI
	
	// Convert touch position to row index, accounting for scroll height and window positioning
	int TouchToRowIndex (Vector2 touchPos) {
		
		
		// Touch y counts from the bottom of the screen, while GUI rows count from the top.
		float touchY = Screen.height - touchPos.y;
		
		touchY += scrollPosition.y;
		touchY -= windowMargin.y;
		touchY -= listMargin.y;
		
		int index = (int) (touchY / rowSize.y);
		// The index is clamped to numRows itself, not numRows-1, and is not clamped below zero.
		index = Mathf.Min(index, numRows);
		
		return index;
	}
	
	//checks if the touch isn't in the area of the scrollview
	//prevents weird scrolling of different lists
	bool TestOutsideScrollDimensions () {
		Touch touch = Input.touches[0];
		Vector2 touchPos = touch.position;
		
		// The bounds use the layout area's origin, so the test covers the title area above the
		// scroll view as well.
		if(touchPos.x>beginAreaX && touchPos.x<(beginAreaX+guiLayoutW) 
			&& Screen.height-touchPos.y>beginAreaY && Screen.height-touchPos.y<(beginAreaY+scrollH)) return false;
		return true;
	}
}
