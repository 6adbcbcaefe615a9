using UnityEngine;

/// <summary>
/// A person shown in the leaderboard, pals and gifts lists.
/// </summary>
public class PersonData
{
	public string mID;
	public string mName;
	public Sprite mProfileImg;
	public long mMoneyWon;
	public int mWins;
	public int mOnline;
}
