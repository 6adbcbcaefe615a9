using System;
using System.Collections.Generic;

/// <summary>
/// The pot of one hand: each seat's bets and evaluated hands, and the side pots.
/// </summary>
public class MpPot
{
	public Int64[] mPlayerBets;
	public string[] mPlayerIDs;
	public PokerEvalResult[][] mResults;

	public List<MpSidePot> mSidePots;
	/// <summary>
	/// Index of the side pot that takes the current bets.
	/// </summary>
	public int mSidePotIndex;
}
