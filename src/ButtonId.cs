/// <summary>
/// Buttons of the settings screen, as their OnButtonPress(int) ids.
/// </summary>
public enum ButtonId
{
	Reset,
	HandRankings,
	Credits,
	TermsOfUse,
	HelpInterface,
	HelpGames,
	HelpNext,
	HelpPrev,
	BackToMainUI,
	Disclaimer,
	AutoRefill,
}
