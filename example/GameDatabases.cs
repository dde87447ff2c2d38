// The "Game" scene: the block, item, tool and sound databases and the block events.
using UnityEngine;

public static partial class Scenes
{
	static void BuildDatabases()
	{
	}
}
