// Prints the screen as text: every active UI object with its text, count or sprite, then what the scene adds.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenText
{
	// Lines a scene adds below the UI (the player's state in the game).
	public static Func<string> status;

	public static string Print()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Host.Roots())
		{
			if (root.activeInHierarchy)
				Print(root.transform, text);
		}
		foreach (string label in Host.guiLabels)
			text.Append("gui: ").Append(label).Append('\n');
		if (status != null)
			text.Append(status());
		return text.ToString();
	}

	static void Print(Transform t, StringBuilder text)
	{
		string details = Details(t.gameObject);
		if (details != null)
			text.Append(Commands.Path(t)).Append(details).Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				Print(child, text);
		}
	}

	static string Details(GameObject go)
	{
		List<string> parts = new List<string>();
		if (go.GetComponent<Button>() != null)
			parts.Add("[button]");
		Text label = go.GetComponent<Text>();
		if (label != null && label.text.Length > 0)
			parts.Add("\"" + label.text + "\"");
		InputField field = go.GetComponent<InputField>();
		if (field != null)
			parts.Add("[input \"" + field.text + "\"]");
		Image image = go.GetComponent<Image>();
		if (image != null && image.sprite != null)
			parts.Add("[" + image.sprite.name + "]");
		// No renderer draws the furnace's progress bars, so their widths are written.
		Braroria.Screens.FurnaceUI furnace = Braroria.Screens.FurnaceUI.Instance;
		if (image != null && furnace != null && (image == furnace.smeltingProgressImage || image == furnace.fuelConsumptionProgressImage))
			parts.Add("width " + Mathf.RoundToInt(image.rectTransform.sizeDelta.x));
		// Block icons share one sprite, so the block they hold is named.
		Braroria.InventoryUIItem icon = go.GetComponent<Braroria.InventoryUIItem>();
		if (icon != null && icon.data != null && icon.data.type == Enums.ItemType.Block)
			parts.Add("(" + icon.data.blockType + ")");
		return parts.Count == 0 ? null : ": " + string.Join(" ", parts);
	}
}
