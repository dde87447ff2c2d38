/*
 * Checks the title scene by driving it with Play commands and searching the "show" dump for menu
 * paths and values. Several tests first write saved values through Saving or Statistics and then
 * call Play.Restart, so the title reads them as it would on a fresh launch. Slot buttons are named
 * Slot(Clone)#n and count from 1, while save file numbers and their keys count from 0.
 */
using System;
using System.IO;
using Braroria;
using UnityEngine;
using Xunit;

public class TitleTests
{
	// The menu shows at start; Quit asks through the rate panel, Rate opens the store, Quit ends.
	[Fact]
	public void TitleMenuAsksBeforeQuitting()
	{
		Play.Start();
		Assert.Contains("MainMenu/Buttons/SinglePlayer: [button]", Play.Run("show"));
		Assert.DoesNotContain("QuitPanel", Play.Run("show"));
		Play.Run("click MainMenu/Buttons/Quit");
		Assert.Contains("MainMenu/QuitPanel/Rate: [button]", Play.Run("show"));
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		// Standard output is captured to catch the "Open URL" line printed when Rate is clicked;
		// the old writer is put back right after the click.
		Console.SetOut(printed);
		Play.Run("click MainMenu/QuitPanel/Rate");
		Console.SetOut(console);
		Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", printed.ToString());
		// Rate opens the store page without ending the program.
		Assert.False(Host.quitRequested);
		Play.Run("click MainMenu/QuitPanel/Quit");
		Assert.True(Host.quitRequested);
	}

	// Empty slots offer a new world; a played slot shows its last play time.
	[Fact]
	public void WorldSelectListsTheSlots()
	{
		Play.Start();
		// The play time for save file 1 is what makes slot #2 show as full.
		Saving.SetLong("lastPlayTime1", new DateTime(2024, 3, 5, 9, 7, 0).Ticks);
		Play.Restart();
		string screen = Play.Run("click SinglePlayer", "show");
		Assert.Contains("Slot(Clone)#1/Empty/New: [button]", screen);
		// The last play time is shown as day/month/year followed by 24-hour hours and minutes.
		Assert.Contains("Slot(Clone)#2/Full/LastPlayed: \"5/3/2024 09:07\"", screen);
		Assert.Contains("Slot(Clone)#2/Number: \"2\"", screen);
		Assert.Contains("Slot(Clone)#3/Empty/New: [button]", screen);
		Play.Run("click WorldSelect/Close");
		Assert.Contains("MainMenu/Buttons/SinglePlayer", Play.Run("show"));
	}

	// A typed world name is shown the next time.
	[Fact]
	public void RenamedWorldKeepsItsName()
	{
		Play.Start();
		// A recorded play time for save file 0 makes slot #1 full, so it has a Name field to type
		// into.
		Saving.SetLong("lastPlayTime0", DateTime.Now.Ticks);
		Play.Restart();
		Play.Run("click SinglePlayer", "type Slot(Clone)#1/Full/Name \"My World\"");
		// After the restart the name has to come from saved data, not from the field that was
		// typed into.
		Play.Restart();
		Assert.Contains("Slot(Clone)#1/Full/Name: [input \"My World\"]", Play.Run("click SinglePlayer", "show"));
	}

	// Play records the time, selects the slot and loads the game scene.
	[Fact]
	public void PlayLoadsTheGameForTheSlot()
	{
		Play.Start();
		// The slot number is cleared to -1 first, so the assertion proves the click set it; slot
		// #2 maps to 1.
		Saving.SaveFileNumber = -1;
		Play.Run("click SinglePlayer", "click Slot(Clone)#2/Empty/New");
		Assert.Equal(1, Saving.SaveFileNumber);
		// The play time is saved under a key ending in _lowBits.
		Assert.True(PlayerPrefs.HasKey("lastPlayTime1_lowBits"));
		string screen = Play.Run("show");
		Assert.DoesNotContain("MainMenu", screen);
		Assert.Contains("Canvas/LoadingWorld", screen);
		// The slot is cleared again so later tests do not start with it selected.
		Saving.SaveFileNumber = -1;
	}

