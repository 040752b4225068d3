// Stand-in for the StoreKit plug-in (in-app purchases): billing, not rebuilt. It has no catalogue
// and takes no payment: the product list holds one product per identifier asked for, named by it;
// a purchase is cancelled unless a test's own call has set it paid, and then fails for a product it
// did not list; restore gives back the purchases it completed while paid. Answers arrive the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;

	public override string ToString()
	{
		return string.Format("<StoreKitProduct>\nID: {0}\nTitle: {1}\nDescription: {2}\nPrice: {3}{4}", productIdentifier, title, description, currencySymbol, price);
	}
}

public class StoreKitTransaction
{
	public string productIdentifier;
}

public static class StoreKitManager
{
	public static event Action<List<StoreKitProduct>> productListReceivedEvent;
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseCancelledEvent;

	internal static void productListReceived(List<StoreKitProduct> products)
	{
		Console.WriteLine("[StoreKit] product list: " + products.Count + " products");
		productListReceivedEvent?.Invoke(products);
	}

	internal static void purchaseSuccessful(string productIdentifier)
	{
		Console.WriteLine("[StoreKit] purchase successful: " + productIdentifier);
		purchaseSuccessfulEvent?.Invoke(new StoreKitTransaction { productIdentifier = productIdentifier });
	}

	internal static void purchaseFailed(string error)
	{
		Console.WriteLine("[StoreKit] purchase failed: " + error);
		purchaseFailedEvent?.Invoke(error);
	}

	internal static void purchaseCancelled(string error)
	{
		Console.WriteLine("[StoreKit] purchase cancelled: " + error);
		purchaseCancelledEvent?.Invoke(error);
	}
}

public static class StoreKitBinding
{
	// Set only by a test's own call.
	public static bool paid;
	static readonly List<string> listed = new List<string>();
	static readonly List<string> completed = new List<string>();

	public static void requestProductData(string[] productIdentifiers)
	{
		Console.WriteLine("[StoreKit] requestProductData " + string.Join(",", productIdentifiers));
		listed.AddRange(productIdentifiers.Except(listed).ToList());
		List<StoreKitProduct> products = productIdentifiers.Select(id => new StoreKitProduct
		{
			productIdentifier = id, title = id, description = string.Empty, price = string.Empty, currencySymbol = string.Empty
		}).ToList();
		Player.Post(() => StoreKitManager.productListReceived(products));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Console.WriteLine("[StoreKit] purchaseProduct " + productIdentifier);
		Player.Post(() =>
		{
			if (!paid)
				StoreKitManager.purchaseCancelled("not paid");
			else if (!listed.Contains(productIdentifier))
				StoreKitManager.purchaseFailed("unknown product " + productIdentifier);
			else
			{
				completed.Add(productIdentifier);
				StoreKitManager.purchaseSuccessful(productIdentifier);
			}
		});
	}

	public static void restoreCompletedTransactions()
	{
		Console.WriteLine("[StoreKit] restoreCompletedTransactions");
		Player.Post(() => completed.ToList().ForEach(StoreKitManager.purchaseSuccessful));
	}

	// A new run: nothing listed, nothing bought, unpaid.
	public static void Reset()
	{
		paid = false;
		listed.Clear();
		completed.Clear();
	}
}
