// The "Game" scene: the player with its motor, camera and tools.
using UnityEngine;

public static partial class Scenes
{
	static void BuildPlayer()
	{
	}
}
