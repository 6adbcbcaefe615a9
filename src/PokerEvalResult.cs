/// <summary>
/// An evaluated hand: its rank type, a score that orders hands (higher wins) and the cards that
/// make it.
/// </summary>
public struct PokerEvalResult
{
	public short mHandType;
	public ulong mHandScore;
	public MpPlayingCard[] mBestHand;
}
