// The "Game" scene: the inventory and crafting panels.
using UnityEngine;

public static partial class Scenes
{
	static void BuildInventory()
	{
	}
}
