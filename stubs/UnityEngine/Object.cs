// Stand-in for Unity's object model (UnityEngine.Object, Component, MonoBehaviour, GameObject).
// Not Unity: only the members the scripts call, and Unity's part of running them (see Player).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Clones the prefab's game object with its components and their field values, then starts it.
		public static Object Instantiate(Object original)
		{
			return Player.Spawn(((GameObject)original).Clone());
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			Player.Destroy((GameObject)obj);
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// Calls a message such as Awake or OnGUI by name, private ones included, as Unity does.
		internal void Send(string message)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public sealed class GameObject : Object
	{
		public readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
		public bool active = true;

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T component = new T { name = name, gameObject = this };
			components.Add(component);
			if (Player.scene.Contains(this))
				component.Send("Awake");
			return component;
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			Console.WriteLine("[Unity] " + name + (state ? " switched on" : " switched off"));
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			foreach (MonoBehaviour component in components)
			{
				MonoBehaviour clone = (MonoBehaviour)component.Copy();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			return copy;
		}
	}
}
