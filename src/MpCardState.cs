/// <summary>
/// Values of a community card animator's "CardState" integer.
/// </summary>
public enum MpCardState
{
	hide = 0,
	communityShow = 1,
	greyed1 = 2,
	highlight = 3,
}
