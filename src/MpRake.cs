using System;

/// <summary>
/// Rake accounting of one hand, per seat and in total; NetGameRoom.SendRakeToServer reports it.
/// </summary>
public class MpRake
{
	public Int64[] mPlayerMatchedBets;
	public Int64[] mPlayerPotWins;
	public string[] mPlayerIDs;
	public Int64[] mPlrRakes;

	public short mPreflop;
	public short mGameType;

	public long mRakeMax;
	public double mRakePercent;
	public long mTotalRakeUncap;
	public long mTotalRake;
	public long mTotalMatched;

	/// <summary>
	/// Per-family extra data; MpTeenPattiJSONData for the Teen Patti games.
	/// </summary>
	public object mGameSpecificData;
}
