// The "Game" scene: the HUD, UI states, loading overlay and in-game options.
using UnityEngine;
using UnityEngine.UI;
using TransitionalObjects;
using ZalmeRa;
using Braroria;
using Braroria.Screens;

public static partial class Scenes
{
	// The HUD, read by the other parts of the game scene (the inventory fills its quickbar).
	static HUDScreen hud;

	static void BuildHud()
	{
		// K hides everything under the UI manager.
		UIManager ui = canvas.gameObject.AddComponent<UIManager>();

		GameObject hudObject = Build.UI("HUD", canvas);
		hud = hudObject.AddComponent<HUDScreen>();
		GameObject panel = Build.UI("Panel", hudObject.transform);
		hud.mainTransition = Build.Group(hudObject, Build.Transition(panel, 0.3f));
		hud.healthBar = Bar(panel.transform, "Health");
		hud.armourBar = Bar(panel.transform, "Armour");
		hud.hungerBar = Bar(panel.transform, "Hunger");
		GameObject quickbar = Build.UI("Quickbar", panel.transform);
		hud.quickbarSlots = new DropGridItem[9];
		for (int i = 0; i < hud.quickbarSlots.Length; i++)
		{
			GameObject slot = Build.UI("Slot", quickbar.transform);
			slot.transform.localPosition = new Vector3(i * 40, 0, 0);
			hud.quickbarSlots[i] = slot.AddComponent<DropGridItem>();
			hud.quickbarSlots[i].gridIndex = i;
			hud.quickbarSlots[i].slotType = DraggableGridItem.InventoryType.QuickBar;
		}
		hud.selector = (RectTransform)Build.Image(quickbar.transform, "Selector", "selector").transform;

		GameObject compassObject = Build.UI("Compass", panel.transform);
		compassObject.AddComponent<Compass>().needleImage = Build.Image(compassObject.transform, "Needle", "needle").transform;

		GameObject options = InGameOptions();
		Build.Button(panel.transform, "Options", options.GetComponent<OptionsScreen>().Open);
		panel.SetActive(false);

		GameObject debug = Build.Obj("Debug", null);
		debug.AddComponent<FPSDisplay>();
		debug.AddComponent<DebugHelper>().debugTextPrefab = Build.UI("DebugText", prefabs).AddComponent<Text>().gameObject;

		// Covers the world from the start until the player spawns.
		GameObject overlay = Build.Image(canvas, "LoadingWorld", "loading").gameObject;
		Build.Label(overlay.transform, "Text", "Loading world...");
		ui.loadingWorldOverlay = Build.Transition(overlay, 0.5f);
		FadingTransition fade = overlay.AddComponent<FadingTransition>();
		fade.transitionInTime = fade.transitionOutTime = 0.5f;
		ui.loadingWorldOverlay.transitions = new BaseTransition[] { fade };
	}

	// A bar of ten icons.
	static IconProgressBar Bar(Transform parent, string name)
	{
		IconProgressBar bar = Build.UI(name, parent).AddComponent<IconProgressBar>();
		bar.iconPrefab = Build.Image(prefabs, name + "Icon", name.ToLower());
		return bar;
	}

	// The options screen as the title has it; in play its close button returns to the game.
	static GameObject InGameOptions()
	{
		GameObject optionsObject = Build.UI("Options", canvas);
		OptionsScreen options = optionsObject.AddComponent<OptionsScreen>();
		options.mainTransition = Build.Group(optionsObject, Build.Transition(optionsObject, 0.3f));
		GameObject mainButtons = Build.UI("MainButtons", optionsObject.transform);
		options.mainButtonsTransition = Build.Transition(mainButtons, 0.2f);
		Build.Button(mainButtons.transform, "Video", options.ShowVideoOptions);
		Build.Button(mainButtons.transform, "Save", options.ButtonSave);
		Build.Button(mainButtons.transform, "Close", options.Hide);
		GameObject video = Build.UI("VideoOptions", optionsObject.transform);
		options.videoOptionsTransition = Build.Transition(video, 0.2f);
		Build.Button(video.transform, "Minus", options.MinusChunkDistance);
		options.chunkDistanceLabel = Build.Label(video.transform, "ViewDistance", "2");
		Build.Button(video.transform, "Plus", options.PlusChunkDistance);
		Build.Button(video.transform, "Back", options.HideVideoOptions);
		video.SetActive(false);
		return optionsObject;
	}
}
