// The "Title" scene: the menu screens made of the project's components, wired as the inspector would wire them.
using UnityEngine;
using UnityEngine.UI;
using Braroria.Screens;

public static partial class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("Title", BuildTitle);
		Host.RegisterScene("Game", BuildGame);
	}

	static void BuildTitle()
	{
		ScreenText.status = null;
		Transform prefabs = Build.Prefabs();
		Build.Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		Transform canvas = Build.UI("Canvas", null).transform;
		canvas.gameObject.AddComponent<Canvas>();

		// Title menu; its buttons play their intro once the menu has shown.
		GameObject menuObject = Build.UI("MainMenu", canvas);
		MainMenuScreen menu = menuObject.AddComponent<MainMenuScreen>();
		menu.mainTransition = Build.Transition(menuObject, 0.3f);
		GameObject buttons = Build.UI("Buttons", menuObject.transform);
		menu.buttonTransitionGroup = Build.Group(buttons,
			Build.Transition(Build.Button(buttons.transform, "SinglePlayer", menu.ClickedSinglePlayer).gameObject, 0.2f),
			Build.Transition(Build.Button(buttons.transform, "Multiplayer", menu.Hide, () => MultiplayerScreen.Instance.Show()).gameObject, 0.2f),
			Build.Transition(Build.Button(buttons.transform, "Player", menu.Hide, () => PlayerScreen.Instance.Show()).gameObject, 0.2f),
			Build.Transition(Build.Button(buttons.transform, "Options", menu.ClickedOptions).gameObject, 0.2f),
			Build.Transition(Build.Button(buttons.transform, "Stats", menu.ClickedStats).gameObject, 0.2f),
			Build.Transition(Build.Button(buttons.transform, "Quit", menu.ClickedQuitForRate).gameObject, 0.2f));
		menu.mainTransition.onFinished = new UnityEngine.Events.UnityEvent();
		menu.mainTransition.onFinished.AddListener(menu.buttonTransitionGroup.TriggerGroupTransition);
		menu.panelBeforeQuit = QuitPanel(menuObject.transform, menu.ClickedRate, menu.ClickedQuit);

		// World select with one row per save slot.
		GameObject selectObject = Build.UI("WorldSelect", canvas);
		WorldSelectScreen select = selectObject.AddComponent<WorldSelectScreen>();
		select.mainTransition = Build.Transition(selectObject, 0.3f);
		select.saveFileList = Build.UI("Slots", selectObject.transform).transform;
		select.saveFilePrefab = SaveFileRow(prefabs);
		Build.Button(selectObject.transform, "Close", select.ClickedCloseButton);

		// Options: view distance inside the video options.
		GameObject optionsObject = Build.UI("Options", canvas);
		OptionsScreen options = optionsObject.AddComponent<OptionsScreen>();
		options.mainTransition = Build.Group(optionsObject, Build.Transition(optionsObject, 0.3f));
		GameObject mainButtons = Build.UI("MainButtons", optionsObject.transform);
		options.mainButtonsTransition = Build.Transition(mainButtons, 0.2f);
		Build.Button(mainButtons.transform, "Video", options.ShowVideoOptions);
		Build.Button(mainButtons.transform, "Save", options.ButtonSave);
		Build.Button(mainButtons.transform, "Close", options.ClickedCloseButton);
		Build.Button(mainButtons.transform, "Quit", options.ClickedQuitForRate);
		GameObject video = Build.UI("VideoOptions", optionsObject.transform);
		options.videoOptionsTransition = Build.Transition(video, 0.2f);
		Build.Button(video.transform, "Minus", options.MinusChunkDistance);
		options.chunkDistanceLabel = Build.Label(video.transform, "ViewDistance", "2");
		Build.Button(video.transform, "Plus", options.PlusChunkDistance);
		Build.Button(video.transform, "Back", options.HideVideoOptions);
		video.SetActive(false);
		options.panelBeforeQuit = QuitPanel(optionsObject.transform, options.ClickedRate, options.QuitGame);

		// Statistics list, one row per counter.
		GameObject statsObject = Build.UI("Stats", canvas);
		StatsScreen stats = statsObject.AddComponent<StatsScreen>();
		stats.mainTransition = Build.Group(statsObject, Build.Transition(statsObject, 0.3f));
		stats.mainScrollView = Build.UI("List", statsObject.transform).transform;
		stats.prefabItem = StatRow(prefabs);
		Build.Button(statsObject.transform, "Close", stats.ClickedCloseButton);

		GameObject multiplayerObject = Build.UI("Multiplayer", canvas);
		MultiplayerScreen multiplayer = multiplayerObject.AddComponent<MultiplayerScreen>();
		multiplayer.mainTransition = Build.Group(multiplayerObject, Build.Transition(multiplayerObject, 0.3f));
		Build.Button(multiplayerObject.transform, "Close", multiplayer.ClickedCloseButton);

		GameObject playerObject = Build.UI("PlayerScreen", canvas);
		PlayerScreen player = playerObject.AddComponent<PlayerScreen>();
		player.mainTransition = Build.Group(playerObject, Build.Transition(playerObject, 0.3f));
		Build.Button(playerObject.transform, "Close", player.ClickedCloseButton);

		ConfirmDialog(canvas);
	}

	// The panel that asks before quitting, with the store link.
	static GameObject QuitPanel(Transform parent, UnityEngine.Events.UnityAction rate, UnityEngine.Events.UnityAction quit)
	{
		GameObject panel = Build.UI("QuitPanel", parent);
		Build.Label(panel.transform, "Question", "Enjoying the game? Rate it before you go.");
		Build.Button(panel.transform, "Rate", rate);
		Build.Button(panel.transform, "Quit", quit);
		Build.Button(panel.transform, "Back", () => panel.SetActive(false));
		panel.SetActive(false);
		return panel;
	}

	static SaveFileUI SaveFileRow(Transform prefabs)
	{
		GameObject row = Build.UI("Slot", prefabs);
		SaveFileUI slot = row.AddComponent<SaveFileUI>();
		slot.fileNumberLabel = Build.Label(row.transform, "Number", "");
		slot.emptySlotUI = Build.UI("Empty", row.transform).transform;
		Build.Button(slot.emptySlotUI, "New", slot.ClickedPlay);
		slot.fullSlotUI = Build.UI("Full", row.transform).transform;
		slot.worldNameLabel = Build.UI("Name", slot.fullSlotUI).AddComponent<InputField>();
		slot.worldNameLabel.text = "New World";
		slot.worldNameLabel.onEndEdit.AddListener(slot.FinishedEditingName);
		slot.lastPlayedDateLabel = Build.Label(slot.fullSlotUI, "LastPlayed", "");
		Build.Button(slot.fullSlotUI, "Play", slot.ClickedPlay);
		Build.Button(slot.fullSlotUI, "Delete", slot.ClickedDelete);
		return slot;
	}

	static StatisticUIItem StatRow(Transform prefabs)
	{
		GameObject row = Build.UI("Row", prefabs);
		StatisticUIItem item = row.AddComponent<StatisticUIItem>();
		item.backing = row.AddComponent<Image>();
		item.title = Build.Label(row.transform, "Title", "");
		item.count = Build.Label(row.transform, "Count", "");
		item.transition = Build.Transition(row, 0.2f);
		return item;
	}

	// The shared confirm dialog; its panel starts hidden and the group shows it.
	static void ConfirmDialog(Transform canvas)
	{
		GameObject popupObject = Build.UI("ConfirmPopUp", canvas);
		ConfirmPopUp popup = popupObject.AddComponent<ConfirmPopUp>();
		popup.fadeLayer = popupObject.AddComponent<RawImage>();
		GameObject dialog = Build.UI("Dialog", popupObject.transform);
		popup.titleLabel = Build.Label(dialog.transform, "Title", "Are you sure?");
		popup.mainLabel = Build.Label(dialog.transform, "Message", "This cannot be undone.");
		Build.Button(dialog.transform, "Confirm", popup.HitConfirm);
		Build.Button(dialog.transform, "Cancel", popup.HitCancel);
		popup.mainTransition = Build.Group(popupObject, Build.Transition(dialog, 0.2f));
		dialog.SetActive(false);
	}
}
