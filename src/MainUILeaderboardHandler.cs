/*
 * Shows a leaderboard as a scrolling list of prefab rows fed by randomly generated player records.
 * UpdateDataGlobal or UpdateDataLocal clears the rows and queued records and schedules a fresh
 * random batch. Update generates one record every 0.1 to 0.3 s into mDataList and, on a separate
 * tick of just over 0.1 s, turns the oldest queued record into a row. The ranking mode set by
 * RankingModeToggled decides which generated value falls with row position, and toggling it
 * rebuilds the current view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainUILeaderboardHandler : MonoBehaviour {
	public GameObject LeaderboardContainer;
	public GameObject LeaderboardScrollbar;
	public enum Mode{GlobalScores,LocalScores};
	public enum RankMode{RankTotalMoney,RankTotalWins,RankTotalMoneyWon,RankWinPercent};
	public GameObject PrefabBoardEntry;
	public GameObject LangManagerObj;
	/// <summary>
	/// Row spacing, 100; the row placed at counter n sits at y = -n * 100.
	/// </summary>
	private int mItemHeight;
	private	List<PersonData> mDataList;
	/// <summary>
	/// Rows shown since the last reset. The count sets each row's position and serial text, and in
	/// ranked modes the generated value.
	/// </summary>
	private int mScrollItemCounter;
	private float mAddTimer;
	private int mTmpItems;
	private float mTmpItemAddCounter;
	
	private Mode mLeaderboardMode;
	private RankMode mRankMode;

	
	void Start () {
		mLeaderboardMode = Mode.GlobalScores;
		mRankMode = RankMode.RankTotalMoney;
		mAddTimer = 0;
		mDataList = new List<PersonData>();
		mItemHeight = 100;
		mScrollItemCounter = 0;
	}

	void Update () 
	{
		mAddTimer += Time.deltaTime;
		if(mAddTimer > 0.1f)
		{
			mAddTimer = 0;
			if(mDataList.Count > 0)
			{
				AddEntryToLeaderboardDisplay();
			}
		}
		
		if(mTmpItems > 0)
		{
			mTmpItemAddCounter -= Time.deltaTime;
			if(mTmpItemAddCounter <= 0)
			{
				mTmpItems --;
				mTmpItemAddCounter = Random.Range(0.1f,0.3f);
				AddItemRandom();
			}
		}
	}

	public void UpdateDataGlobal()
	{
		mLeaderboardMode = Mode.GlobalScores;
		
		//first clear old
		foreach(Transform child in LeaderboardContainer.transform) 
		{
			Destroy(child.gameObject);
		}
		
		// Gives 1 to 49 entries. Rows still waiting in mDataList from an earlier batch go.
		mDataList.Clear();
		mTmpItems = Random.Range(1,50);
		mTmpItemAddCounter = Random.Range(0.1f,0.3f);
		
		mScrollItemCounter = 0;
	}

	/// <summary>
	/// Same reset as UpdateDataGlobal, but records LocalScores; the generated data is the same in
	/// both modes.
	/// </summary>
	public void UpdateDataLocal()
	{
		mLeaderboardMode = Mode.LocalScores;
		foreach(Transform child in LeaderboardContainer.transform) 
		{
			Destroy(child.gameObject);
		}
		
		mDataList.Clear();
		mTmpItems = Random.Range(1,50);
		mTmpItemAddCounter = Random.Range(0.1f,0.3f);
		
		mScrollItemCounter = 0;
	}

	/// <summary>
	/// Casts the int straight to RankMode (0 money, 1 wins, 2 money won, 3 win percent). It then
	/// reloads whichever board mode is current, discarding rows and queued records.
	/// </summary>
	public void RankingModeToggled(int pNewMode)
	{
		mRankMode = (RankMode)pNewMode;
		
		if(mLeaderboardMode == Mode.GlobalScores)
		{
			UpdateDataGlobal();
		}
		else if(mLeaderboardMode == Mode.LocalScores)
		{
			UpdateDataLocal();
		}
	}
	
	//do not call this directly
	private void AddEntryToLeaderboardDisplay()
	{
		if(mDataList.Count <= 0)
			return;
		PersonData persondata = mDataList[0];
		mDataList.RemoveAt(0);
		
		GameObject popup = (GameObject)Instantiate(PrefabBoardEntry, LeaderboardContainer.transform.position, Quaternion.identity);
		Transform[] poptransforms =  popup.GetComponentsInChildren<Transform>();
		float posy = 0;
         // Set before parenting with worldPositionStays false, so it becomes the row's local
         // offset in the container.
         popup.transform.position = new Vector3(0, posy - mScrollItemCounter * mItemHeight, LeaderboardContainer.transform.position.z);
		popup.transform.SetParent(LeaderboardContainer.transform,false);
		popup.transform.localScale = new Vector3(1,1,1);
		mScrollItemCounter ++;


		
		foreach(Transform poptransformchild in poptransforms)
		{
			GameObject ptob = poptransformchild.gameObject;
			if(ptob.name == "Text_Serial")
			{
				// The counter was already incremented, so the first row reads "1."; the char '.'
				// is appended as text.
				ptob.GetComponent<Text>().text = mScrollItemCounter.ToString() + '.';
			}
			else if(ptob.name == "Text_Info")
			{
				ptob.GetComponent<Text>().text = "$"+GenMiscHelpers.FormatMoney(persondata.mMoneyWon,true,1000000);
			}
			else if(ptob.name == "Text_Wins")
			{
				ptob.GetComponent<Text>().text = persondata.mWins.ToString();
			}
			else if(ptob.name == "Image_Mask")
			{
				// Searches Image_Mask and its descendants for the first object named Image_Profile
				// and stops there.
				Transform[] imagechildren = ptob.GetComponentsInChildren<Transform>();
				foreach(Transform ichild in imagechildren)
				{
					GameObject imgobj = ichild.gameObject;
					if(imgobj.name == "Image_Profile")
					{
						Image im = imgobj.GetComponentInChildren<Image>();
						im.overrideSprite = persondata.mProfileImg;
						break;
					}
				}
			}

		}
		
		MainUIItemGeneric mainitem = popup.GetComponent<MainUIItemGeneric>();
		mainitem.mTargetID = persondata.mID;
		
		LangObjectNamer[] langnamer = popup.GetComponentsInChildren<LangObjectNamer>();
		foreach(LangObjectNamer t in langnamer)
		{
			t.LangObj = LangManagerObj;
		}

		//adjust scroller info
		Scrollbar scrbar = LeaderboardScrollbar.GetComponent<Scrollbar>();
		// Same growth rule as the gift lists: after the 8th row with 8 steps, steps become 9 and
		// the container is made at least 900 tall.
		if(mScrollItemCounter >= scrbar.numberOfSteps)
		{
			scrbar.numberOfSteps = mScrollItemCounter + 1;

			//get rect
			RectTransform rectT = LeaderboardContainer.GetComponent<RectTransform>();
			Rect customcontainerrect = rectT.rect;
			//if new entry is beyond current limit, increase
			if(customcontainerrect.height < mItemHeight * (mScrollItemCounter+1))
			{
                rectT.sizeDelta = new Vector2(customcontainerrect.width, mItemHeight * (mScrollItemCounter + 1));
            }
		}
	}
	
	private void AddItemRandom()
	{
		PersonData pdata = new PersonData();
		pdata.mID = "FB" + Random.Range(10,9000);
		pdata.mName = ("NiceFellow" + Random.Range(9001,12000));
		pdata.mOnline = Random.Range(0,3);

		// Ranked values depend on rows already shown, not on records generated, so two records
		// generated before a row appears get the same value. Example in RankTotalWins with 3 rows
		// shown: 9999 - 300 = 9699 wins.
		if(mRankMode == RankMode.RankTotalWins)
		{
			pdata.mWins = 9999 - mScrollItemCounter * 100;
		}
		else{		
			pdata.mWins = Random.Range(0,99999);
		}
		// In RankTotalMoney with 3 rows shown: 9999999 - 95555 * 3 = 9713334. RankTotalMoneyWon
		// and RankWinPercent get random values in both fields.
		if(mRankMode == RankMode.RankTotalMoney)
		{
			pdata.mMoneyWon = 9999999 - 95555 * mScrollItemCounter;
		}
		else{		
			pdata.mMoneyWon = Random.Range(0,999999999);
		}
		// Reloaded for every record; needs at least one sprite, as the drawn index is below the
		// array length.
		Sprite[] sprites = Resources.LoadAll<Sprite>("profile_pics");
		pdata.mProfileImg = sprites[Random.Range(0,sprites.Length)];
		
		
		mDataList.Add(pdata);
	}
}
