// The "Game" scene: the world: chunk manager, regions, game data, settings and the chunk prefab.
using UnityEngine;

public static partial class Scenes
{
	static void BuildWorld()
	{
	}
}
