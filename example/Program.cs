// The example: plays a scene as Unity would and takes the user's clicks and touches, e.g.
//   dotnet run --project example -- MainMenu SETTINGS ImgSoundOn ImgBtnClose
// Actions: a control's name (NAME#n for the n-th of equal names) or a scene object's name clicks it;
// drag:x,y,dx,dy drags a single touch; load:SCENE loads a scene; set:KEY=VALUE saves a value;
// saveScore:stage,level,score,time ends a level as the game's own level does.
using System;
using System.Linq;
using UnityEngine;

Scenes.Reset();
Scenes.Load(args.Length > 0 ? args[0] : Scenes.build[0]);
Scenes.Play();
Print("start");
foreach (string action in args.Skip(1))
{
	if (Scenes.ended || Application.quitRequested)
		break;
	string[] parts = action.Split(':', 2);
	float[] n = parts.Length > 1 && parts[0] != "set" && parts[0] != "load" ? parts[1].Split(',').Select(float.Parse).ToArray() : null;
	switch (parts[0])
	{
		case "drag":
			Scenes.Drag(n[0], n[1], n[2], n[3]);
			break;
		case "load":
			Scenes.Load(parts[1]);
			Scenes.Play();
			break;
		case "set":
			string[] pref = parts[1].Split('=', 2);
			if (int.TryParse(pref[1], out int value)) PlayerPrefs.SetInt(pref[0], value);
			else PlayerPrefs.SetString(pref[0], pref[1]);
			break;
		case "saveScore":
			S_Config.saveScore((int)n[0], (int)n[1], (int)n[2], (int)n[3]);
			break;
		default:
			if (!Scenes.Click(action))
				Console.WriteLine("(nothing drawn is named " + action + ")");
			break;
	}
	Print(action);
}

static void Print(string after)
{
	Console.WriteLine("== " + Scenes.current + " after " + after + ", objects: " + string.Join(", ", Player.scene.Where(o => o.active).Select(o => o.name)));
	foreach (Control control in GUI.drawn.Where(c => c.kind != "Area"))
		Console.WriteLine("   " + control);
}
