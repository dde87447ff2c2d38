// Builds scene objects as the inspector sets them up: components with their data from Data/, UI widgets, transitions, prefabs.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TransitionalObjects;

public static class Build
{
	// Inactive holder of the scene's prefabs; they stay active under it, so their copies are active and the prefabs never run.
	public static Transform prefabs;

	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject UI(string name, Transform parent)
	{
		return Obj(name, parent, typeof(RectTransform));
	}

	// Adds a component and applies the inspector values kept in Data/<Type>.json, if there are any.
	public static T Add<T>(GameObject go) where T : Component
	{
		T component = go.AddComponent<T>();
		string file = Path.Combine(AppContext.BaseDirectory, "Data", typeof(T).Name + ".json");
		if (File.Exists(file))
			JsonUtility.FromJsonOverwrite(File.ReadAllText(file), component);
		return component;
	}

	public static Text Label(Transform parent, string name, string text)
	{
		Text label = UI(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Button Button(Transform parent, string name, params UnityAction[] onClick)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Text>().text = name;
		Button button = go.AddComponent<Button>();
		foreach (UnityAction action in onClick)
			button.onClick.AddListener(action);
		return button;
	}

	public static Image Image(Transform parent, string name, string sprite)
	{
		Image image = UI(name, parent).AddComponent<Image>();
		image.sprite = Sprite(sprite);
		return image;
	}

	// Art is a blank, named placeholder.
	public static Sprite Sprite(string name)
	{
		if (name == null)
			return null;
		Sprite sprite = new Sprite();
		sprite.name = name;
		return sprite;
	}

	public static TransitionalObject Transition(GameObject go, float time)
	{
		TransitionalObject transition = go.AddComponent<TransitionalObject>();
		transition.transitionInTime = time;
		transition.transitionOutTime = time;
		return transition;
	}

	public static TransitionGroup Group(GameObject go, params TransitionalObject[] members)
	{
		TransitionGroup group = go.AddComponent<TransitionGroup>();
		group.transitionalObjects = members;
		return group;
	}

	public static Transform Prefabs()
	{
		GameObject holder = Obj("Prefabs", null);
		holder.SetActive(false);
		return prefabs = holder.transform;
	}
}
