// Does Unity's part for the example and the tests: holds the scene list in build order, builds
// each scene from the project's scripts with its inspector values, plays frames and gives clicks
// and touches. Scenes are not written here; this is the least a scene would hold.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	public static readonly string[] build = { "Main", "MainMenu", "AllMenus", "LevelChoice", "Stages", "LoadingScene", "Instructions" };
	public static string current;
	// Set once a level that this code does not hold (the game's own) is loaded: play ends there.
	public static bool ended;
	// Other configuration values for the next scenes (the tests' own).
	public static Action<S_Config> configure;

	// A new run: no scene, nothing saved, the editor on a 1024 x 768 screen.
	public static void Reset()
	{
		Player.Reset();
		PlayerPrefs.DeleteAll();
		GameCenterBinding.Reset();
		StoreKitBinding.Reset();
		FlurryBinding.events.Clear();
		Screen.width = 1024;
		Screen.height = 768;
		Application.isEditor = true;
		Application.levelRequested = null;
		Input.touches = new Touch[0];
		current = null;
		ended = false;
		configure = null;
	}

	public static void Load(object level)
	{
		Player.Unload();
		current = level is int index ? build[index] : (string)level;
		Console.WriteLine("[Unity] scene " + current);
		switch (current)
		{
			case "Main":
				Make<S_Main>("Main");
				break;
			case "MainMenu":
				Config();
				Make<S_MainMenu>("MainMenu");
				break;
			case "AllMenus":
				Config();
				Make<S_AllMenus>("AllMenus", m => { m.id = "sup"; m.xmlFile = Resources.Load("sup") as TextAsset; m.rowSize = new Vector2(256, 128); m.numRows = 3; });
				break;
			case "LevelChoice":
				Config();
				Make<S_BtnStages>("BtnStages");
				break;
			case "Stages":
				Config();
				S_GeneralPopUp sup = PopUp("sup"), guns = PopUp("guns");
				sup.nextScreen = guns.gameObject;
				guns.prevScreen = sup.gameObject;
				Make<S_Levels>("Levels", l =>
				{
					l.bgVertical = Player.Spawn(new GameObject("BGVertical"));
					l.bgHorizontal = Player.Spawn(new GameObject("BGHorizontal"));
					l.screenMonsters = sup.gameObject;
				});
				break;
			case "LoadingScene":
				Make<S_WaitForLevelToLoad>("WaitForLevelToLoad");
				break;
			case "Instructions":
				break;
			default:
				ended = true;
				Console.WriteLine("[Unity] " + current + " is the game's own level: play ends here");
				break;
		}
	}

	static void Config()
	{
		Make<S_Config>("Config", c =>
		{
			c.EnterGameName = "fp_";
			c.ShowStageSelection = true;
			c.StageAmount = 2;
			c.LevelsPerStage = 3;
			c.AddAdsToApp = c.AddGameCenterToApp = c.AddInAppPurchasing = true;
			c.BiggestImgResolutionW = 2048;
			c.ITunesProdIdentifiers = Enumerable.Range(1, 10).Select(i => "fp_" + i.ToString("0000")).ToList();
			c.ProvideInAppPopUp = Prefab<S_InAppPopUp>("InAppPopUp", p => p.rowSize = new Vector2(256, 128)).gameObject;
			configure?.Invoke(c);
		});
	}

	static S_GeneralPopUp PopUp(string id)
	{
		return Prefab<S_GeneralPopUp>(id + "PopUp", p => { p.id = id; p.xmlFile = Resources.Load(id) as TextAsset; p.rowSize = new Vector2(256, 128); p.numRows = 9; });
	}

	// A prefab: an object with its inspector values that is not in the scene until instantiated.
	static T Prefab<T>(string name, Action<T> set = null) where T : MonoBehaviour, new()
	{
		T component = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Blank placeholder art named after its field; fonts stay empty.
			if (typeof(Texture).IsAssignableFrom(field.FieldType))
				field.SetValue(component, new Texture2D(256, 128) { name = field.Name });
			else if (field.FieldType == typeof(GUIStyle))
				field.SetValue(component, new GUIStyle { name = field.Name, normal = { background = new Texture2D(256, 128) { name = field.Name } } });
			else if (field.FieldType == typeof(GUISkin))
				field.SetValue(component, new GUISkin());
		}
		set?.Invoke(component);
		return component;
	}

	static void Make<T>(string name, Action<T> set = null) where T : MonoBehaviour, new()
	{
		Player.Spawn(Prefab(name, set).gameObject);
	}

	// Plays frames, loading each level the scripts ask for, until none is pending.
	public static void Play(int frames = 2)
	{
		for (int i = 0; i < frames && !ended && !Application.quitRequested; i++)
		{
			Player.Frame();
			if (Application.levelRequested != null)
			{
				object level = Application.levelRequested;
				Application.levelRequested = null;
				Load(level);
				i = -1;
			}
		}
	}

	// A control's name (NAME or NAME#n) or a scene object's name, clicked; false if nothing has it.
	public static bool Click(string name)
	{
		if (Player.MouseDown(name))
		{
			Play();
			return true;
		}
		bool drawn = GUI.drawn.Any(c => c.Is(name.Split('#')[0]) && c.kind == "Button");
		GUI.click = name;
		Play();
		return drawn;
	}

	// A single touch that begins at (x, y), moves by (dx, dy) over four frames and is released.
	public static void Drag(float x, float y, float dx, float dy)
	{
		Vector2 step = new Vector2(dx / 4, dy / 4);
		Touch touch = new Touch { position = new Vector2(x, y), deltaTime = Time.deltaTime, phase = TouchPhase.Began };
		for (int i = 0; i < 5; i++)
		{
			Input.touches = new[] { touch };
			Player.Frame();
			touch.position = new Vector2(touch.position.x + step.x, touch.position.y + step.y);
			touch.deltaPosition = step;
			touch.phase = i < 3 ? TouchPhase.Moved : TouchPhase.Ended;
		}
		Input.touches = new Touch[0];
		Play(30);
	}
}
