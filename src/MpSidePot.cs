using System;
using System.Collections.Generic;

/// <summary>
/// One side pot: the seats that contend for it and the money in it, gross and after rake.
/// </summary>
public class MpSidePot
{
	public List<int> mPlrs;
	public UInt64 mTotalPotAcc;
	public UInt64 mPotAccuMinusRake;
	public Int64 mPotRake;
	public UInt64 mFoldedPlrsAcc;
}
