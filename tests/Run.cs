using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new run, as the game does at launch: no scene, nothing saved, the scripts'
// statics as they start. Scenes are built and played as the example plays them.
public abstract class Run
{
	protected Run()
	{
		Scenes.Reset();
		foreach (string field in new[] { "totalScore", "b_BuyTrophy" })
		{
			FieldInfo f = typeof(S_Config).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
			f.SetValue(null, f.FieldType == typeof(int) ? 0 : (object)false);
		}
		S_Config.hasAdsLoaded = false;
		S_Config.storeProducts = null;
		S_InAppPopUp.b_showLoadingWindow = false;
		S_AllMenus.b_btnStoreActive = false;
		S_AllMenus.l_openLevels.Clear();
		S_AllMenus.l_openStages.Clear();
		S_Levels.l_openStages.Clear();
		S_WaitForLevelToLoad.levelToLoad = null;
		AdBinding.bannerUp = false;
		FlurryBinding.userId = null;
		AudioListener.volume = 1;
		Application.quitRequested = false;
	}

	protected static void Open(string scene)
	{
		Scenes.Load(scene);
		Scenes.Play();
	}

	// One frame with a click, without loading what it asks for.
	protected static void Frame(string click)
	{
		GUI.click = click;
		Player.Frame();
	}

	protected static List<string> Drawn { get { return GUI.drawn.Where(c => c.kind != "Area").Select(c => c.ToString()).ToList(); } }

	protected static Control Named(string name)
	{
		return GUI.drawn.Single(c => c.Is(name));
	}

	protected static T Find<T>() where T : MonoBehaviour
	{
		return Player.scene.SelectMany(o => o.components).OfType<T>().SingleOrDefault();
	}
}
