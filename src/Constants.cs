/// <summary>
/// Character selection names that CombatGameManager matches against each player's saved PlayerPrefs
/// choice.
/// </summary>
public static class Constants
{
    public const string k_granSelectionString = "Gran";
    public const string k_dadSelectionString = "Dad";
    public const string k_daughterSelectionString = "Daughter";
    public const string k_dogSelectionString = "Dog";
}
