/// <summary>
/// How a joker-generating card makes jokers (GenTeenPattiEval.GetJokers).
/// </summary>
public enum TpJokerTypes
{
	Fixed,
	Alter,
	Litti,
}
