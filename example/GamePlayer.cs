// The "Game" scene: the player with its motor, camera and tools.
using System.Globalization;
using UnityEngine;
using Moving;
using Braroria;
using Braroria.Screens;

public static partial class Scenes
{
	static void BuildPlayer()
	{
		GameObject body = Build.Obj("Player", null, typeof(CharacterController));
		body.layer = LayerMask.NameToLayer("Player");
		CharacterMotor motor = body.AddComponent<CharacterMotor>();
		motor.controller = body.GetComponent<CharacterController>();
		// Narrower than a block, so the player fits down a one-block hole.
		motor.controller.radius = 0.4f;
		// The player starts the motor once the world is ready.
		motor.enabled = false;
		body.AddComponent<FPSInputController>().motor = motor;
		MouseLook yaw = body.AddComponent<MouseLook>();

		GameObject view = Build.Obj("Main Camera", body.transform, typeof(Camera));
		view.tag = "MainCamera";
		view.transform.localPosition = new Vector3(0, 0.6f, 0);
		MouseLook pitch = view.AddComponent<MouseLook>();
		pitch.axis = MouseLook.Axes.MouseY;

		Player player = Build.Add<Player>(body);
		player.motor = motor;
		player.mouseInput = new MouseLook[] { yaw, pitch };
		// Unity's serializer gives a serialisable field an instance even when it is hidden.
		player.currentTool = new Tools();
		player.toolPosition = Build.Obj("ToolPosition", view.transform).transform;
		player.toolAnimation = player.toolPosition.gameObject.AddComponent<Animator>();

		GameObject held = Build.Obj("HeldBlock", view.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(SpriteRenderer));
		held.layer = LayerMask.NameToLayer("CarriedItem");
		held.GetComponent<MeshRenderer>().materials = new Material[] { new Material() };
		player.blockAnimation = held.AddComponent<Animator>();
		player.currentBlockVisuals = held.AddComponent<Item>();
		BlockRenderer renderer = held.AddComponent<BlockRenderer>();
		renderer.meshFilter = held.GetComponent<MeshFilter>();
		renderer.meshRenderer = held.GetComponent<MeshRenderer>();
		renderer.spriteRenderer = held.GetComponent<SpriteRenderer>();
		player.currentBlockVisuals.blockRenderer = renderer;
		held.SetActive(false);

		ScreenText.status = PlayerStatus;
	}

	// The player's place, facing and bars, and the block under the crosshair within the game's reach.
	static string PlayerStatus()
	{
		Player player = Player.Instance;
		if (player == null || HUDScreen.Instance == null)
			return "";
		BlockInfo block = BlockEvents.Instance.GetTarget(false);
		string target = block == null ? "none" : block.GetBlockTypeSimple() + " at " + block.GetPosition();
		return string.Format(CultureInfo.InvariantCulture,
			"player: {0} facing {1} yaw {2:0} spawned {3} chunks loaded {11} cursor {12}\nhealth {4:0.##} armour {5:0.##} hunger {6:0.##}\nselected slot {7} held {8}\ncompass {9:0}\nlooking at: {10}\n",
			player.transform.position, player.GetDirectionFacing(false), player.transform.eulerAngles.y, player.enabled,
			HUDScreen.Instance.healthBar.CurrentValue, HUDScreen.Instance.armourBar.CurrentValue, HUDScreen.Instance.hungerBar.CurrentValue,
			HUDScreen.Instance.selectedObject + 1, player.currentTool == null ? "nothing" : player.currentTool.type.ToString(),
			Compass.Instance == null ? 0 : Compass.Instance.needleImage.eulerAngles.z, target, ChunkManager.Instance.totalChunksInWorld, Cursor.lockState);
	}
}
