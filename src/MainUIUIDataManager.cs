/*
 * Forwards refresh and save requests to the main screen and its pages, each through a component on
 * a linked object. Every call goes through only when GenLocalDataCache reports that local data
 * exists; otherwise it does nothing.
 */
using UnityEngine;

public class MainUIUIDataManager: MonoBehaviour
{
	/// <summary>
	/// SetupTable and SaveTableOptions expect a MainUITableOptionSimple component on this object.
	/// </summary>
	public GameObject TableSettingsObj;
	public GameObject SettingsObj;
	public GameObject LeaderboardObj;
	public GameObject PokerPalsPageObj;
	public GameObject GiftPageObj;
	public GameObject BuyPageObj;
	public GameObject ProfilePageObj;


	public GameObject MainUI;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void PassDataToMainUI()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			MainUI.GetComponent<MainUIStatUpdater>().UpdateDataDisplay();
		}
	}
	
	public void PassDataToProfileDialog()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			ProfilePageObj.GetComponent<MainUIProfileDlg>().UpdateProfileDlgData();
		}
	}
	
	public void SetupBuyData()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			BuyPageObj.GetComponent<MainUIBuyHandler>().UpdateBuyData();
		}
	}

	public void SetupGiftData()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			GiftPageObj.GetComponent<MainUIGiftHandler>().UpdateGiftData();
		}
	}

	public void SetupPokerPals()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			PokerPalsPageObj.GetComponent<MainUIPokerPalsHandler>().UpdateData();
		}
	}

	public void SetupLeaderboard()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			LeaderboardObj.GetComponent<MainUILeaderboardHandler>().UpdateDataGlobal();
		}
	}

	public void SetupSettings()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			SettingsObj.GetComponent<MainUISettingsHandler>().UpdateData();
		}
	}
	
	/// <summary>
	/// LoadTableSettings takes the room type already stored on that component by its Setup call.
	/// </summary>
	public void SetupTable(short pTableType)
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			TableSettingsObj.GetComponent<MainUITableOptionSimple>().LoadTableSettings();
		}
	}
	
	public void SaveTableOptions()
	{
		if (GenLocalDataCache.DoesLocalDataExist())
		{
			TableSettingsObj.GetComponent<MainUITableOptionSimple>().SaveTableSettings();
		}
	}
}
