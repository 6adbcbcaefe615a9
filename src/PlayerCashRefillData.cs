/// <summary>
/// A rebuy offer to one seat: the cash range it may buy back in with and its total cash.
/// </summary>
public class PlayerCashRefillData
{
	public long mMaxCash;
	public long mMinCash;
	public long mTotalCash;
	public short mPlayerType;
	public string mPlayerID;
}
