/*
 * Holds the game's process-wide client state in static fields and keeps part of it in PlayerPrefs.
 * Init must run before the other members: it creates the player, generic and play-param objects,
 * loads stored values, builds the bet and distance tables, and saves once on a first run. A
 * location coroutine parses a JSON reply and stores the country and coordinates through
 * SetPlayerLocation. It then calls PopulateDistanceArray, which turns a CSV city list into
 * cumulative country lists, one per distance band. The UpdatePlayParam overloads combine the
 * per-room-type bet settings with these tables into the shared PlayParam that GetPlayParam
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// A MonoBehaviour whose only working member is the GetLocation coroutine; the fields hold the last
/// parsed result.
/// </summary>
public class GenGetLocFromIPAddr :  MonoBehaviour
{
    string mCountryCode;
    string mPlayerLoc;
    float mLattitude;
    float mLongitude;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
  	 /// <summary>
  	 /// Coroutine that requests a geolocation JSON document, waits at most about 10 seconds of
  	 /// frame time, and then parses the reply. Empty text, a parse exception or a non-object reply
  	 /// ends it without changing any stored location. On success it calls SetPlayerLocation before
  	 /// PopulateDistanceArray, because the distance bands are measured from the stored latitude and
  	 /// longitude.
  	 /// </summary>
  	 IEnumerator GetLocation()
    {
       	using WWW www = new WWW ("https://freegeoip.net/json/");
        
        // Summed from Time.deltaTime, so the limit follows game time frame by frame; at 60 frames
        // a second it is reached after about 600 frames.
        float elapsedTime = 0.0f;
 
		//Wait for download to complete
		while(!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			
			if( elapsedTime >= 10.0f )
			{
           		// After the timeout, control falls through to the same parsing code as a finished
           		// request.
           		break;
			}
			
			// One frame at a time, so the timeout is checked each frame while the request runs.
			yield return null;
		}
 	
        GenLog.Log("www.text: [{0}] ", www.text);
        
       	// Null or empty text skips parsing entirely, so the cached location stays as it was.
       	if(www.text != null && www.text.Length > 0)
       	{
            #pragma warning disable 0168
	      	Dictionary<string,object> aGeoDict = null;
	    	bool aSerializeSuccess = true;
       	    try {
 	    	   	// The as-cast yields null when the JSON root is not an object, and the check below
 	    	   	// treats that like a parse failure.
 	    	   	aGeoDict = Json.Deserialize(www.text) as Dictionary<string,object>;
            }
            catch (Exception e)
            {
	    	    GenLog.Log("GetLocation(): Exception Triggered: " + e.ToString() + e.StackTrace);
	    	    aSerializeSuccess = false;
            }
            #pragma warning restore 0168
	    	
	    	if(!aSerializeSuccess || aGeoDict == null)
	    	{
	    	    yield break;
	    	}
			
 	    	// If a key is missing, the dictionary indexer throws and the coroutine stops at this
 	    	// point.
 	    	mPlayerLoc  = (string) aGeoDict["country_name"];
 	    	mLattitude  = (float) Convert.ToDouble(aGeoDict["latitude"]);
 	    	mLongitude  = (float) Convert.ToDouble(aGeoDict["longitude"]);
            GenLog.Log(string.Format("Country: {0} Latitude, Longitude: {1}, {2}", mPlayerLoc, mLattitude, mLongitude));
            GenLocalDataCache.SetPlayerLocation(mPlayerLoc, mLattitude, mLongitude);
            GenLocalDataCache.PopulateDistanceArray();
        }
    }
}
//******************************
public class GenLocalDataCache
{
    //Static Data - Same for All Instances of the Games
    private static int mMinPlayers;
    private static int mMaxPlayers;
    private static int mMaxPlaySpeed;
    /// <summary>
    /// Base bet for each bet level; the bet rank passed to CalculateBetValues is the index.
    /// </summary>
    private static long[] mLowBets;
    private static int[] mDistances; // in km
    
    /// <summary>
    /// One list per entry of mDistances. InitArrays creates the array, and its entries stay null
    /// until PopulateDistanceArray fills them.
    /// </summary>
    private static List<string>[] mDistanceCountryArray = null;
    
    //Local Data - Applicable to only this instance of the game
    private static PlayerData   mPlayerData;
    private static Sprite       mPlayerProfileImg;
    private static GenericData  mGenData;
    private static PlayParam    mPlayParam = null;
    private static ServerPlayParam mServerPlayParam = null;
    /// <summary>
    /// Non-zero once SaveLocalData has run; the PlayerPrefs key of the same name mirrors it.
    /// </summary>
    private static int          mLocalDataExists;
    private static ClientConfig mCConfig;

    //**********************
    public static void Init()
    {
        // Init has to run before the other members, because the objects created here are used
        // without null checks, for example by LoadLocalData.
        Application.runInBackground = true;
        PlayerPrefs.Save();
        
        mLocalDataExists     = 0;
        
        mPlayerProfileImg    = null;
        // These must exist before LoadLocalData, which fills mPlayerData and mGenData.
        mPlayerData          = new PlayerData();
        mGenData             = new GenericData();
        mPlayParam           = new PlayParam();
        mServerPlayParam     = new ServerPlayParam();
        
        LoadLocalData();
        // Creates the tables after loading; the country list of each band stays null until
        // PopulateDistanceArray runs.
        InitArrays();
        
        mMinPlayers = 5;
        mMaxPlayers = 7;
        mMaxPlaySpeed = 1;
        
        // On a first run this writes the flag and the current data, so the next start takes the
        // stored-data branch in LoadLocalData.
        if(!DoesLocalDataExist())
        {
        	SaveLocalData(); //Need to save, in case IP call fails. Save in next run
        }
        //some PlayParams are updated later, this is further updated after IP Call
    }
    
    /// <summary>
    /// GetBetLevelNumber also calls this lazily. Each call replaces mDistanceCountryArray, which
    /// drops any country lists already built.
    /// </summary>
    static private void InitArrays()
    {
        // 22 levels, so bet ranks run from 0 to 21.
        mLowBets = new long[] { 1, 2, 5, 10, 25, 50, 75, 100, 200, 250, 400, 500, 750, 1000, 1500, 2000, 2500, 3000, 5000, 10000, 20000, 50000 };
        // 11 bands in ascending order. PopulateDistanceArray depends on this order, because each
        // band starts as a copy of the one before it.
        mDistances = new int[] { 100, 500, 1000, 2000, 5000, 7000, 10000, 12000, 15000, 20000, 22500 };
        
        mDistanceCountryArray = new List<string>[mDistances.Length];
    }
    
    //********************************
    public struct ClientConfig
    {
        public bool mShowGameType;
    }

    static public void SetClientConfig(ClientConfig pConfig)
    {
        mCConfig = pConfig;
    }
    
    static public ClientConfig GetClientConfig()
    {
        return mCConfig;
    }
    
    //*********************
    static public bool DoesLocalDataExist()
    {
        return (mLocalDataExists != 0);
    }
    //*********************************
    static public void LoadLocalData()
    {
        // Defaults to 0 when the key was never written, that is, before the first SaveLocalData.
        mLocalDataExists = PlayerPrefs.GetInt("mLocalDataExists", 0);
        
        //Player Data still has to be populated with local player name, etc
        mPlayerData.LoadPlayerData(string.Empty);
        
        if(mLocalDataExists > 0)
        {
            // Uses the string overload, which does not call SaveLocalData, so loading never writes
            // back. For a URL it only sets the stored string and leaves the sprite unset.
            SetPlayerProfileSprite( mPlayerData.mPlayerProfileImgStr ); //delay loading of image until config params are loaded with URL of profile image
        }  
    
        // Runs on first and later starts alike; it creates and stores a hardware ID when none was
        // stored.
        LoadGenericData();
    }
    
    //*********************************
    static public void SaveLocalData()
    {
    	// The flag is set in memory first, so DoesLocalDataExist returns true from here on, while
    	// the disk write waits for PlayerPrefs.Save below.
    	mLocalDataExists = 1;
        PlayerPrefs.SetInt("mLocalDataExists", mLocalDataExists);
        mPlayerData.SavePlayerData(string.Empty);

        SaveGenericData();

	    PlayerPrefs.Save();
    }
    
    //*********************************
    static void LoadGenericData()
    {
       string aString = PlayerPrefs.GetString("mMachineUUID", string.Empty);
       mGenData.mMachineUUID = aString;
    
       aString = PlayerPrefs.GetString("mMachineInfo", string.Empty);  
       mGenData.mMachineInfo = aString;
    
       aString = PlayerPrefs.GetString("mAccessToken", string.Empty);  
       mGenData.mAccessToken = aString;
    
       aString = PlayerPrefs.GetString("mPrevLoginID", string.Empty);  
       mGenData.mPrevLoginID = aString;
    
       // Gives -1 when no login type was stored.
       mGenData.mPrevLoginType = PlayerPrefs.GetInt("mPrevLoginType", -1); //FB-1;Phone-2;Email-3
       
       // An empty stored UUID means the hardware info has not been read yet. It is then fetched
       // and staged through SaveGenericData, which does not call PlayerPrefs.Save itself.
       if(mGenData.mMachineUUID.Length == 0)    //not set before
       {
           GenMiscHelpers.GetHardwareInfo(out mGenData.mMachineUUID, out mGenData.mMachineInfo);
           SaveGenericData();
       }  
    }
    
    //*********************************
    public static void SaveGenericData()
    {   
        // Only stages values in PlayerPrefs; SaveLocalData follows this with PlayerPrefs.Save.
        PlayerPrefs.SetString("mMachineUUID", mGenData.mMachineUUID);
        PlayerPrefs.SetString("mMachineInfo", mGenData.mMachineInfo);
        PlayerPrefs.SetString("mAccessToken", mGenData.mAccessToken);
        PlayerPrefs.SetString("mPrevLoginID", mGenData.mPrevLoginID);
        PlayerPrefs.SetInt("mPrevLoginType",  mGenData.mPrevLoginType);
    }
    
    //********************
    static public void SetPlayerProfileSprite(Sprite pProfSprite)
    {
        // Assert throws when the sprite is null, before any field changes.
        GenLog.Assert(pProfSprite != null, "GenLocalDataCache.SetPlayerProfileSprite(): pProfSprite != null");
        mPlayerProfileImg = pProfSprite;
        // The sprite's asset name is what gets persisted, so LoadLocalData can look it up again by
        // that name.
        mPlayerData.mPlayerProfileImgStr = pProfSprite.name;
        SaveLocalData();
    }
    
    //********************
    public static void SetPlayerProfileSprite(Sprite pProfSprite, string pName)
    {
       
        // Unlike the single-argument overload, nothing is checked here, and the stored string
        // comes from pName rather than from the sprite.
        mPlayerProfileImg = pProfSprite;
        mPlayerData.mPlayerProfileImgStr = pName;
        SaveLocalData();
    }
    
    //********************
    public static void SetPlayerProfileSprite(string pProfSpriteStr)
    {
        // Null or empty input leaves both the stored string and the sprite unchanged.
        if(pProfSpriteStr == null || pProfSpriteStr.Length == 0)
        {
            return;    
        }
        
        mPlayerData.mPlayerProfileImgStr = pProfSpriteStr;
        
        // For an http URL only the string is kept and the sprite stays as it was, so
        // GetProfileImgSprite keeps returning the previous or the default image.
        if(GenMiscHelpers.IsHttpURL(pProfSpriteStr) == false)
        {
            Sprite aProfPic = GenMiscHelpers.GetProfileSpriteFromResources(mPlayerData.mPlayerProfileImgStr);
            // A name that is not found in resources keeps the previous sprite.
            if(null != aProfPic) {
                mPlayerProfileImg = aProfPic;
            }
        }
    }
    
    //********************
    public static void SetPlayerLocation(string pCountry, float pLattitude, float pLongitude)
    {
        // Changes only the in-memory player data. Nothing is saved here, and PopulateDistanceArray
        // must run afterwards for the country bands to match the new position.
        mPlayerData.mLocation = pCountry;
        mPlayerData.mLocLatIp = pLattitude;
        mPlayerData.mLocLongIp = pLongitude;
    }
    
    //*********************
    public static Sprite GetProfileImgSprite()
    {
        // Falls back to the profile_pics_0 resource sprite when no image is set, for example after
        // a load that stored only a URL.
        if(mPlayerProfileImg == null)
        {
            return GenMiscHelpers.GetProfileSpriteFromResources("profile_pics_0");
        }
        return mPlayerProfileImg;
    }
    
    //*********************
    public static string GetProfileImageStr()
    {
        return mPlayerData.mPlayerProfileImgStr;
    }
    
    //*********************
    public static GenericData GetGenericData()
    {
        return mGenData;
    }
    
    //*********************
    public static PlayerData GetPlayerData()
    {
        return mPlayerData;
    }

    static public PlayParam GetPlayParam()
    {
        return mPlayParam;
    }
     
    static public ServerPlayParam GetPlayParamServer()
    {
        return mServerPlayParam;
    }
    
    //*********************
    public static int GetBetLevelNumber()
    {
        // Builds the tables on demand, so the level count is available even before Init has run.
        if(mLowBets == null)
        {
            InitArrays();
        }
        
        return mLowBets.Length;
    }

    //*********************
    public static PlayParam CalculateBetValues(int pLevel)
    {
        GenLog.Log("CalculateBetValues(): Calculating Bet Values for BetLevel {0}", pLevel);
        
        PlayParam aParam = new PlayParam();
        
        long aMinBuyInRatio = 25; //mLowBets is smallest buy in value
        long aMaxBuyInRatio = 100; //mLowBets is smallest buy in value
        
        aParam.mBetMin = mLowBets[pLevel];
        aParam.mBetMax = 2*mLowBets[pLevel];
        // Buy-ins scale from BetMax, not BetMin. For pLevel 3, mLowBets[3] is 10, giving BetMin
        // 10, BetMax 20, BuyInMin 25*20 = 500 and BuyInMax 100*20 = 2000. pLevel outside 0 to 21
        // makes the array index throw.
        aParam.mBuyInMin  = aMinBuyInRatio * aParam.mBetMax;
        aParam.mBuyInMax  = aMaxBuyInRatio * aParam.mBetMax;
        
        return aParam;
    }
    
    //**************************
    public static float GetMoveTime(MPGameTypes pGameType, short pPlayingSpeed)
    {
        // Base time of 17. Speed 1 gives 25.5, speed 2 gives 12.75, and any other value keeps 17.
        // GT05_StepPyramid then triples the result, for example to 76.5 at speed 1.
        float aMoveTime = 17.0f;
        
        if(pPlayingSpeed == 1) //medium is the default
        {
            aMoveTime = aMoveTime*1.5f;    
        }
        else if(pPlayingSpeed == 2) //slow
        {
            aMoveTime = aMoveTime*0.75f;
        }
        
        if(pGameType == MPGameTypes.GT05_StepPyramid)
        {
            aMoveTime = aMoveTime*3.0f;
        }
        
        return aMoveTime;    
    }
    
    //***************************
    static public void UpdatePlayParam(short pRoomType)
    {
        // Maps the room type to the slot in mPlayerBetSettings that holds the choices for that
        // room type.
        int aMatchSettingsIndex = MpRoomTypes.GetMatchSettingsIndex(pRoomType);
        PlayerBetSettings aLocalPBSettings = mPlayerData.mPlayerBetSettings[aMatchSettingsIndex];
        // Starts from the table values for the stored rank, then overrides BetMin and BuyIn with
        // the stored ones, so here the stored BetMin wins over mLowBets.
        mPlayParam = CalculateBetValues(aLocalPBSettings.mBetRank);
        mPlayParam.mBetMin = aLocalPBSettings.mBetMin; //update with actual value
        mPlayParam.mBuyIn = aLocalPBSettings.mBuyIN; //update with actual value
        mPlayParam.mRoomType = pRoomType; 
        // The distance index must be 0 to 10 for this km lookup to succeed.
        mPlayParam.mKmRadius = GetDistanceFromIndex(aLocalPBSettings.mDistanceIndex);   //in km
        mPlayParam.mPlayers = aLocalPBSettings.mTableSize;
        mPlayParam.mPlaySpeed = aLocalPBSettings.mPlaySpeed;
        mPlayParam.mRestrictByDistance = Convert.ToBoolean(aLocalPBSettings.mDoFilterDistance);
        mPlayParam.mShoudBuyInAtMax = Convert.ToBoolean(aLocalPBSettings.mBuyInMax);
        // The range index, not its km; null while the distance table is not built yet.
        mPlayParam.mAllowedCountries = GetCountriesInRange(aLocalPBSettings.mDistanceIndex)?.ToArray();
    }
    
    //***************************
    static public void UpdatePlayParam(short pRoomType, int pBetRank, int pRoomSize)
    {
        int aMatchSettingsIndex = MpRoomTypes.GetMatchSettingsIndex(pRoomType);
        PlayerBetSettings aLocalPBSettings = mPlayerData.mPlayerBetSettings[aMatchSettingsIndex];
        
        // The new rank and size are assigned before computing, so the PlayParam below is built
        // from them.
        aLocalPBSettings.mBetRank     = pBetRank;
        aLocalPBSettings.mTableSize   = pRoomSize;
        mPlayParam = CalculateBetValues(aLocalPBSettings.mBetRank);
        mPlayParam.mBuyIn = aLocalPBSettings.mBuyIN; //update with actual value
        mPlayParam.mRoomType = pRoomType; 
        mPlayParam.mKmRadius = GetDistanceFromIndex(aLocalPBSettings.mDistanceIndex);   //in km
        mPlayParam.mPlayers = aLocalPBSettings.mTableSize;
        mPlayParam.mPlaySpeed = aLocalPBSettings.mPlaySpeed;
        mPlayParam.mRestrictByDistance = Convert.ToBoolean(aLocalPBSettings.mDoFilterDistance);
        mPlayParam.mShoudBuyInAtMax = Convert.ToBoolean(aLocalPBSettings.mBuyInMax);
        mPlayParam.mAllowedCountries = GetCountriesInRange(aLocalPBSettings.mDistanceIndex)?.ToArray();
        // The reverse of the first overload: the BetMin derived from the rank is written into the
        // settings instead of being read from them, and mPlayParam keeps the computed value.
        aLocalPBSettings.mBetMin = mPlayParam.mBetMin;
    }
    
    //***************************
    static public void UpdatePlayParam(RoomDataForMatch pRoomData)
    {
        // mRoomType is an int in RoomDataForMatch and is narrowed to short for the lookup.
        int aMatchSettingsIndex = MpRoomTypes.GetMatchSettingsIndex((short)pRoomData.mRoomType);
        PlayerBetSettings aLocalPBSettings = mPlayerData.mPlayerBetSettings[aMatchSettingsIndex];
        
        // Copies the room's identity into the settings, then builds the PlayParam as the other
        // overloads do. BetMin comes from the table and is not written back.
        aLocalPBSettings.mBetRank     = pRoomData.mBetLevel;
        aLocalPBSettings.mTableSize   = pRoomData.mRoomSize;
        aLocalPBSettings.mRoomID      = pRoomData.mRoomID;
        aLocalPBSettings.mPassword    = pRoomData.mPassword;
        aLocalPBSettings.mRoomType    = pRoomData.mRoomType;
        
        mPlayParam = CalculateBetValues(aLocalPBSettings.mBetRank);
        mPlayParam.mBuyIn = aLocalPBSettings.mBuyIN; //update with actual value
        mPlayParam.mRoomType = (short) pRoomData.mRoomType; 
        mPlayParam.mKmRadius = GetDistanceFromIndex(aLocalPBSettings.mDistanceIndex);   //in km
        mPlayParam.mPlayers = aLocalPBSettings.mTableSize;
        mPlayParam.mPlaySpeed = aLocalPBSettings.mPlaySpeed;
        mPlayParam.mRestrictByDistance = Convert.ToBoolean(aLocalPBSettings.mDoFilterDistance);
        mPlayParam.mShoudBuyInAtMax = Convert.ToBoolean(aLocalPBSettings.mBuyInMax);
        mPlayParam.mAllowedCountries = GetCountriesInRange(aLocalPBSettings.mDistanceIndex)?.ToArray();
    }

    //***************************
    static public void UpdateBetSettings(short pRoomType, long pBetMin, int pBetRank, int pRoomSize)
    {
        // Changes only the stored settings; mPlayParam stays as it is until one of the
        // UpdatePlayParam overloads runs.
        int aMatchSettingsIndex = MpRoomTypes.GetMatchSettingsIndex(pRoomType);
        PlayerBetSettings aLocalPBSettings = mPlayerData.mPlayerBetSettings[aMatchSettingsIndex];
        aLocalPBSettings.mRoomType = pRoomType;
        aLocalPBSettings.mBetRank = pBetRank;
        aLocalPBSettings.mTableSize = pRoomSize;
        aLocalPBSettings.mBetMin = pBetMin;
    }
    
    //*********************
    static public int GetNoTotalDistances()
    {
        return mDistances.Length;
    }
    
    //*********************
    static public int GetDistanceFromIndex(int pIndex)
    {
        return mDistances[pIndex];
    }
    
     //*********************
    static public int GetMaxPlaySpeed()
    {
        return mMaxPlaySpeed;
    }
    
    //*********************
    static public int GetMaxPlayers()
    {
        return mMaxPlayers;
    }
    
    //*********************
    static public int GetMinPlayers()
    {
        return mMinPlayers;
    }
    
    //******************
    static public List<string> GetCountriesInRange(int pRangeIndex)
    {
        //beyond the last range, only the player's own country
        if(pRangeIndex >= mDistanceCountryArray.Length)
        {
            return new List<string> { mPlayerData.mLocation };
        }
     	
        // Returns the shared list itself rather than a copy, and returns null before
        // PopulateDistanceArray has filled the band. A negative index throws.
        return mDistanceCountryArray[pRangeIndex];
    }
    
    //*******************
    public static void PopulateDistanceArray()
    {
        // Each row that is used holds latitude, longitude and country in its first three columns.
        // The coordinates are parsed with the invariant culture, so a dot is the decimal
        // separator.
        ReadWriteCsv.CsvFileReader aReader = new ReadWriteCsv.CsvFileReader("citycountrylist");
        List<List<string>> aDistTable = aReader.ParseCSV(',');
    
        var aDistDict = new Dictionary<string, float>();
    
        foreach(List<string> iRow in aDistTable)
        {
            // Rows with fewer than three fields are skipped. A non-numeric coordinate in a longer
            // row throws FormatException and stops the whole build.
            if(iRow.Count < 3) {
                continue;    
            }
            
            string aCountry     = iRow[2];
            float  aLatitude    = (float) Convert.ToDouble(iRow[0], System.Globalization.CultureInfo.InvariantCulture);
            float  aLongitude   = (float) Convert.ToDouble(iRow[1], System.Globalization.CultureInfo.InvariantCulture);

            // Measured from mLocLatIp and mLocLongIp, so SetPlayerLocation must have run first for
            // the bands to reflect the player's position.
            float  aDist = GenMiscHelpers.CalculateDistanceOnSphere(mPlayerData.mLocLongIp, mPlayerData.mLocLatIp, aLongitude, aLatitude, 6371); //mean radius of Earth - 6371 km

            // Each country keeps its nearest city; a country with cities at 300 and 900 km counts
            // as 300 km away.
            if(aDistDict.ContainsKey(aCountry))
            {
                if(aDistDict[aCountry] > aDist)
                {
                    aDistDict[aCountry] = aDist;
                }
            }  
            else
            {
                aDistDict[aCountry] = aDist;
            }
        }
        
        //now sort by distance in new dictionary
        List<KeyValuePair<string, float>> aDistList = new List<KeyValuePair<string, float>>(aDistDict);

          // Ascending by distance, which sets the order in which countries are added within each
          // band.
          aDistList.Sort( 
        delegate(KeyValuePair<string, float> pFirstPair,
        KeyValuePair<string, float> pNextPair)
        {
	       return pFirstPair.Value.CompareTo(pNextPair.Value);
	    }
        );

        //populate distance list with countries
        for(int i = 0; i < mDistanceCountryArray.Length; i++)
        {
            // Band i starts as a copy of band i-1, adds the countries strictly closer than
            // mDistances[i] and removes them from the pool, so each country is added once, at the
            // first band that holds it. A country 450 km away is absent from band 0 (100 km) and
            // present from band 1 (500 km) on. One at exactly 500 km first appears in band 2.
            float aDist = mDistances[i];
            List<KeyValuePair<string, float>> aListCurrRange = new List<KeyValuePair<string, float>>();

            if(i > 0)
            {
                // A new list, so adding to this band leaves the previous band unchanged.
                mDistanceCountryArray[i] = new List<string>(mDistanceCountryArray[i-1]); //copy countries in previous level
            }
            else
            {
                mDistanceCountryArray[i] = new List<string>();
            }
            
            foreach(KeyValuePair<string,float> iPair in aDistList)
            {
                // Countries 22500 km or more away stay in the pool and never appear in any band.
                if(aDist > iPair.Value)
                {
                    mDistanceCountryArray[i].Add(iPair.Key);
                    aListCurrRange.Add(iPair);
                }
            }
            
            //remove only this range and carry to next
            foreach(KeyValuePair<string,float> iRem in aListCurrRange)
            {
                aDistList.Remove(iRem);   
            }    
        }
    }
}
