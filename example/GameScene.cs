// The "Game" scene: the world, the player and the screens made of the project's components, wired as the inspector would wire them.
using UnityEngine;

public static partial class Scenes
{
	// Shared by the parts of the game scene.
	static Transform canvas;
	static Transform prefabs;

	static void BuildGame()
	{
		prefabs = Build.Prefabs();
		canvas = Build.UI("Canvas", null).transform;
		canvas.gameObject.AddComponent<Canvas>();
		// Start runs in creation order: the databases come before the screens, and the screens before the player.
		BuildDatabases();
		BuildWorld();
		BuildHud();
		BuildInventory();
		BuildChestsAndFurnace();
		BuildPlayer();
	}
}
