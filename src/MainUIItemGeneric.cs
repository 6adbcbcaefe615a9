/*
 * Per-row data holder; leaderboard rows put the person id in mTargetID.
 */
using UnityEngine;

public class MainUIItemGeneric : MonoBehaviour {
	
	public Sprite mImg;
	public string mText;
	public string mID;
	public string mTargetID;
	public int mData1;
	public int mData2;
	public int mData3;

}
