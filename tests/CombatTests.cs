/*
 * Plays fights between granny for player one and daddy for player two, starting from
 * Game.k_toFight, and checks the printed lines. These cover movement, health bars, blocks, single
 * hits per attack, the special's charge and the return to CharacterSelect. Health is read from the
 * two-decimal fillAmount, so each hit shows as a fixed step, such as 0.90 after one kick.
 */
using System;
using System.Linq;
using Xunit;

public class CombatTests
{
	private static string Repeat(string input, int times)
	{
		return string.Concat(Enumerable.Repeat(input, times));
	}

	[Fact]
	public void KicksUntilADeathAnnounceTheWinnerAndCharacterSelectFollowsFiveSecondsAfterTheSound()
	{
		// Thirty frames of walking right move granny from -3 past -2.8. Ten kicks, each followed
		// by 30 idle frames, take daddy from 1.00 to 0 in steps of 0.10. The last 380 frames,
		// about 6.3 s, cover the 1 s victory clip and the 5 s wait.
		string[] lines = Game.Play(Game.k_toFight + "30 LeftJoystickX_P1=1\n10\n" + Repeat("B_P1\n30\n", 10) + "380\n");

		Assert.Contains("granny-walk", Game.First(lines, "x=-2.8"));
		Assert.Contains("daddy-hurt0 flipped", Game.First(lines, "PlayerTwoHealth=p2-green 0.90"));
		Assert.Contains("daddy-dead0 flipped x=4", Game.First(lines, "playing granny-victory"));
		Assert.Contains("VictoryMessage=p1-wins", Game.First(lines, "playing granny-victory"));
		string soundEnded = lines[Array.FindLastIndex(lines, line => line.Contains("playing granny-victory")) + 1];
		Assert.Contains("CharacterSelect", lines.Last());
		Assert.InRange(Game.TimeOf(lines.Last()) - Game.TimeOf(soundEnded), 5f, 5.1f);
	}

	[Fact]
	public void HealthBarsTurnYellowBelowSixtyPercentAndRedBelowAQuarter()
	{
		// Ten kicks by player two, each followed by 30 frames, step player one's health down by
		// 0.10 at a time. The bar is green at 0.60, yellow at 0.50 and 0.30, and red at 0.20.
		string[] lines = Game.Play(Game.k_toFight + Repeat("B_P2\n30\n", 10) + "70\n");
		string screen = string.Join("\n", lines);

		Assert.Contains("PlayerOneHealth=p1-green 0.60", screen);
		Assert.Contains("PlayerOneHealth=p1-yellow 0.50", screen);
		Assert.Contains("PlayerOneHealth=p1-yellow 0.30", screen);
		Assert.Contains("PlayerOneHealth=p1-red 0.20", screen);
		Assert.Contains("VictoryMessage=p2-wins", lines.Last());
	}

	[Fact]
	public void InputIsIgnoredWhileTheIntrosPlay()
	{
		string[] lines = Game.Play(Game.k_toSelection + "A_P1 A_P2\n10\nX_P1 X_P2\n10 LeftJoystickX_P1=1\n");

		Assert.DoesNotContain(lines, line => line.Contains("punch") || line.Contains("walk"));
	}

	[Fact]
	public void ABlockHalvesTheDamage()
	{
		// A kick that would take 0.10 takes 0.05 while the bumper is held, leaving 0.95.
		string[] lines = Game.Play(Game.k_toFight + "RightBumper_P2\nRightBumper_P2 B_P1\n30 RightBumper_P2\n");

		Assert.Contains("playing daddy-blocked", Game.First(lines, "PlayerTwoHealth=p2-green 0.95"));
		Assert.Contains("PlayerTwoHealth=p2-green 0.95", lines.Last());
	}

	[Fact]
	public void AnAttackHitsOnceHoweverLongItsContactFrameLasts()
	{
		string[] lines = Game.Play(Game.k_toFight + "X_P1\n30\n");

		// A single punch takes 0.07, whatever the length of the 30 frames that follow.
		Assert.Contains("PlayerTwoHealth=p2-green 0.93", lines.Last());
	}

	[Fact]
	public void TheSpecialWorksOnlyOnceFullyCharged()
	{
		string[] early = Game.Play(Game.k_toFight + "Y_P1\n30\n");
		// 5900 frames is about 98 s of charging; pressing early shows no special sprite.
		string[] charged = Game.Play(Game.k_toFight + "5900\nY_P1\n40\n");

		Assert.DoesNotContain(early, line => line.Contains("granny-special"));
		int special = Array.FindIndex(charged, line => line.Contains("granny-special0"));
		Assert.Contains("PlayerOneSpecial=granny-charged", charged[special - 1]);
		Assert.Contains("PlayerTwoHealth=p2-green 0.90", charged.Last());
	}
}
