// The "Game" scene: the HUD, UI states, loading overlay and in-game options.
using UnityEngine;

public static partial class Scenes
{
	static void BuildHud()
	{
	}
}
