/// <summary>
/// A bot's chosen move: an MpBetType code and, for raises, a scale of the minimum raise.
/// </summary>
public class BotMove
{
	public short mMoveType;
	public short mBetScale;
}
