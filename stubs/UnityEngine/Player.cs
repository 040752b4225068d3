// Stand-in for Unity's player loop: the scene's objects and the messages Unity sends them each
// frame. The host (the example, the tests) builds the scenes and calls Spawn, Frame and Unload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Player
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<GameObject> destroyed = new List<GameObject>();
		static readonly List<Action> answers = new List<Action>();

		// Puts the object in the scene and sends Awake; Start follows before its first frame.
		public static GameObject Spawn(GameObject gameObject)
		{
			scene.Add(gameObject);
			foreach (MonoBehaviour component in gameObject.components.ToArray())
				component.Send("Awake");
			return gameObject;
		}

		// A native plug-in's answer, delivered to the scripts at the start of the next frame.
		internal static void Post(Action answer)
		{
			answers.Add(answer);
		}

		internal static void Destroy(GameObject gameObject)
		{
			if (!destroyed.Contains(gameObject))
				destroyed.Add(gameObject);
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Action[] pending = answers.ToArray();
			answers.Clear();
			foreach (Action answer in pending)
				answer();

			MonoBehaviour[] components = scene.Where(o => o.active).SelectMany(o => o.components).ToArray();
			foreach (MonoBehaviour component in components.Where(c => !c.started))
			{
				component.started = true;
				component.Send("Start");
			}
			foreach (MonoBehaviour component in components)
				component.Send("Update");
			GUI.drawn.Clear();
			foreach (MonoBehaviour component in components)
				component.Send("OnGUI");
			GUI.click = null;

			foreach (GameObject gameObject in destroyed.ToArray())
				Remove(gameObject);
			destroyed.Clear();
		}

		// A click on a scene object (its collider) sends it OnMouseDown.
		public static bool MouseDown(string objectName)
		{
			GameObject target = scene.FirstOrDefault(o => o.active && o.name == objectName);
			target?.components.ForEach(c => c.Send("OnMouseDown"));
			return target != null;
		}

		// A scene load destroys every object of the old scene.
		public static void Unload()
		{
			foreach (GameObject gameObject in scene.ToArray())
				Remove(gameObject);
			destroyed.Clear();
		}

		// A new run: no scene, no plug-in answer on its way.
		public static void Reset()
		{
			Unload();
			answers.Clear();
		}

		static void Remove(GameObject gameObject)
		{
			if (scene.Remove(gameObject))
				gameObject.components.ForEach(c => c.Send("OnDestroy"));
		}
	}
}
