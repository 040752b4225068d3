/*
 * Loads game settings from the Inspector into static fields and stores player progress, score and
 * purchases in PlayerPrefs. Awake copies the Inspector values into statics and derives the screen
 * scale, so any later call can use them without a reference to this component. Start writes the
 * default unlock lists and, if purchasing is enabled, asks for store product data; the reply fills
 * storeProducts and turns on the store button. Static helpers then keep pipe-delimited unlock
 * strings and best scores and times, and report Game Center scores and achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_Config : MonoBehaviour {	
	
	/// <summary>
	/// Read only in Awake; gameName, copied from it, prefixes most PlayerPrefs keys here, but not
	/// the creature kill counters.
	/// </summary>
	public string EnterGameName;
	public bool ShowStageSelection;
	public int StageAmount;
	public int LevelsPerStage;
	public bool AddAdsToApp;
	public bool AddGameCenterToApp;
	public bool AddInAppPurchasing;
	public GameObject ProvideInAppPopUp;
	
	/// <summary>
	/// Reference width the art was drawn at, so a screen of that width gets scale 1.
	/// </summary>
	public float BiggestImgResolutionW = 2048;
	
	public List<string> ITunesProdIdentifiers = new List<string> (); 
	
	
	public static GameObject InAppPopUp;
	/// <summary>
	/// Null until productListReceived runs.
	/// </summary>
	public static List<StoreKitProduct> storeProducts;
	
	public static float scalePercent;
	
	public static string gameName;
	public static bool showStageSelection;
	public static int stageAmt;
	public static int levelAmt;
	/// <summary>
	/// Not set in this class; S_GeneralPopUp reads both to build the scene name it loads.
	/// </summary>
	public static int currentStage;
	public static int currentLevel;
	
	public static bool hasAdsLoaded = false;
	
	public static bool b_iAds;
	public static bool b_GameCenter;
	public static bool b_InAppPurchase;
	
	private bool btnActive = false;
	private bool isDown = false;
	
	//TRACK TROPHY ACHIEVMENT
	private static bool b_BuyTrophy = false;
	
	//GAMECENTER SCORE
	private static int totalScore = 0;

    public static bool b_canShoot = true;
    public static bool b_canMonsterShoot = true;
    public static bool b_creatureActive = true;
    public static bool b_amelamActive = true;
	
	void Awake()
	{		
		// The *100*0.01f cancels out, so this is width/2048; a 1024-pixel screen gives 0.5.
		// Division is in float because the divisor is float.
		scalePercent = (Screen.width/BiggestImgResolutionW)*100*0.01f;
		
		gameName = EnterGameName;
		InAppPopUp = ProvideInAppPopUp;
		
		showStageSelection = ShowStageSelection;
		stageAmt = StageAmount;
		levelAmt = LevelsPerStage;		
		
		b_iAds = AddAdsToApp;
		b_GameCenter = AddGameCenterToApp;
		b_InAppPurchase = AddInAppPurchasing;
	}
	
	// Use this for initialization
	void Start () 
	{
		//define default sup
		if(!PlayerPrefs.HasKey(gameName+"guns"))
		{
			// Unlock lists are IDs ending in "|", matched later with Contains; the support list is
			// only seeded when the guns key is missing.
			PlayerPrefs.SetString(gameName+"guns","0001|0009|");	
			PlayerPrefs.SetString(gameName+"sup","0000|");	
		}	
		
		if(b_InAppPurchase)
		{
			// Subscribing before the request means a quick reply is not missed.
			StoreKitManager.productListReceivedEvent += productListReceived;
			StoreKitBinding.requestProductData(ITunesProdIdentifiers.ToArray());
		}
	}	
	
	void OnDestroy()
	{
		// Removing a handler that was never added leaves the event unchanged, so this is fine when
		// purchasing is off.
		StoreKitManager.productListReceivedEvent -= productListReceived;
	}
	
	// The store's product list activates STORE; the store pop-up lists it on a device.
	void productListReceived(List<StoreKitProduct> productList)
	{
		storeProducts = productList;
		S_AllMenus.b_btnStoreActive = true;
	}
	
	public static void saveScore(int stage, int level, int score, int time=0)
	{
		//sav OpenLevelXXXs
		if((level+1)<=levelAmt)
		{
		// A missing key gets only "0|", so the first save opens level 0 and does not append
		// level+1; later saves append, and may repeat IDs.
		if(!PlayerPrefs.HasKey(gameName+"OpenLevel"+stage+"s"))
			PlayerPrefs.SetString(gameName+"OpenLevel"+stage+"s","0|");
		else
		{
			string temp =  PlayerPrefs.GetString(gameName+"OpenLevel"+stage+"s");
			PlayerPrefs.SetString(gameName+"OpenLevel"+stage+"s",temp+(level+1)+"|");
			
		}
		}
		
		
			
		//save scores and best time
		int tempBestScore = PlayerPrefs.GetInt(gameName+"OpenLevel"+stage+"sScore"+level);
		// GetInt returns 0 for a missing key, so a stored time of 0 means no best time yet.
		int tempBestTime = PlayerPrefs.GetInt(gameName+"OpenLevel"+stage+"sTime"+level);
		
		if(score>tempBestScore)
		{
			PlayerPrefs.SetInt(gameName+"OpenLevel"+stage+"sScore"+level, score);
		}
		
		if(time<tempBestTime || tempBestTime==0)
		{
			 PlayerPrefs.SetInt(gameName+"OpenLevel"+stage+"sTime"+level, time);
		}
		
		//STAGE SCORE
		int tempCurrentStageBestScore=PlayerPrefs.GetInt(gameName+"OpenStage"+stage+"sScore");
		int tempCurrentStageBestTime=PlayerPrefs.GetInt(gameName+"OpenStage"+stage+"sTime");
		
		// Swaps this level's old best for the new score in the stage total: total 600, old best
		// 200, score 250 gives 650; a score of 150 gives 550, which is lower and not stored.
		int tStageScore=PlayerPrefs.GetInt(gameName+"OpenStage"+stage+"sScore")- tempBestScore+score;
		int tStageTime=PlayerPrefs.GetInt(gameName+"OpenStage"+stage+"sTime")- tempBestTime+time;
	
		
		//SCORE
		if(tStageScore>tempCurrentStageBestScore)
		{
			PlayerPrefs.SetInt(gameName+"OpenStage"+stage+"sScore",tStageScore);	
		}
		
		//TIME
		if(tStageTime<tempCurrentStageBestTime || tempBestTime==0)
		{
            // Sent every time a stage time is written.
            GameCenterBinding.reportAchievement("fp_newLevelTime", 100);
			PlayerPrefs.SetInt(gameName+"OpenStage"+stage+"sTime",tStageTime);	
		}
        
		
		/* ADD SCORES UP FOR GAME CENTER!!! * */
		if(tStageScore>tempCurrentStageBestScore)
		{
			if(totalScore>0)
			{
				// totalScore is a static kept only for this run; subtracting the old stage best
				// and adding the new total gives 600-600+650=650.
				totalScore-=tempCurrentStageBestScore;
			}
				
			totalScore+=tStageScore;
		}
		
		//GameCenter report HighScore
		GameCenterBinding.reportScore (totalScore, "fp_PointsLeaderboard");
		GameCenterBinding.retrieveScores (false, GameCenterLeaderboardTimeScope.AllTime, 1, 10);
        //TROPHIES
        if (level == 0)
        {
            GameCenterBinding.reportAchievement("fp_training", 100);
        }		
	}
	
	public static void PlayerPrefSetup(string pref)
	{
		// pref must not be empty, because Remove(Length-1) drops its last character; "Levels"
		// gives "currentLevel".
		if(!PlayerPrefs.HasKey(gameName+"Open"+pref+"s"))
			PlayerPrefs.SetString(gameName+"Open"+pref+"s","0|");
		
		if(!PlayerPrefs.HasKey(gameName+"current"+pref.Remove(pref.Length-1)))
			PlayerPrefs.SetInt(gameName+"current"+pref.Remove(pref.Length-1),0);
		
	}
	
	public static void AddPurchaseToPlayerPrefs(string purchase)
	{
		
		
		//TROPHY
		if(b_BuyTrophy==false)
		{
			GameCenterBinding.reportAchievement("fp_paid", 100);
			// The flag is static and not saved, so the achievement is sent once per app run.
			b_BuyTrophy = true;
		}
		
		//locationPurchases
		PlayerPrefs.SetString(gameName+"Purchases",
			PlayerPrefs.GetString(gameName+"Purchases")+purchase+"|");
		
		// Each Contains check runs independently, so one purchase string can match several packs;
		// appended IDs may repeat ones already unlocked.
		if(purchase.Contains("0002"))
		{
			PlayerPrefs.SetString(gameName+"sup",
			PlayerPrefs.GetString(gameName+"sup")+"0000|0001|0002|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Pack-Attack", false);
		}
		if(purchase.Contains("0003"))
		{
			PlayerPrefs.SetString(gameName+"sup",
			PlayerPrefs.GetString(gameName+"sup")+"0003|0004|0005|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Pack-Shields", false);
		}
		if(purchase.Contains("0004"))
		{
			PlayerPrefs.SetString(gameName+"sup",
			PlayerPrefs.GetString(gameName+"sup")+"0006|0007|0008|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Pack-Support", false);
		}
		if(purchase.Contains("0005"))
		{
			PlayerPrefs.SetString(gameName+"sup",
			PlayerPrefs.GetString(gameName+"sup")+"0000|0001|0002|0003|0004|0005|0006|0007|0008|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Packs-ALL", false);
		}
		// Weapon packs add to the guns list; the ones above add to the support list.
		if(purchase.Contains("0006"))
		{
			PlayerPrefs.SetString(gameName+"guns",
			PlayerPrefs.GetString(gameName+"guns")+"0001|0002|0003|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Weapons-Human", false);
		}
		if(purchase.Contains("0007"))
		{
			PlayerPrefs.SetString(gameName+"guns",
			PlayerPrefs.GetString(gameName+"guns")+"0004|0005|0006|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Weapons-Alien", false);
		}
		if(purchase.Contains("0008"))
		{
			PlayerPrefs.SetString(gameName+"guns",
			PlayerPrefs.GetString(gameName+"guns")+"0007|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Weapon-Grenade Launcher", false);
		}
		if(purchase.Contains("0009"))
		{
			PlayerPrefs.SetString(gameName+"guns",
			PlayerPrefs.GetString(gameName+"guns")+"0008|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Weapon-BFG", false);
		}
		if(purchase.Contains("0010"))
		{
			PlayerPrefs.SetString(gameName+"guns",
			PlayerPrefs.GetString(gameName+"guns")+"0001|0002|0003|0004|0005|0006|0007|0008|");
			
			//Flurry
			FlurryBinding.logEvent("Purchese: Weapons-ALL", false);
		}
		
		// Hides the purchase pop-up's loading window once every list has been updated.
		S_InAppPopUp.b_showLoadingWindow = false;
	}

    public static void CreatureKill(string creature)
    {
        print(creature);
        if (creature == "Spider")
        {
            // These counters have no gameName prefix.
            PlayerPrefs.SetInt("SpidersKilled", PlayerPrefs.GetInt("SpidersKilled") + 1);

            if (PlayerPrefs.GetInt("SpidersKilled") >= 10)
            {
                // From the tenth kill on, the achievement is sent again after every kill.
                GameCenterBinding.reportAchievement("fp_spiders", 100);
            }
            

            print("SpidersKilled  " + PlayerPrefs.GetInt("SpidersKilled"));
        }

        if (creature == "Tick")
        {
            PlayerPrefs.SetInt("TickssKilled", PlayerPrefs.GetInt("TickssKilled") + 1);
            
            if (PlayerPrefs.GetInt("TickssKilled") >= 10)
            {
                GameCenterBinding.reportAchievement("fp_ticks", 100);
            }

            print("TicksKilled  " + PlayerPrefs.GetInt("TickssKilled"));
        }
    }
}
