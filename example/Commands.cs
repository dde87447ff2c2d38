// The typed commands of the host: click, type, drag, key, hold, release, axis, wait, show and quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
	// Runs one command line and returns what it prints.
	public static string Run(string line)
	{
		List<string> words = Split(line);
		if (words.Count == 0)
			return "";
		string arg = words.Count > 1 ? words[1] : null;
		switch (words[0])
		{
			case "click":
				Button button = Find(arg).GetComponent<Button>();
				button.OnPointerClick(new PointerEventData(EventSystem.current));
				Host.Frame();
				return "";
			case "type":
				InputField field = Find(arg).GetComponent<InputField>();
				field.text = string.Join(" ", words.Skip(2));
				field.onEndEdit.Invoke(field.text);
				Host.Frame();
				return "";
			case "drag":
				Drag(Find(arg), Find(words[2]));
				Host.Frame();
				return "";
			case "key":
				Host.PressKey(Key(arg));
				Host.Frame();
				return "";
			case "hold":
			case "release":
				KeyCode key;
				if (Enum.TryParse(arg, out key))
					Host.SetKey(key, words[0] == "hold");
				else
					Host.SetButton(arg, words[0] == "hold");
				return "";
			case "axis":
				Host.SetAxis(arg, float.Parse(words[2], CultureInfo.InvariantCulture));
				return "";
			case "wait":
				Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "show":
				return ScreenText.Print();
			case "quit":
				Host.Quit();
				return "";
			default:
				return "unknown command: " + words[0] + "\n";
		}
	}

	static KeyCode Key(string name)
	{
		if (name.Length == 1 && char.IsDigit(name[0]))
			return KeyCode.Alpha0 + (name[0] - '0');
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	// Words split on spaces; double quotes keep spaces inside one word.
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = null;
		bool quoted = false;
		foreach (char c in line.Trim())
		{
			if (c == '"')
			{
				quoted = !quoted;
				word = word ?? new StringBuilder();
			}
			else if (c == ' ' && !quoted)
			{
				if (word != null)
					words.Add(word.ToString());
				word = null;
			}
			else
				(word = word ?? new StringBuilder()).Append(c);
		}
		if (word != null)
			words.Add(word.ToString());
		return words;
	}

	// The active object whose path (names joined by '/') is PATH or ends with "/PATH".
	public static GameObject Find(string path)
	{
		foreach (GameObject go in Host.AllObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			string full = Path(go.transform);
			if (full == path || full.EndsWith("/" + path))
				return go;
		}
		throw new ArgumentException("no active object at " + path);
	}

	// Names joined by '/'; a name that siblings share gets "#n", its place among them.
	public static string Path(Transform t)
	{
		string name = t.name;
		if (t.parent != null)
		{
			int same = 0, place = 0;
			for (int i = 0; i < t.parent.childCount; i++)
			{
				Transform sibling = t.parent.GetChild(i);
				if (sibling.name == name)
					same++;
				if (sibling == t)
					place = same;
			}
			if (same > 1)
				name += "#" + place;
		}
		return t.parent == null ? name : Path(t.parent) + "/" + name;
	}

	// Drags the icon in slot FROM onto slot TO as the EventSystem would: begin, drag, drop on the slot, end.
	static void Drag(GameObject from, GameObject to)
	{
		GameObject icon = from.GetComponentInChildren<IBeginDragHandler>() is Component c ? c.gameObject : from;
		PointerEventData data = new PointerEventData(EventSystem.current);
		// With the right mouse button held (hold Mouse1) the drag splits the stack.
		data.button = Input.GetKey(KeyCode.Mouse1) ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left;
		data.pointerDrag = icon;
		data.position = to.transform.position;
		Host.mousePosition = from.transform.position;
		ExecuteEvents.Execute(icon, data, ExecuteEvents.beginDragHandler);
		// A split hands the drag on to the part it carries off.
		icon = data.pointerDrag;
		Host.mousePosition = to.transform.position;
		ExecuteEvents.Execute(icon, data, ExecuteEvents.dragHandler);
		data.pointerCurrentRaycast = new RaycastResult { gameObject = to, worldPosition = to.transform.position };
		ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
		ExecuteEvents.Execute(icon, data, ExecuteEvents.endDragHandler);
	}
}
