using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays an input script through the start's own loop, from the title screen, and reads its screen.
/// </summary>
internal static class Game
{
	// Player one's A on the title screen, then the start sound, then CharacterSelect.
	public const string k_toSelection = "A_P1\n70\n";

	// Player one on Gran and player two on Dad, then both intros.
	public const string k_toFight = k_toSelection + "A_P1 A_P2\n125\n";

	public static string[] Play(string script)
	{
		StringWriter screen = new StringWriter();
		// A first frame with nothing held, so that no button stays held from the run before.
		Program.Run(new StringReader("\n" + script), screen);
		return screen.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}

	public static float TimeOf(string line)
	{
		return float.Parse(line.Split(' ')[0], CultureInfo.InvariantCulture);
	}

	public static string First(string[] lines, string shown)
	{
		return lines.First(line => line.Contains(shown));
	}
}
