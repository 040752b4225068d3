// Stand-in for the iAd banner plug-in: not rebuilt. It keeps whether a banner is up and prints
// each change.
using System;

public static class AdBinding
{
	public static bool bannerUp;

	public static void createAdBanner(bool bannerOnBottom)
	{
		bannerUp = true;
		Console.WriteLine("[iAd] banner up");
	}

	public static void destroyAdBanner()
	{
		bannerUp = false;
		Console.WriteLine("[iAd] banner removed");
	}
}
