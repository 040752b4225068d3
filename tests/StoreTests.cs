/*
 * Tests the in-app store pop-up, purchase recording and the ad banner around it. In the editor,
 * the store lists 30 products at $0.99 and a purchase records nothing. With Application.isEditor
 * false, it lists StoreKit's products, and StoreKitBinding.paid makes a purchase record. Purchases
 * append pipe-terminated ids to fp_Purchases, and AddPurchaseToPlayerPrefs also appends the sup or
 * gun ids the product unlocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : Run
{
	[Fact]
	public void StoreViewsBuysUnpaidAndClosesWithTheBanner()
	{
		Open("AllMenus");
		AdBinding.bannerUp = true;
		// Opening the store lowers the banner, and closing it raises the banner again when the
		// next test's conditions hold.
		Scenes.Click("STORE");
		Assert.False(AdBinding.bannerUp);
		Assert.Equal(30, Drawn.Count(c => c == "Label $0.99"));
		Assert.DoesNotContain("Button RESTORE", Drawn);
		// VIEW#3 opens the third product, described as PRODUCT 2, so product names count from
		// zero.
		Scenes.Click("VIEW#3");
		Assert.Contains("Label PRODUCT 2's DESCRIPTION", Drawn);
		// Purchase shows the loading window for a single frame. In the editor, nothing reaches
		// fp_Purchases.
		Frame("StylePopBtnPurchase");
		Assert.Contains("Window StyleLoadingWindow", Drawn);
		Player.Frame();
		Assert.DoesNotContain("Window StyleLoadingWindow", Drawn);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("fp_Purchases"));
		Scenes.Click("StylePopBtnClose");
		Assert.Null(Find<S_InAppPopUp>());
		Assert.True(AdBinding.bannerUp);
	}

	[Fact]
	public void TheBannerGoesUpOnCloseOnlyWithAdsOnNoAdsUnboughtAndNoneLoaded()
	{
		Open("AllMenus");
		// Each row is ads on, saved purchases, ads already loaded and the expected banner. Only
		// ads on, nothing loaded and fp_0001 unbought raise it, so fp_0002 does not block it.
		foreach ((bool ads, string purchases, bool loaded, bool banner) in new[] {
			(false, "", false, false), (true, "fp_0001|", false, false), (true, "", true, false), (true, "fp_0002|", false, true) })
		{
			AdBinding.bannerUp = false;
			S_Config.b_iAds = ads;
			PlayerPrefs.SetString("fp_Purchases", purchases);
			Scenes.Click("STORE");
			S_Config.hasAdsLoaded = loaded;
			Scenes.Click("StylePopBtnClose");
			Assert.Equal(banner, AdBinding.bannerUp);
		}
	}

	[Fact]
	public void OnADeviceTheStoreListsStoreKitsProductsAndRecordsAPaidPurchase()
	{
		Application.isEditor = false;
		StoreKitBinding.paid = true;
		Open("AllMenus");
		Assert.True(S_AllMenus.b_btnStoreActive);
		Scenes.Click("STORE");
		Assert.Contains("Button RESTORE", Drawn);
		// StoreKit offers ten products, fp_0001 to fp_0010.
		Assert.Equal(10, Drawn.Count(c => c.StartsWith("Button fp_00")));
		Scenes.Click("VIEW#5");
		Assert.Contains("Box fp_0005", Drawn);
		Frame("StylePopBtnPurchase");
		Assert.True(S_InAppPopUp.b_showLoadingWindow);
		Scenes.Play();
		Assert.False(S_InAppPopUp.b_showLoadingWindow);
		Assert.Equal("fp_0005|", PlayerPrefs.GetString("fp_Purchases"));
		// fp_0005 appends all nine sup ids, 0000 to 0008, after the default 0000|.
		Assert.EndsWith("0000|0001|0002|0003|0004|0005|0006|0007|0008|", PlayerPrefs.GetString("fp_sup"));
		// A bought product's button is followed by a PURCHASED label.
		Assert.Equal("Label PURCHASED", Drawn[Drawn.IndexOf("Button fp_0005") + 1]);
	}

	[Fact]
	public void AnswersReachOnlyTheOpenStoreAndRestoreGivesBackPaidPurchases()
	{
		Open("AllMenus");
		StoreKitBinding.paid = true;
		Scenes.Click("STORE");
		// In the editor, this purchase records nothing and shows no loading window, even with paid
		// set.
		Scenes.Click("StylePopBtnPurchase");
		Assert.False(S_InAppPopUp.b_showLoadingWindow);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("fp_Purchases"));
		Scenes.Click("StylePopBtnClose");

		Application.isEditor = false;
		Scenes.Click("STORE");
		Scenes.Click("VIEW#5");
		Scenes.Click("StylePopBtnPurchase");
		Assert.Equal("fp_0005|", PlayerPrefs.GetString("fp_Purchases"));
		// Restore appends each paid purchase again, so the duplicates stay. Switching the record
		// to two different products hides RESTORE on the next frame.
		Scenes.Click("RESTORE");
		Assert.Equal("fp_0005|fp_0005|", PlayerPrefs.GetString("fp_Purchases"));
		Assert.Contains("Button RESTORE", Drawn);
		PlayerPrefs.SetString("fp_Purchases", "fp_0005|fp_0006|");
		Player.Frame();
		Assert.DoesNotContain("Button RESTORE", Drawn);
	}

	[Fact]
	public void RecordingAPurchaseUnlocksItsPackAndClosesTheLoadingWindow()
	{
		Open("AllMenus");
		S_InAppPopUp.b_showLoadingWindow = true;
		S_Config.AddPurchaseToPlayerPrefs("fp_0006");
		Assert.Equal("fp_0006|", PlayerPrefs.GetString("fp_Purchases"));
		// fp_0006 appends guns 0001 to 0003 after the defaults 0001|0009|, keeping the repeated
		// 0001.
		Assert.Equal("0001|0009|0001|0002|0003|", PlayerPrefs.GetString("fp_guns"));
		Assert.Contains("Purchese: Weapons-Human", FlurryBinding.events);
		Assert.Contains("reportAchievement fp_paid 100", GameCenterBinding.told);
		Assert.False(S_InAppPopUp.b_showLoadingWindow);
		Assert.True(CheckPurchases.checkPurchase("fp_", "fp_0006"));
	}

	[Fact]
	public void EachPurchaseUnlocksItsOwnPacksOrWeapons()
	{
		Open("AllMenus");
		// Each row lists a product and the sup and gun ids it appends to emptied lists. fp_0001
		// unlocks neither.
		foreach ((string product, string sup, string guns) in new[] {
			("fp_0001", "", ""), ("fp_0002", "0000|0001|0002|", ""), ("fp_0003", "0003|0004|0005|", ""),
			("fp_0004", "0006|0007|0008|", ""), ("fp_0005", "0000|0001|0002|0003|0004|0005|0006|0007|0008|", ""),
			("fp_0006", "", "0001|0002|0003|"), ("fp_0007", "", "0004|0005|0006|"), ("fp_0008", "", "0007|"),
			("fp_0009", "", "0008|"), ("fp_0010", "", "0001|0002|0003|0004|0005|0006|0007|0008|") })
		{
			PlayerPrefs.SetString("fp_sup", "");
			PlayerPrefs.SetString("fp_guns", "");
			S_Config.AddPurchaseToPlayerPrefs(product);
			Assert.Equal((sup, guns), (PlayerPrefs.GetString("fp_sup"), PlayerPrefs.GetString("fp_guns")));
		}
	}

	[Fact]
	public void CheckPurchasesMatchesOnlyARecordedIdentifier()
	{
		Open("AllMenus");
		Assert.Equal(0, CheckPurchases.numberOfPurchasedItems);
		PlayerPrefs.SetString("fp_Purchases", "fp_0005|fp_0005|fp_0002|");
		Assert.True(CheckPurchases.checkPurchase("fp_", "fp_0005"));
		// Only a whole recorded identifier matches. A shorter fp_000, an unrecorded fp_0001, null
		// and a prefix other than fp_ all return false.
		Assert.False(CheckPurchases.checkPurchase("fp_", "fp_000"));
		Assert.False(CheckPurchases.checkPurchase("fp_", "fp_0001"));
		Assert.False(CheckPurchases.checkPurchase("fp_", null));
		Assert.False(CheckPurchases.checkPurchase("xx_", "fp_0005"));
		// The three-entry record containing a repeated fp_0005 leaves the count at 2.
		Assert.Equal(2, CheckPurchases.numberOfPurchasedItems);
	}
}
