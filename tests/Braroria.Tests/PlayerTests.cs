/*
 * Checks the player in play by driving the game with Play's scripted commands, such as "axis",
 * "hold", "key", "click", "wait" and "show", and then reading the Player, HUDScreen, ChunkManager
 * and other singletons. Each test starts the host and enters a new world, usually through
 * EnterAndSettle, so the status bars have finished filling before anything is measured. Input is
 * held by setting an axis or key, time passes with "wait", and the input is then set back to zero
 * so the next step starts at rest. The "show" command returns a text dump of the scene, and tests
 * search that dump for object paths and values.
 */
using System;
using System.IO;
using UnityEngine;
using Braroria;
using Braroria.Screens;
using Xunit;

public class PlayerTests
{
	/// <summary>
	/// Player.Instance is read on every access, so after Worlds.PlayAgain the tests reach the new
	/// player rather than the old one.
	/// </summary>
	static Player player { get { return Player.Instance; } }

	// Lets the bars finish their intro.
	static void EnterAndSettle()
	{
		Play.Start();
		Worlds.EnterNew();
		// 1.2 seconds is the same wait after which TheBarsFillInOverTheIntro finds all three bars
		// at 10.
		Play.Run("wait 1.2");
	}

	[Fact]
	public void WalkingJumpingLookingAndFallingMoveThePlayer()
	{
		EnterAndSettle();
		Vector3 start = player.transform.position;
		Play.Run("axis Vertical 1", "wait 0.3", "axis Vertical 0", "wait 0.5");
		// 0.3 s of forward input, then 0.5 s to stop, must carry the player more than one unit
		// along +z and leave it standing on the ground.
		Assert.True(player.transform.position.z > start.z + 1);
		Assert.True(player.motor.grounded);

		// Flying keeps rising while Jump is held, past the 1.2 that a plain jump reaches.
		float ground = player.transform.position.y;
		Play.Run("hold Jump", "wait 0.3", "release Jump");
		Assert.True(player.transform.position.y > ground + 1.6f);
		Play.Run("wait 1.5");
		// After 1.5 s without Jump the player is back at the starting height, compared to one
		// decimal place.
		Assert.Equal(ground, player.transform.position.y, 1);

		Play.Run("axis \"Mouse X\" 2", "wait 0.1", "axis \"Mouse X\" 0");
		// Holding Mouse X at 2 for 0.1 s must turn the yaw to more than 5 degrees.
		Assert.True(player.transform.eulerAngles.y > 5);

		// A fall of twenty blocks costs health, and the bar shows it.
		player.transform.position += new Vector3(0, 20, 0);
		// 2.5 seconds lets the twenty-block drop finish and land before the dump is taken.
		string screen = Play.Run("wait 2.5", "show");
		Assert.True(HUDScreen.Instance.healthBar.CurrentValue < 10);
		// The dump prints health with up to two decimals in the invariant culture and then a
		// space, so the expected text is built the same way.
		Assert.Contains("health " + HUDScreen.Instance.healthBar.CurrentValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " ", screen);
		Assert.Equal(ground, player.transform.position.y, 1);

		// Beside a ladder, forward climbs it; here in the next chunk east.
		player.transform.position += new Vector3(16, 10, 0);
		// The player is lifted 10 units as well, so this wait lets it land before its height is
		// read.
		Play.Run("wait 1.5");
		ground = player.transform.position.y;
		Vector3 feet = player.transform.position;
		Chunk chunk = ChunkManager.Instance.GetPlayersChunk();
		// Four ladder blocks are stacked from foot height in the column one unit along +x; world
		// coordinates become chunk-local by subtracting the chunk's index.
		for (int y = 0; y < 4; y++)
			chunk.SetBlock((int)feet.x + 1 - chunk.indexX, (int)feet.y + y - chunk.indexY, (int)feet.z - chunk.indexZ, BlockType.WoodenLadder, true, true, true, false);
		Play.Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
		Assert.True(player.transform.position.y > ground + 1);

		// Falling out of the world puts the player back on the ground.
		player.transform.position = new Vector3(feet.x - 1, -5, feet.z);
		// Half a second is enough for the player to be placed back at the height recorded before
		// the climb, checked to whole units.
		Play.Run("wait 0.5");
		Assert.Equal(ground, player.transform.position.y, 0);
	}

