/// <summary>
/// A bot's playing style, fixed when the bot is created.
/// </summary>
public enum BotPersonality
{
	Aggressive,
	Balanced,
	Cautious,
	Gambler,
	Novice,
}
