/*
 * Shows a full-screen in-app purchase pop-up with Unity's immediate-mode GUI. Start subscribes to
 * the StoreKit purchase events, picks fonts by screen width and turns S_Config.scalePercent and
 * texture sizes into layout sizes. Update adds one-finger drag scrolling with inertia to the
 * product list through the shared scrollPosition. OnGUI draws the heading, product rows (generated
 * test products in the editor, li_PurchasedBtns on device), the chosen product's description, and
 * close and purchase buttons. The static b_showLoadingWindow flag turns every button into an inert
 * box and overlays a loading window while a purchase is in progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_InAppPopUp : MonoBehaviour {
	
	public Texture popUpBG;
	public Texture loadingWindowImg;
	
	public Font f480x320;
	public Font f960x640;
	public Font f1024x768;
	public Font f2048x1536;
	
	public Font fDes480x320;
	public Font fDes960x640;
	public Font fDes1024x768;
	public Font fDes2048x1536;
	
	public GUIStyle StylePopUpHeading;
	public GUIStyle StylePopUpDescription;
	public GUIStyle StylePopImgProducts;
	
	public GUIStyle StylePopBtnsProductsBG;
	public GUIStyle StylePopBtnsProducts;
	
	public GUIStyle StylePopBtnClose;
	public GUIStyle StylePopBtnPurchase;
	public GUIStyle StylePopBtnPurchasePrice;
	public GUIStyle StylePopBtnProductView;
	public GUIStyle StylePopBtnProductViewDeactive;
	public GUIStyle StylePopUpBtnRestore;
	public GUIStyle StyleLoadingWindow;
	
	public Texture2D PopUppBtnProdUp, PopUpBtnProdDown;
	
	/// <summary>
	/// Set by createProductBtn; until it is true OnGUI draws no product rows, except in the editor,
	/// where OnGUI forces it true.
	/// </summary>
	public bool b_btnsReady;
	
	/// <summary>
	/// Written both by GUILayout.BeginScrollView in OnGUI and by touch dragging and inertia in
	/// Update.
	/// </summary>
	public Vector2 scrollPosition = Vector2.zero;
	public Vector2 desScrollPosition = Vector2.zero;
	
	float boxW;
	float boxH;
	float imgW;
	float imgH;
	
	float imgXPos;
	float imgYPos;
	Texture2D imgOption;
	
	public GUISkin optionsSkin;
	public GUIStyle	rowSelectedStyle;
	/// <summary>
	/// Seconds over which the fling velocity lerps down to zero after the finger lifts.
	/// </summary>
	private const float inertiaDuration = 0.5f;
	/// <summary>
	/// Row under the finger when a touch began, or -1; it stays non-negative only while the touch
	/// has not moved.
	/// </summary>
	private int selected = -1;
	
	// Variables for iPhone scroll list
	private float scrollVelocity = 0;
	/// <summary>
	/// Start time of the inertia lerp in Update.
	/// </summary>
	private float timeTouchPhaseEnded;
	
	/// <summary>
	/// numRows, rowSize, windowMargin and listMargin are read only by TouchToRowIndex.
	/// </summary>
	public int numRows;
	public Vector2 rowSize;
	public Vector2 windowMargin;
	public Vector2 listMargin;
	
	public float BtnBuyPosX;
	public float BtnBuyPosY;
	
	// Proprties for responsive design
	StoreKitProduct currentProduct = null;
	Font currentFont;
	Font currentDesFont;
	
	float beginAreaX;
	float beginAreaY;
	float scrollW;
	float scrollH;
	float guiLayoutW;
	float guiLayoutH;
	float loadingWinBoxX;
	float loadingWinBoxY;
	float headingBoxW;
	float headingBoxH;
	float btnImgW;
	float btnImgH;
	float btnOptionsViewW;
	float desImgW;
	float desImgH;
	float desW;
	float desH;
	float imgBtnBackW;
	float imgBtnBackH;
	float imgBtnNextW;
	float imgBtnNextH;
	float loadingWinBoxW;
	float loadingWinBoxH;
	
	float space_10;
	float space_14;
	float space_25;
	float space_42;
	float space_betweenBtns;
	
	Texture2D imgBtnBack;
	Texture2D imgBtnNext;
	
	Rect loadingWindow;
	
	//Variables for testing in editor
	bool b_loadFirstProductDesc = true;
	/// <summary>
	/// Static, so the flag is shared by all instances and outlives a destroyed pop-up; set when a
	/// purchase starts and cleared in purchaseEnded.
	/// </summary>
	public static bool b_showLoadingWindow = false;
	bool b_InEditor;
	
	// for testing in only editor
	public static StoreKitProduct[] a_PurchasedBtns = new StoreKitProduct[50];
	/// <summary>
	/// Filled with 30 generated products by Start in the editor; OnGUI reads exactly indices 0 to
	/// 29.
	/// </summary>
	public static StoreKitProduct[] a_TestPurchasedBtns = new StoreKitProduct[30];
	/// <summary>
	/// Assigned by createProductBtn and iterated by OnGUI on device; its first entry becomes the
	/// initial description.
	/// </summary>
	public static List<StoreKitProduct> li_PurchasedBtns;
	// Use this for initialization
	void Start () {	
		// Failure and cancellation share purchaseEnded; OnDestroy removes these same three
		// handlers.
		StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessful;
		StoreKitManager.purchaseFailedEvent += purchaseEnded;
		StoreKitManager.purchaseCancelledEvent += purchaseEnded;
		// If storeProducts is still null here, rows stay hidden until createProductBtn is called
		// from elsewhere.
		if (!Application.isEditor && S_Config.storeProducts != null) createProductBtn(S_Config.storeProducts);
		
		if (Application.isEditor) {
			for (int i = 0; i < 30; i++) {
				StoreKitProduct _testProduct = new StoreKitProduct();
				_testProduct.title = "Prod " + i;
				_testProduct.description = "PRODUCT " + i + "'s DESCRIPTION";
				_testProduct.price = "0.99";
				_testProduct.currencySymbol = "$";
				a_TestPurchasedBtns[i] = _testProduct;
			}
		}
		
		// Only exact widths match; any other width, such as 1136, falls back to the 960x640 fonts.
		int screenWidth = Screen.width;
		if (screenWidth == 480) {
			currentFont = f480x320;
			currentDesFont = fDes480x320;
		}
		else if (screenWidth == 960) {
			currentFont = f960x640;
			currentDesFont = fDes960x640;
		}
		else if (screenWidth == 1024) {
			currentFont = f1024x768;
			currentDesFont = fDes1024x768;
		}
		else if (screenWidth == 2048) {
			currentFont = f2048x1536;
			currentDesFont = fDes2048x1536;
		}
		else {
			currentFont = f960x640;
			currentDesFont = fDes960x640;
		}
		
		StylePopBtnsProducts.font = StylePopBtnProductView.font = StylePopBtnProductViewDeactive.font =
			StylePopBtnsProducts.font = currentFont;
		
		StylePopUpDescription.font = StylePopBtnPurchasePrice.font = currentDesFont;
		
		// Pixel values are for the 2048x1536 layout and scaled down; with scalePercent 0.5 the
		// offset becomes (31, 7.5) and the width 290.
		StylePopBtnsProducts.contentOffset = new Vector2(62 * S_Config.scalePercent, 15 * S_Config.scalePercent);
		StylePopBtnsProducts.fixedWidth = 580 * S_Config.scalePercent;
		
		StylePopBtnPurchasePrice.contentOffset = new Vector2(0, 30 * S_Config.scalePercent);
		
		// Reference size scaled, not the background texture's size; area positions below are
		// fractions of it, e.g. scalePercent 0.5 gives boxW 1024 and beginAreaX = imgXPos +
		// 225.28.
		boxW = 2048 * S_Config.scalePercent;
		boxH = 1536 * S_Config.scalePercent;
		
		imgW = popUpBG.width  * S_Config.scalePercent;
		imgH = popUpBG.height * S_Config.scalePercent;
		
		imgXPos = Screen.width * 0.5f - imgW * 0.5f;
		imgYPos = Screen.height * 0.5f - imgH * 0.5f;
		
		
		beginAreaX = imgXPos + boxW * 0.22f;
		beginAreaY = imgYPos + boxH * 0.36f;
		
		guiLayoutW = boxW * 0.565f;
		guiLayoutH = Screen.height;
		
		// The list scroll view is 19 scaled pixels wider than the layout area.
		scrollW = guiLayoutW + 19 * S_Config.scalePercent;
		
		scrollH = boxH * 0.39f;
		
		headingBoxW = StylePopUpHeading.normal.background.width * S_Config.scalePercent;
		headingBoxH = StylePopUpHeading.normal.background.height * S_Config.scalePercent;
		
		space_10 = 10 * S_Config.scalePercent;
		space_14 = 14 * S_Config.scalePercent;
		space_25 = 25 * S_Config.scalePercent;
		space_42 = 42 * S_Config.scalePercent;
		
		
		imgOption = StylePopBtnsProductsBG.normal.background;
		// Row width is the row background's scaled width less 46 scaled pixels.
		btnImgW = imgOption.width * S_Config.scalePercent - 46 * S_Config.scalePercent;
		btnImgH = imgOption.height * S_Config.scalePercent;
		
		btnOptionsViewW = 300 * S_Config.scalePercent;
		
		// Read only for its height, so this resource must exist, or the height access below
		// throws.
		Texture2D imgDes = Resources.Load("inAppPurchaseImgs/" + S_Config.gameName + "0001") as Texture2D;
		desImgW = guiLayoutW / 3;
		desImgH = imgDes.height * S_Config.scalePercent;
		
		// Description text gets two thirds of the layout width minus 25 unscaled pixels, beside an
		// image of one third.
		desW = guiLayoutW / 3 * 2 - 25;
		desH = imgDes.height * S_Config.scalePercent;
		
		// BACK BTN
		imgBtnBack = StylePopBtnClose.normal.background;
		imgBtnBackW = imgBtnBack.width * S_Config.scalePercent;
		imgBtnBackH = imgBtnBack.height * S_Config.scalePercent;
		
		// NEXT BTN
		imgBtnNext = StylePopBtnPurchase.normal.background;
		imgBtnNextW = imgBtnNext.width * S_Config.scalePercent;
		imgBtnNextH = imgBtnNext.height * S_Config.scalePercent;
		
		// Gap that lets the close and purchase buttons fill guiLayoutW; the purchase button's
		// width is used for both.
		space_betweenBtns = (guiLayoutW - imgBtnNext.width * S_Config.scalePercent * 2);
		
		// LOADING WINDOW
		loadingWinBoxW = loadingWindowImg.width * S_Config.scalePercent;
		loadingWinBoxH = loadingWindowImg.height * S_Config.scalePercent;
		// Screen.width/2 is integer division before conversion to float.
		loadingWinBoxX = Screen.width/2 - loadingWinBoxW/2;
		loadingWinBoxY = Screen.height/2 - loadingWinBoxH/2;
		
		b_InEditor = Application.isEditor;
				
	}
	
	void Update () {
		
		// Any touch count other than one clears the selection and only continues inertia; e.g.
		// 0.25 s after release lerpT is 0.5, so the list moves at half the fling velocity, and at
		// 0.5 s it stops.
		if(Input.touchCount != 1) {
			selected = -1;
			if(scrollVelocity != 0.0f) {
				// slow down over time
				float lerpT = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
				float frameVelocity = Mathf.Lerp(scrollVelocity, 0, lerpT);
				scrollPosition.y += frameVelocity * Time.deltaTime;
				if(lerpT >= 1.0f) {
					scrollVelocity = 0.0f;
				}
			}
			return;
		}
		
		// Touches outside the list area are ignored, leaving selection and velocity unchanged.
		if (TestOutsideScrollDimensions()) return;
		
		Touch t = Input.touches[0];
		
		if(t.phase == TouchPhase.Began) {
			// A new touch picks its row and stops any running inertia.
			selected = TouchToRowIndex(t.position);
			scrollVelocity = 0f;
		}
		else if(t.phase == TouchPhase.Canceled) {
			selected = -1;
		}
		else if(t.phase == TouchPhase.Moved) {
			selected = -1;
			// Dragging cancels the tap and moves the list by the finger's per-frame delta.
			scrollPosition.y += t.deltaPosition.y;
		}
		else if(t.phase == TouchPhase.Ended) {
			// A touch that never moved ends as a tap and starts no inertia.
			if(selected > -1)
				return;
			// Flings only when the last frame moved at least 10 pixels; e.g. 15 pixels over 0.02 s
			// gives 750 pixels per second, truncated to an integer.
			if(Mathf.Abs(t.deltaPosition.y) >= 10.0f)
				scrollVelocity = (int) (t.deltaPosition.y / t.deltaTime);
			timeTouchPhaseEnded = Time.time;
		}
	}
	
	void OnGUI () {
		GUI.Box (new Rect(imgXPos, imgYPos, imgW, imgH), new GUIContent(popUpBG));
		
		// Start GUILayout
		GUILayout.BeginArea(new Rect(beginAreaX, beginAreaY, guiLayoutW, guiLayoutH ));
		GUILayout.BeginVertical();

		GUILayout.Box(string.Empty, StylePopUpHeading, GUILayout.Width(headingBoxW), GUILayout.Height(headingBoxH));
		
		GUILayout.Space(space_25);
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(scrollW), GUILayout.Height(scrollH)) ;
		// Create list of all purchased btns
		if (b_InEditor) b_btnsReady = true;
		if (b_btnsReady) {
			// The restore row appears only on device and while at most one item has been
			// purchased.
			if (CheckPurchases.numberOfPurchasedItems <= 1 && !b_InEditor) {
				GUILayout.BeginHorizontal (StylePopBtnsProductsBG, GUILayout.Width(btnImgW), GUILayout.Height(btnImgH));
				GUILayout.Button("RESTORE PURCHASES", StylePopBtnsProducts);
				GUILayout.Label ("FREE",StylePopBtnPurchasePrice );
				if(!b_showLoadingWindow) {
					// While the loading window is up, each button is drawn as a Box in the same
					// style, so it looks unchanged but cannot be clicked.
					if (GUILayout.Button("RESTORE", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH)) && !b_showLoadingWindow) {
						Debug.Log ("RESTORING");
						StoreKitBinding.restoreCompletedTransactions();
					}
				}
				else {
					GUILayout.Box("RESTORE", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH));
				}
				GUILayout.EndHorizontal();
			}
			
			if (b_InEditor) {
				for (int i = 0; i < 30; i++) {
					StoreKitProduct p = a_TestPurchasedBtns[i];
					string productTitle = p.title;
					string productPriceId;
					if (!CheckPurchases.checkPurchase(S_Config.gameName, p.productIdentifier))
						productPriceId = p.currencySymbol + p.price;
					else 
						productPriceId = "PURCHASED";
					
					// On the first drawn row the description defaults to the first product; a VIEW
					// click replaces it later.
					if(b_loadFirstProductDesc)	{
						currentProduct = a_TestPurchasedBtns[0];
						b_loadFirstProductDesc = false;
					}
				
					GUILayout.BeginHorizontal(StylePopBtnsProductsBG ,GUILayout.Width(btnImgW), GUILayout.Height(btnImgH));
					// The title button's click is ignored; only VIEW changes currentProduct.
					GUILayout.Button (productTitle, StylePopBtnsProducts);
					GUILayout.Label(productPriceId, StylePopBtnPurchasePrice);
					if(!b_showLoadingWindow) {
						if(GUILayout.Button("VIEW", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH))) {
							currentProduct = p;
						}
					}
					else {
						GUILayout.Box ("VIEW", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH));
					}
					GUILayout.EndHorizontal();
					
				}

			}
			else {
				foreach (StoreKitProduct p in li_PurchasedBtns) {
					string productTitle = p.title;
					string productPriceId;
					if (!CheckPurchases.checkPurchase(S_Config.gameName, p.productIdentifier))
						productPriceId = p.currencySymbol + p.price;
					else 
						productPriceId = "PURCHASED";
				
					if(b_loadFirstProductDesc)	{
						currentProduct = li_PurchasedBtns[0];
						b_loadFirstProductDesc = false;
					}
					GUILayout.BeginHorizontal(StylePopBtnsProductsBG ,GUILayout.Width(btnImgW), GUILayout.Height(btnImgH));
					GUILayout.Button (productTitle, StylePopBtnsProducts);
					GUILayout.Label(productPriceId, StylePopBtnPurchasePrice);
					if(!b_showLoadingWindow) {
						if(GUILayout.Button("VIEW", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH))) {
							currentProduct = p;
						}
					}
					else {
						GUILayout.Box ("VIEW", StylePopBtnProductView, GUILayout.Width(btnOptionsViewW), GUILayout.Height(btnImgH));
					}
					GUILayout.EndHorizontal();
					
				}
			}
		}
		GUILayout.EndScrollView();
		
		

		GUILayout.Space(space_42);
		
		GUILayout.BeginHorizontal();
		string productIdLocal;
		// Image key is the chosen product's identifier, or gameName + "0001" before any is chosen;
		// the editor always uses "fp_0001".
		if (!b_InEditor)
			productIdLocal = currentProduct != null ? currentProduct.productIdentifier : S_Config.gameName + "0001";
		else
			productIdLocal = "fp_0001";
		
		// Loaded on every OnGUI call.
		Texture2D imgDes = Resources.Load("inAppPurchaseImgs/" + productIdLocal) as Texture2D;
		GUILayout.Box(new GUIContent(imgDes), StylePopImgProducts, GUILayout.Width(desImgW), GUILayout.Height(desImgH));
		GUILayout.Space(space_14);
		string productDes;
		if(currentProduct == null) productDes = "LOADING...";
		else productDes = currentProduct.description;
		
		desScrollPosition = GUILayout.BeginScrollView(desScrollPosition, GUILayout.Width(desW), GUILayout.Height(desH));
		GUILayout.Label(productDes, StylePopUpDescription);
		GUILayout.EndScrollView();
		
		GUILayout.EndHorizontal();
		
		GUILayout.Space(space_10);
		
		GUILayout.BeginHorizontal();
		if (!b_showLoadingWindow) {
			// Returns to the main page, logs the event and destroys the pop-up; a banner is
			// created only if ads are enabled, the "0001" product is not owned and no ads have
			// loaded.
			if (GUILayout.Button(string.Empty, StylePopBtnClose, GUILayout.Width(imgBtnBackW), GUILayout.Height(imgBtnBackH))) {
				S_MainMenu.b_showMainPage = true;
				FlurryBinding.logEvent("Store page opened without buying", false);
				Destroy(gameObject);
				if (S_Config.b_iAds && !CheckPurchases.checkPurchase(S_Config.gameName, S_Config.gameName + "0001") && !S_Config.hasAdsLoaded) AdBinding.createAdBanner(false);
			}
		}
		else {
			GUILayout.Box(string.Empty, StylePopBtnClose, GUILayout.Width(imgBtnBackW), GUILayout.Height(imgBtnBackH));
		}
		
		GUILayout.Space(space_betweenBtns);
		
		if(!b_showLoadingWindow) {
			// The click counts only once a product is chosen; one unit is requested and all
			// buttons then lock.
			if(GUILayout.Button(string.Empty, StylePopBtnPurchase, GUILayout.Width(imgBtnNextW), GUILayout.Height(imgBtnNextH)) && currentProduct != null) {
				StoreKitBinding.purchaseProduct( currentProduct.productIdentifier, 1 );
				// Cleared when StoreKit answers: purchaseSuccessful or purchaseEnded.
				b_showLoadingWindow = true;
			}
		} 
		else {
			GUILayout.Box(string.Empty, StylePopBtnPurchase, GUILayout.Width(imgBtnNextW), GUILayout.Height(imgBtnNextH));
		}
		
		GUILayout.EndHorizontal();
		
		
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
		
		if(b_showLoadingWindow) {
			// Drawn after EndArea as a full-screen window with id 0, covering the pop-up.
			loadingWindow = GUI.Window(0, new Rect(0, 0, Screen.width, Screen.height), createLoadingWindow, string.Empty, StyleLoadingWindow);
		}		
	}
	
	//Return the selected row index
	private int TouchToRowIndex(Vector2 touchPos) {
		// Flips Unity's bottom-up touch y to GUI top-down, adds the scroll offset, removes margins
		// and divides by row height; e.g. height 640, touch y 500, scroll 100, margins 20 and 10,
		// row height 50 gives (140 + 100 - 30) / 50 = 4.2, so row 4, capped at numRows.
		float virtualY = Screen.height - touchPos.y;
		virtualY += scrollPosition.y;
		virtualY -= windowMargin.y;
		virtualY -= listMargin.y;
		int rowIndex = (int)(virtualY / rowSize.y);
		rowIndex = Mathf.Min(rowIndex, numRows);
		return rowIndex;
	}
	
	// Create loading window
	void createLoadingWindow(int windowID) {
		// Full-screen box behind the centred loading image.
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
		GUI.Box(new Rect(loadingWinBoxX, loadingWinBoxY, loadingWinBoxW, loadingWinBoxH), loadingWindowImg, StyleLoadingWindow);
	}
	
	public void createProductBtn (List<StoreKitProduct> productList) {
		// Keeps the caller's list itself, so later changes to it appear in the drawn rows.
		li_PurchasedBtns = productList;
		b_btnsReady = true;
		foreach (StoreKitProduct p in li_PurchasedBtns) {
			Debug.Log (p.ToString());
		}
	}
	
	void OnDestroy () {
		StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessful;
		StoreKitManager.purchaseFailedEvent -= purchaseEnded;
		StoreKitManager.purchaseCancelledEvent -= purchaseEnded;
	}
	
	// A successful or restored purchase is recorded, which also closes the loading window.
	void purchaseSuccessful (StoreKitTransaction transaction) {
		// Records the bought product's identifier through S_Config.
		S_Config.AddPurchaseToPlayerPrefs(transaction.productIdentifier);
	}
	
	/// <summary>
	/// Both failure and cancellation log the error and unlock the buttons.
	/// </summary>
	void purchaseEnded (string error) {
		Debug.Log (error);
		b_showLoadingWindow = false;
	}
	
	/// <summary>
	/// Returns false only when the touch, with y flipped to GUI coordinates, lies within the layout
	/// width horizontally and between beginAreaY and beginAreaY + scrollH vertically.
	/// </summary>
	bool TestOutsideScrollDimensions() {
		Touch t = Input.touches[0];
		Vector2 touchPos = t.position;
		if ((touchPos.x > beginAreaX && touchPos.x < beginAreaX + guiLayoutW) &&
			(Screen.height - touchPos.y > beginAreaY && Screen.height - touchPos.y < beginAreaY + scrollH )) {
			return false;
		}
		else {
			return true;
		}
	}
}