	[Fact]
	public void FallDamageGrowsWithTheLandingSpeedBetweenItsLimits()
	{
		EnterAndSettle();
		// With the motor off, nothing changes the velocity or moves the player between the
		// simulated landings.
		player.motor.enabled = false;
		ControllerColliderHit hit = new ControllerColliderHit();
		// The hit's moveDirection is set through reflection, because the property cannot be
		// assigned directly.
		typeof(ControllerColliderHit).GetProperty("moveDirection").SetValue(hit, Vector3.down);

		// Slower than -12 costs nothing; -21 is halfway to -30, so half way from 5 to 60; past -30 costs 60.
		float[] speeds = { -11, -21, -40 };
		// Damage adds up over the loop: -11 costs nothing and leaves 10; -21 costs 32.5, which
		// lowers the bar by 3.25 to 6.75; -40 costs 60, which lowers it by 6 to 0.75. One bar unit
		// is therefore ten health.
		float[] bars = { 10, 6.75f, 0.75f };
		for (int i = 0; i < speeds.Length; i++)
		{
			player.motor.movement.velocity = new Vector3(0, speeds[i], 0);
			// SendMessage calls the player's OnControllerColliderHit, as the character controller
			// does on contact.
			player.gameObject.SendMessage("OnControllerColliderHit", hit);
			Assert.Equal(bars[i], HUDScreen.Instance.healthBar.CurrentValue, 3);
		}
	}

	[Fact]
	public void TheBarsFillInOverTheIntro()
	{
		Play.Start();
		Worlds.EnterNew();
		float early = HUDScreen.Instance.healthBar.CurrentValue;
		// Right after entering, before any wait, health has only partly filled in.
		Assert.True(early > 0 && early < 10);
		Play.Run("wait 1.2");
		Assert.Equal(10, HUDScreen.Instance.healthBar.CurrentValue);
		Assert.Equal(10, HUDScreen.Instance.armourBar.CurrentValue);
		Assert.Equal(10, HUDScreen.Instance.hungerBar.CurrentValue);
	}

	[Fact]
	public void TheScrollWheelAndNumberKeysSelectTheQuickbarSlot()
	{
		EnterAndSettle();
		HUDScreen hud = HUDScreen.Instance;
		Play.Run("key Alpha3");
		// Alpha3 selects index 2, because slot indices count from zero.
		Assert.Equal(2, hud.selectedObject);
		Assert.Equal(hud.quickbarSlots[2].transform.position, hud.selector.position);
		// In a fresh world the slot selected here gives the tool type None.
		Assert.Equal(ToolType.None, player.currentTool.type);

		// Scrolling wraps around both ends of the bar.
		hud.selectedObject = 0;
		Play.Run("axis \"Mouse ScrollWheel\" 1", "wait 0.03", "axis \"Mouse ScrollWheel\" 0");
		// One scroll step up from index 0 goes to index 8, the last slot, and one step down from 8
		// comes back to 0.
		Assert.Equal(8, hud.selectedObject);
		Play.Run("axis \"Mouse ScrollWheel\" -1", "wait 0.03", "axis \"Mouse ScrollWheel\" 0");
		Assert.Equal(0, hud.selectedObject);
	}

	[Fact]
	public void TheFacingIsTheCompassSideNearestTheView()
	{
		EnterAndSettle();
		player.transform.rotation = Quaternion.Euler(0, 0, 0);
		Play.Run("wait 0.03");
		// Yaw 0 looks along +z, which is reported as Front when the placing flag is false.
		Assert.Equal(Direction.Front, player.GetDirectionFacing(false));
		// Blocks placed face the player, so the view along z is turned round.
		Assert.Equal(Direction.Back, player.GetDirectionFacing(true));

		player.transform.rotation = Quaternion.Euler(0, 180, 0);
		Play.Run("wait 0.03");
		Assert.Equal(Direction.Back, player.GetDirectionFacing(false));
		Assert.Equal(Direction.Front, player.GetDirectionFacing(true));

		player.transform.rotation = Quaternion.Euler(0, 80, 0);
		Play.Run("wait 0.03");
		// 80 degrees is nearer 90 than 0, so the view counts as along +x; turned round for placing
		// a block, that side is Left.
		Assert.Equal(Direction.Left, player.GetDirectionFacing(true));
	}

