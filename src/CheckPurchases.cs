using UnityEngine;
using System.Linq;

/// <summary>
/// Reads the purchases that S_Config.AddPurchaseToPlayerPrefs records under gameName+"Purchases",
/// stored as "id|id|". Only a recorded identifier counts as bought.
/// </summary>
public class CheckPurchases {

	static string[] recorded(string gameName)
	{
		return PlayerPrefs.GetString(gameName+"Purchases").Split('|').Where(p => p != string.Empty).ToArray();
	}

	public static bool checkPurchase(string gameName, string productIdentifier)
	{
		return recorded(gameName).Contains(productIdentifier);
	}

	public static int numberOfPurchasedItems
	{
		get { return recorded(S_Config.gameName).Distinct().Count(); }
	}
}
