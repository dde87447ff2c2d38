// The "Game" scene: the chest screen and the furnace panel.
using UnityEngine;

public static partial class Scenes
{
	static void BuildChestsAndFurnace()
	{
	}
}
