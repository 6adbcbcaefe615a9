/*
 * Fills three scrolling lists (gifts received, gifts to send, invites) with rows built from
 * prefabs, using randomly generated person records. UpdateGiftData empties the containers and arms
 * a generator. Update then creates one record after each 0.1 to 0.3 s wait and drops it into one
 * of three queues. On a separate 0.1 s tick, Update turns at most one queued record into a row.
 * Each row-adding method uses the shared row height, its own list counter, its scrollbar and its
 * container size.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainUIGiftHandler : MonoBehaviour {
	//in prefab
	public GameObject GiftPickContainer;
	public GameObject GiftGiveContainer;
	public GameObject InviteContainer;
	public GameObject GiftReceiveScrollbar;
	public GameObject GiftGiveScrollbar;
	public GameObject InviteScrollbar;
	public GameObject PrefabReceive;
	public GameObject PrefabSend;
	public GameObject PrefabInviteFB;
	public GameObject LangManagerObj;
	/// <summary>
	/// Seconds since the last display tick; Update zeroes it once it passes 0.1 s.
	/// </summary>
	private float mAddTimer;
	private List<PersonData> mReceiveDataList;
	private List<PersonData> mSendDataList;
	private List<PersonData> mInviteDataList;
	/// <summary>
	/// Row spacing, set to 100 in Start; the row placed at counter i sits at y = -i * 100, and the
	/// containers grow in the same steps.
	/// </summary>
	private int mItemHeight;
	private LangLocalizationManager mLangManager;
	/// <summary>
	/// Localized format strings start null, are loaded on each list's first row, and are reused
	/// afterward.
	/// </summary>
	private string mReceiveFormatStr;
	private string mSendFormatStr;
	private string mInviteFormatStr;
	/// <summary>
	/// Rows placed in each list since the last UpdateGiftData; they set each new row's offset and
	/// the scrollbar step count.
	/// </summary>
	private int mReceiveGiftItemCounter;
	private int mSendGiftItemCounter;
	private int mInviteItemCounter;
	/// <summary>
	/// Random records still to generate, and the countdown until the next one.
	/// </summary>
	private int mTmpItems;
	private float mTmpItemAddCounter;
	
	void Start () {
		mAddTimer = 0;
		mReceiveDataList = new List<PersonData>();
		mSendDataList = new List<PersonData>();
		mInviteDataList = new List<PersonData>();
		mLangManager = LangManagerObj.GetComponent<LangLocalizationManager>();
		mItemHeight = 100;
		mReceiveFormatStr = null;
		mSendFormatStr = null;
		mInviteFormatStr = null;
		mReceiveGiftItemCounter = 0;
		mSendGiftItemCounter = 0;
		mInviteItemCounter = 0;
		mTmpItems = 0;
	}

	void Update () 
	{
		mAddTimer += Time.deltaTime;
		// Fires at most once per tick of just over 0.1 s. The else-if chain adds one row per tick,
		// emptying the receive queue before send, and send before invite. Example: with 2 receive
		// and 3 send records queued, receive rows appear on the first two ticks and send rows on
		// the next three.
		if(mAddTimer > 0.1f)
		{
			mAddTimer = 0;
			if(mReceiveDataList.Count > 0)
			{
				AddGiftReceivePop();
			}
			else if(mSendDataList.Count > 0)
			{
				AddGiftSendPop();
			}
			else if(mInviteDataList.Count > 0)
			{
				AddInvitablePop();
			}
		}
		
		// Generation runs on its own timer. Each expiry creates one record and restarts the wait
		// at 0.1 to 0.3 s.
		if(mTmpItems > 0)
		{
			mTmpItemAddCounter -= Time.deltaTime;
			if(mTmpItemAddCounter <= 0)
			{
				mTmpItems --;
				mTmpItemAddCounter = Random.Range(0.1f,0.3f);
				AddGiftDataRandom();
			}
		}
	}

	/// <summary>
	/// Resets the three lists: old rows are destroyed (Unity removes them at the end of the frame),
	/// and counters restart at zero so new rows begin at the top. Then 20 to 49 new records are
	/// scheduled. Records already waiting in the queues are not cleared and will still be shown.
	/// </summary>
	public void UpdateGiftData()
	{
		//first clear old containers
		foreach(Transform child in GiftPickContainer.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach(Transform child in GiftGiveContainer.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach(Transform child in InviteContainer.transform) 
		{
			Destroy(child.gameObject);
		}
		
		mTmpItems = Random.Range(20,50);
		mTmpItemAddCounter = Random.Range(0.1f,0.3f);
		mReceiveGiftItemCounter = 0;
		mSendGiftItemCounter = 0;
		mInviteItemCounter = 0;
	}

	/// <summary>
	/// Takes the oldest receive record, builds a row under GiftPickContainer and raises the scroll
	/// limits when needed. The send and invite methods repeat these steps with their own queue,
	/// prefab, text key, container and scrollbar.
	/// </summary>
	private void AddGiftReceivePop()
	{
		if(mReceiveDataList.Count <= 0)
			return;
		PersonData persondata = mReceiveDataList[0];
		mReceiveDataList.RemoveAt(0);
	
		//cache format string
		if(mReceiveFormatStr == null)
		{		
			mReceiveFormatStr = mLangManager.GetLangManager().GetTextValue("Game.HasGiftedYou");	
		}
		
		GameObject popup = (GameObject)Instantiate(PrefabReceive, GiftPickContainer.transform.position, Quaternion.identity);
		// The array includes the popup root itself, so the lookups below match Text_Gift and
		// Image_Profile by name anywhere in the prefab.
		Transform[] poptransforms =  popup.GetComponentsInChildren<Transform>();
		float posy = 0;
		// Set while the popup has no parent; with SetParent(..., false) these values become its
		// local offset. Counter 0 gives y 0, counter 3 gives y -300.
		popup.transform.position = new Vector3(0, posy - mReceiveGiftItemCounter * mItemHeight, GiftPickContainer.transform.position.z);
		popup.transform.SetParent(GiftPickContainer.transform,false);
		popup.transform.localScale = new Vector3(1,1,1);
		mReceiveGiftItemCounter ++;

		foreach(Transform poptransformchild in poptransforms)
		{
			GameObject ptob = poptransformchild.gameObject;
			if(ptob.name == "Text_Gift")
			{
				// The person's name fills argument {0} of the localized text.
				ptob.GetComponent<Text>().text = string.Format(mReceiveFormatStr,persondata.mName);
			}
			else if(ptob.name == "Image_Profile")
			{
				Image im = ptob.GetComponentInChildren<Image>();
				im.overrideSprite = persondata.mProfileImg;
			}
		}
		
		MainUIGiftItem giftitem = popup.GetComponent<MainUIGiftItem>();
		// Rows carry an empty gift id and the person's id as target.
		giftitem.mGiftID = string.Empty;
		giftitem.mGiftTargetID = persondata.mID;

		// Hands every LangObjectNamer in the row the same language object this handler uses.
		LangObjectNamer[] langnamer = popup.GetComponentsInChildren<LangObjectNamer>();
		foreach(LangObjectNamer t in langnamer)
		{
			t.LangObj = LangManagerObj;
		}
	
		//adjust scroller info
		Scrollbar scrbar = GiftReceiveScrollbar.GetComponent<Scrollbar>();
		// Grows only when the count reaches the step count. Example: after the 5th row the counter
		// is 5; with 5 steps, steps become 6 and the container is made at least 600 tall, one
		// spare row height below the last row.
		if(mReceiveGiftItemCounter >= scrbar.numberOfSteps)
		{
			scrbar.numberOfSteps = mReceiveGiftItemCounter + 1;
			
			//get rect
			RectTransform rectT = GiftPickContainer.GetComponent<RectTransform>();
			Rect customcontainerrect = rectT.rect;
			//if new entry is beyond current limit, increase
			if(customcontainerrect.height < mItemHeight * (mReceiveGiftItemCounter+1))
			{
				// Sets room for counter+1 rows, passing back the current rect width.
				rectT.sizeDelta = new Vector2(customcontainerrect.width,mItemHeight * (mReceiveGiftItemCounter+1));
			}
		}
	}

	/// <summary>
	/// Same flow as AddGiftReceivePop for the send queue, using GiftGiveContainer, PrefabSend and
	/// the Game.GiftChips text.
	/// </summary>
	private void AddGiftSendPop()
	{
		if(mSendDataList.Count <= 0)
			return;
		PersonData persondata = mSendDataList[0];
		mSendDataList.RemoveAt(0);
	
		//cache format string
		if(mSendFormatStr == null)
		{		
			mSendFormatStr = mLangManager.GetLangManager().GetTextValue("Game.GiftChips");	
		}
		
		GameObject popup = (GameObject)Instantiate(PrefabSend, GiftGiveContainer.transform.position, Quaternion.identity);
		Transform[] poptransforms =  popup.GetComponentsInChildren<Transform>();
		float posy = 0;
		popup.transform.position = new Vector3(0, posy - mSendGiftItemCounter * mItemHeight, GiftGiveContainer.transform.position.z);
		popup.transform.SetParent(GiftGiveContainer.transform,false);
		popup.transform.localScale = new Vector3(1,1,1);
		mSendGiftItemCounter ++;
		
		foreach(Transform poptransformchild in poptransforms)
		{
			GameObject ptob = poptransformchild.gameObject;
			if(ptob.name == "Text_Gift")
			{
				ptob.GetComponent<Text>().text = string.Format(mSendFormatStr,persondata.mName);
			}
			else if(ptob.name == "Image_Profile")
			{
				Image im = ptob.GetComponentInChildren<Image>();
				im.overrideSprite = persondata.mProfileImg;
			}
		}
		
		MainUIGiftItem giftitem = popup.GetComponent<MainUIGiftItem>();
		giftitem.mGiftID = string.Empty;
		giftitem.mGiftTargetID = persondata.mID;

		LangObjectNamer[] langnamer = popup.GetComponentsInChildren<LangObjectNamer>();
		foreach(LangObjectNamer t in langnamer)
		{
			t.LangObj = LangManagerObj;
		}
		//adjust scroller info
		Scrollbar scrbar = GiftGiveScrollbar.GetComponent<Scrollbar>();
		if(mSendGiftItemCounter >= scrbar.numberOfSteps)
		{
			scrbar.numberOfSteps = mSendGiftItemCounter + 1;
			
			//get rect
			RectTransform rectT = GiftGiveContainer.GetComponent<RectTransform>();
			Rect customcontainerrect = rectT.rect;
			//if new entry is beyond current limit, increase
			if(customcontainerrect.height < mItemHeight * (mSendGiftItemCounter+1))
			{
				rectT.sizeDelta = new Vector2(customcontainerrect.width,mItemHeight * (mSendGiftItemCounter+1));
			}
		}
		
	}

	/// <summary>
	/// Same flow for the invite queue, using InviteContainer, PrefabInviteFB and the
	/// Game.InvitePoker text.
	/// </summary>
	private void AddInvitablePop()
	{
		if(mInviteDataList.Count <= 0)
			return;
		PersonData persondata = mInviteDataList[0];
		mInviteDataList.RemoveAt(0);
		
		//cache format string
		if(mInviteFormatStr == null)
		{		
			mInviteFormatStr = mLangManager.GetLangManager().GetTextValue("Game.InvitePoker");	
		}
		
		GameObject popup = (GameObject)Instantiate(PrefabInviteFB, InviteContainer.transform.position, Quaternion.identity);
		Transform[] poptransforms =  popup.GetComponentsInChildren<Transform>();
		float posy = 0;
		popup.transform.position = new Vector3(0, posy - mInviteItemCounter * mItemHeight, InviteContainer.transform.position.z);
		popup.transform.SetParent(InviteContainer.transform,false);
		popup.transform.localScale = new Vector3(1,1,1);
		mInviteItemCounter ++;
		
		foreach(Transform poptransformchild in poptransforms)
		{
			GameObject ptob = poptransformchild.gameObject;
			if(ptob.name == "Text_Gift")
			{
				ptob.GetComponent<Text>().text = string.Format(mInviteFormatStr,persondata.mName);
			}
			else if(ptob.name == "Image_Profile")
			{
				Image im = ptob.GetComponentInChildren<Image>();
				im.overrideSprite = persondata.mProfileImg;
			}
		}
		
		MainUIGiftItem giftitem = popup.GetComponent<MainUIGiftItem>();
		giftitem.mGiftID = string.Empty;
		giftitem.mGiftTargetID = persondata.mID;
		
		LangObjectNamer[] langnamer = popup.GetComponentsInChildren<LangObjectNamer>();
		foreach(LangObjectNamer t in langnamer)
		{
			t.LangObj = LangManagerObj;
		}
		//adjust scroller info
		Scrollbar scrbar = InviteScrollbar.GetComponent<Scrollbar>();
		if(mInviteItemCounter >= scrbar.numberOfSteps)
		{
			scrbar.numberOfSteps = mInviteItemCounter + 1;
			
			//get rect
			RectTransform rectT = InviteContainer.GetComponent<RectTransform>();
			Rect customcontainerrect = rectT.rect;
			//if new entry is beyond current limit, increase
			if(customcontainerrect.height < mItemHeight * (mInviteItemCounter+1))
			{
				rectT.sizeDelta = new Vector2(customcontainerrect.width,mItemHeight * (mInviteItemCounter+1));
			}
		}
		
	}
	
	/// <summary>
	/// Makes one random person and queues it. Integer Random.Range excludes its maximum, so ids run
	/// FB10 to FB8999 and names NiceFellow9001 to NiceFellow11999; ids may repeat.
	/// </summary>
	private void AddGiftDataRandom()
	{
		PersonData pdata = new PersonData();
		pdata.mID = "FB" + Random.Range(10,9000);
		pdata.mName = ("NiceFellow" + Random.Range(9001,12000));
		// Reloads the profile_pics resource folder for every record; the drawn index is below the
		// array length, so the folder needs at least one sprite.
		Sprite[] sprites = Resources.LoadAll<Sprite>("profile_pics");
		pdata.mProfileImg = sprites[Random.Range(0,sprites.Length)];
		
		// Values 0, 1 and 2 are equally likely, so each queue gets about a third of the records.
		int choice = Random.Range(0,3);
		if(choice == 0)
		{
			mReceiveDataList.Add(pdata);
		}
		else if(choice == 1)
		{
			mSendDataList.Add(pdata);
		}
		else
		{
			mInviteDataList.Add(pdata);
		}
	}
	
}
