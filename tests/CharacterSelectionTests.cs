/*
 * Drives the character-select screen with scripts that start from Game.k_toSelection, then checks
 * the stored PlayerPrefs choices and the printed lines. Cursor states are read from the GranSlot
 * part, the fourth space-separated field. Only changed pictures are printed, so the last lines
 * hold the latest changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterSelectionTests
{
	[Fact]
	public void BothChoicesAreStoredAndTheFightLoadsWithThoseFighters()
	{
		// One frame of stick input moves player one up to Daughter and player two left to Gran.
		// After both press A, two idle frames let CombatScene load with the fighters at -3 and 3.
		string[] lines = Game.Play(Game.k_toSelection + "LeftJoystickY_P1=1 LeftJoystickX_P2=-1\nA_P1 A_P2\n2\n");

		Assert.Equal("Daughter", PlayerPrefs.GetString("Player1"));
		Assert.Equal("Gran", PlayerPrefs.GetString("Player2"));
		Assert.Contains("CombatScene", lines.Last());
		Assert.Contains("girl-idle0 x=-3.0", lines.Last());
		Assert.Contains("granny-idle0 flipped x=3.0", lines.Last());
	}

	[Fact]
	public void BCancelsAConfirmationAndACanConfirmAgain()
	{
		string[] lines = Game.Play(Game.k_toSelection + "A_P1\nB_P1\nA_P1\n");

		// Each of the last three lines is one of the three presses: A confirms, B cancels, and A
		// confirms again.
		Assert.Equal(new[] { "playerOneSelected", "playerOneOver", "playerOneSelected" },
			lines.Skip(lines.Length - 3).Select(line => line.Split(' ')[3].Substring("GranSlot=".Length)));
	}

	[Fact]
	public void ASharedSlotShowsBothCursorsAndWhoHasChosen()
	{
		string[] lines = Game.Play(Game.k_toSelection + "LeftJoystickX_P2=-1\nA_P2\nB_P2\nA_P1\nA_P2\n");

		Assert.Equal(new[] { "playerOneOverTwoOver", "playerOneOverTwoSelected", "playerOneOverTwoOver", "playerTwoOverOneSelected", "playerOneSelectedTwoSelected" },
			lines.Skip(lines.Length - 5).Select(line => line.Split(' ')[3].Substring("GranSlot=".Length)));
	}

	[Fact]
	public void ACursorWaitsAFifthOfASecondBeforeItsNextMove()
	{
		// 30 held frames is half a second. A 0.2 s wait is 12 frames, and the upper bound of 0.24
		// s allows up to 14.4 frames.
		string[] lines = Game.Play(Game.k_toSelection + "30 LeftJoystickY_P1=1\n");

		string[] moves = lines.Where(line => line.Contains("CharacterSelect")).ToArray();
		Assert.Contains("DaughterSlot=playerOneOver", moves[1]);
		Assert.Contains("GranSlot=playerOneOver", moves[2]);
		Assert.InRange(Game.TimeOf(moves[2]) - Game.TimeOf(moves[1]), 0.2f, 0.24f);
	}
}