	// Delete asks; Cancel keeps the world, Confirm removes its keys and folder.
	[Fact]
	public void DeleteWorldAsksThenRemovesItsData()
	{
		Play.Start();
		Saving.SaveFileNumber = 0;
		Saving.SetInt("worldSeed", 5);
		Saving.SetLong("lastPlayTime0", DateTime.Now.Ticks);
		// While SaveFileNumber is 0, Saving writes keys with a world0_ prefix, which is checked at
		// the end; -1 then stops the writes from going to a slot.
		Saving.SaveFileNumber = -1;
		string folder = Path.Combine(Play.dataFolder, "world0");
		Directory.CreateDirectory(folder);
		// An empty region file makes the world folder exist, so its removal can be checked.
		File.WriteAllText(Path.Combine(folder, "region0,0,0.lcd"), "");
		Play.Restart();
		Play.Run("click SinglePlayer", "click Slot(Clone)#1/Full/Delete");
		Assert.Contains("ConfirmPopUp/Dialog/Confirm: [button]", Play.Run("show"));
		Play.Run("click ConfirmPopUp/Dialog/Cancel", "wait 0.5");
		string screen = Play.Run("show");
		Assert.DoesNotContain("ConfirmPopUp/Dialog", screen);
		Assert.Contains("Slot(Clone)#1/Full/Play", screen);
		Play.Run("click Slot(Clone)#1/Full/Delete", "click ConfirmPopUp/Dialog/Confirm");
		Assert.Contains("Slot(Clone)#1/Empty/New", Play.Run("show"));
		Assert.False(PlayerPrefs.HasKey("world0_worldSeed"));
		Assert.False(Directory.Exists(folder));
	}

	// View distance within 2..20, kept across runs; video panel, save and close.
	[Fact]
	public void OptionsKeepViewDistanceInRange()
	{
		Play.Start();
		Play.Run("click Options", "click Options/MainButtons/Video", "click Minus");
		// A single Minus from the start shows 2, the lowest view distance.
		Assert.Contains("VideoOptions/ViewDistance: \"2\"", Play.Run("show"));
		Assert.DoesNotContain("MainButtons/Video", Play.Run("wait 0.5", "show"));
		// Twenty Plus clicks from 2 would pass 20, yet the display stops at 20.
		for (int i = 0; i < 20; i++)
			Play.Run("click Plus");
		Assert.Contains("VideoOptions/ViewDistance: \"20\"", Play.Run("show"));
		// One Minus leaves 19, and Save stores it; after the restart the display still shows 19.
		Play.Run("click Minus", "click VideoOptions/Back", "wait 0.5", "click Options/MainButtons/Save");
		Play.Run("click Options/MainButtons/Close", "wait 0.5");
		Assert.Contains("MainMenu/Buttons/Options", Play.Run("show"));
		Assert.DoesNotContain("Options/MainButtons", Play.Run("show"));
		Play.Restart();
		Assert.Contains("VideoOptions/ViewDistance: \"19\"", Play.Run("click Options", "click Options/MainButtons/Video", "show"));
	}

	// The stats list shows what play recorded in an earlier run.
	[Fact]
	public void StatsShowRecordedCounts()
	{
		Play.Start();
		Statistics.blocksPlaced++;
		// The counter is raised twice before the restart, so the stats screen has to read the
		// saved count.
		Statistics.blocksPlaced++;
		Play.Restart();
		string screen = Play.Run("click Stats", "show");
		Assert.Contains("Row(Clone)#4/Title: \"Blocks Placed\"", screen);
		Assert.Contains("Row(Clone)#4/Count: \"2\"", screen);
		// Row #3 is never raised, so it shows 0.
		Assert.Contains("Row(Clone)#3/Count: \"0\"", screen);
		Play.Run("click Stats/Close");
		Assert.DoesNotContain("Row(Clone)", Play.Run("show"));
		Assert.Contains("MainMenu/Buttons/Stats", Play.Run("show"));
	}

	// The multiplayer and player screens open and close back to the menu.
	[Fact]
	public void MultiplayerAndPlayerScreensOpenAndClose()
	{
		Play.Start();
		foreach (string screen in new[] { "Multiplayer", "PlayerScreen" })
		{
			// The button for the player screen is named "Player", while the screen itself is named
			// PlayerScreen.
			Play.Run("click MainMenu/Buttons/" + (screen == "Multiplayer" ? screen : "Player"));
			Assert.Contains(screen + "/Close: [button]", Play.Run("show"));
			Assert.DoesNotContain("MainMenu/Buttons", Play.Run("show"));
			Play.Run("click " + screen + "/Close", "wait 0.5");
			Assert.DoesNotContain(screen + "/Close", Play.Run("show"));
			Assert.Contains("MainMenu/Buttons", Play.Run("show"));
		}
	}
}
