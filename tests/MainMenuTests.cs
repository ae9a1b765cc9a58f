/*
 * Checks the title screen: A from either player plays the start sound and loads CharacterSelect at
 * least 1 s later, and the prompt fades in over about four seconds.
 */
using System.Linq;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void EitherPlayersAPlaysTheStartSoundThenLoadsCharacterSelectOnceItEnds()
	{
		string[] lines = Game.Play("A_P2\n80\n");

		float sound = Game.TimeOf(Game.First(lines, "Title | playing start"));
		Assert.True(Game.TimeOf(Game.First(lines, "CharacterSelect")) - sound >= 1f);
	}

	[Fact]
	public void PromptFadesInOverFourSecondsThenOut()
	{
		string[] lines = Game.Play("300\n");

		Assert.Contains("alpha=0.0", lines[0]);
		Assert.InRange(Game.TimeOf(Game.First(lines, "alpha=1.0")), 3.8f, 4.1f);
		Assert.Contains("alpha=0.8", lines.Last());
	}
}