	[Fact]
	public void QuittingAndPlayingAgainRestoresThePlayer()
	{
		EnterAndSettle();
		// Moving and turning together changes both the position and the facing away from the spawn
		// values.
		Play.Run("axis Vertical 1", "axis \"Mouse X\" 3", "wait 0.3", "axis Vertical 0", "axis \"Mouse X\" 0", "wait 0.5");
		player.UpdateHealth(-20);
		player.UpdateArmour(-30);
		// These amounts should show as bars of 8, 7 and 6, one bar unit for every ten points lost.
		player.UpdateHunger(-40);
		Vector3 position = player.transform.position;
		Vector3 forward = player.transform.forward;
		Worlds.PlayAgain();
		Play.Run("wait 1.2");
		// After a quit and a restart the position must come back within 0.1 units and the facing
		// within one degree.
		Assert.True(Vector3.Distance(position, player.transform.position) < 0.1f);
		Assert.True(Vector3.Angle(forward, player.transform.forward) < 1);
		Assert.Equal(8, HUDScreen.Instance.healthBar.CurrentValue, 3);
		Assert.Equal(7, HUDScreen.Instance.armourBar.CurrentValue, 3);
		Assert.Equal(6, HUDScreen.Instance.hungerBar.CurrentValue, 3);
	}

	[Fact]
	public void InGameKeysAndWidgetsWork()
	{
		EnterAndSettle();
		// The cursor is unlocked first, so the check shows that F is what locks it.
		Cursor.lockState = CursorLockMode.None;
		Assert.Contains(" cursor Locked\n", Play.Run("key F", "show"));
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

		Assert.DoesNotContain("Canvas/HUD", Play.Run("key K", "show"));
		// The first K hides the HUD and the second K shows it again.
		Assert.Contains("Canvas/HUD/Panel/Options", Play.Run("key K", "show"));

		Play.Run("axis \"Mouse X\" 2", "wait 0.2", "axis \"Mouse X\" 0", "wait 0.03");
		// The compass needle's z rotation tracks the player's yaw, to one decimal place.
		Assert.Equal(player.transform.eulerAngles.y, Compass.Instance.needleImage.eulerAngles.z, 1);

		// The options from the HUD change the view distance in play and return to the game.
		string screen = Play.Run("click HUD/Panel/Options", "wait 0.4", "show");
		Assert.Contains("Canvas/Options/MainButtons/Close", screen);
		Assert.DoesNotContain("Canvas/HUD/Panel", screen);
		// While the options screen is open, clicking on blocks is turned off.
		Assert.True(BlockEvents.clickingDisabled);
		Play.Run("click Options/MainButtons/Video", "wait 0.3", "click Options/VideoOptions/Plus", "click Options/VideoOptions/Back", "wait 0.3",
			"click Options/MainButtons/Close", "wait 1");
		Assert.Equal(UIManager.State.Playing, UIManager.Instance.state);
		Assert.False(BlockEvents.clickingDisabled);
		// One Plus raises the view distance from 2 to 3, and the value is saved under this key.
		Assert.Equal(3, PlayerPrefs.GetInt("BraroriaChunkRange"));
		// Range r loads (2r+1)² columns of two layers each, so 3 gives 7 × 7 × 2 = 98, just as 2
		// gives the 50 seen when entering.
		Assert.Equal(98, ChunkManager.Instance.totalChunksInWorld);
		screen = Play.Run("show");
		Assert.Contains("Canvas/HUD/Panel/Options", screen);
		Assert.DoesNotContain("Canvas/Options", screen);

		// Walking away from an open menu closes it.
		Play.Run("click HUD/Panel/Options", "wait 0.4", "axis Vertical 1", "wait 0.2", "axis Vertical 0", "wait 0.5");
		Assert.Equal(UIManager.State.Playing, UIManager.Instance.state);
		Assert.DoesNotContain("Canvas/Options", Play.Run("show"));
	}

	[Fact]
	public void DebugAidsShowTheirValues()
	{
		EnterAndSettle();
		StringWriter console = new StringWriter();
		TextWriter previous = Console.Error;
		// Standard error is captured so the output of the debug keys can be checked; the finally
		// block puts the old writer back even if Run throws.
		Console.SetError(console);
		try
		{
			Play.Run("key X", "key KeypadPlus");
		}
		finally
		{
			Console.SetError(previous);
		}
		Assert.Contains("Block Count:" + ChunkMeshCreator.blockCount, console.ToString());
		// KeypadPlus sets the motor's maximum forward speed to 7 and prints the new value.
		Assert.Contains("New Max Speed: 7", console.ToString());
		Assert.Equal(7, player.motor.movement.maxForwardSpeed);

		DebugHelper.Instance.PlaceText(new Vector3(1.2f, 2, 3), "first");
		DebugHelper.Instance.PlaceText(new Vector3(1.7f, 2, 3), "second");
		string screen = Play.Run("show");
		Assert.Contains("Debug/DebugText(Clone): \"second\"", screen);
		// Of two texts placed half a unit apart, only the later one appears in the dump.
		Assert.DoesNotContain("first", screen);
		Assert.Contains(" fps)", screen);
	}
}
