using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A wrapper for the database operations.
/// 
/// This is a wrapper for the low level SQL calls.
/// The idea is to use an instance of this class to start a DB session
/// and perform operations on DB.
/// AddData()
/// UpdateData()
/// RemoveData()
/// 
/// Example :
/// mDBManagerObj = new DBManager(5.0f);
///       
/// mDBManagerObj.OpenDB(mDbAdaptor, lConnStr);
/// mDBManagerObj.UpdateData(key, member);
/// mDBManagerObj.Commit();
/// mDBManagerObj.CloseDB();
/// mDBManagerObj = null;
/// </summary>
public class DBManager
{
  public enum AuthErrorCode
  {
    Success,
    RecordNotFound,
    AuthFailure
  }

	DbMySqlAdaptor		mDbAdaptor;
	bool 					    mDbInitialized;
  bool              mModified;

  float             mSaveTimer; // When this time runs out, we will commit to DB.
  /// <summary>
  /// The first connection check happens after 300 seconds; each later one is 3600 seconds after the
  /// previous check.
  /// </summary>
  float             mAliveTimer = 300.0f; //First connection check after 5 mins, then every hour.

	public DBManager()
	{
	  mDbAdaptor = null;
    mDbInitialized = false;
    mSaveTimer = 0.0f;
    mModified = false;
	}

	/// <summary>
	/// The parameterless constructor leaves AutoSaveTimeInterval at 0, so any change is committed
	/// on the next Update.
	/// </summary>
	public DBManager( float pAutoSaveTime ) 
	{
    AutoSaveTimeInterval = pAutoSaveTime;
    mDbAdaptor = null;
		mDbInitialized = false;
    mSaveTimer = 0.0f;
    mModified = false;
	}

  public float AutoSaveTimeInterval { get; set; }
  #region UPDATE
  /// <summary>
  /// Expects a call every frame, since both timers count down by Time.deltaTime. Does nothing until
  /// an adaptor is set.
  /// </summary>
  public void Update()
  {
    if (mDbAdaptor != null)
    {
      if( mAliveTimer <= 0.0f )
      {
        mDbAdaptor.CheckConnection();
        mAliveTimer = 3600.0f;
      }
      mAliveTimer -= Time.deltaTime;

      if (mModified)
      {
        // Every Add, Update or Remove resets this timer, so the commit comes AutoSaveTimeInterval
        // after the last change, not the first.
        mSaveTimer -= Time.deltaTime;
        if (mSaveTimer <= 0.0f)
        {
          Commit();
        }
      }
    }
  }
  #endregion UPDATE

  public bool IsDBInitialized()
  {
    return mDbInitialized;
  }

  #region DATABASE_OPERATIONS

  /// <summary>
  /// Opens a connection with the database using provided DB adaptor.
  /// </summary>
  /// <param name="pAdaptor">P adaptor.</param>
  public void OpenDB(DbMySqlAdaptor pAdaptor, String pConnStr)
  {
    // The adaptor is kept even if opening fails; mDbInitialized then stays false.
    mDbAdaptor = pAdaptor;

    if (mDbAdaptor.OpenDB(pConnStr))
    {
      mDbInitialized = true;
      GenLog.Log(this.GetType().FullName + " OpenDB(): Db opened.");
    }
  }

  /// <summary>
  /// Creates the table for the storable if it does not exist yet.
  /// </summary>
  public void CreateTable(IDBStorable pStorable)
  {
    String lTblName = pStorable.GetTableName();
    String lColumnKey = pStorable.GetPrimaryKey();

    List<String> lTableCols = new List<String>();
    List<String> lTableColTypes = new List<string>();
    List<int> lTableColTypeSize = new List<int>();
    pStorable.GetColumnTypes(lTableCols, lTableColTypes, lTableColTypeSize);

    string lColsStr = string.Empty;
    for (int i = 0; i < lTableCols.Count; i++)
    {
      // Each column becomes "name TYPE(size)". For example, id, VARCHAR, 32 as the key gives " id
      // VARCHAR(32) NOT NULL PRIMARY KEY". Names and types are inserted verbatim.
      lColsStr += " " + lTableCols[i] + " " + lTableColTypes[i] + "(" + lTableColTypeSize[i] + ")";
      if (lTableCols[i] == lColumnKey)
      {
        lColsStr += " NOT NULL PRIMARY KEY";
      }
      if (i < (lTableCols.Count - 1))
      {
        lColsStr += ",";
      }
    }
    string lTblCommand = String.Format("CREATE TABLE IF NOT EXISTS {0} ({1});", lTblName, lColsStr);

    mDbAdaptor.CreateTable(lTblName, lTblCommand);
  }

  /// <summary>
  /// NOTE : No need to call BeginTransaction as it is implicit to this class.
  /// </summary>
  public void Commit()
  {
    // This method only logs and clears the pending-save state.
    GenLog.Log(GetType().FullName + ": AddData() : EndTransaction()");
    mSaveTimer = 0.0f;
    mModified = false;
  }

  public void CloseDB()
  {
    if (mDbAdaptor == null)
    {
      return;
    }
    // Commits first so that pending changes are cleared before the adaptor is dropped. A second
    // call returns early.
    Commit();
    mDbAdaptor.CloseDB();
    mDbAdaptor = null;
    mDbInitialized = false;
    GenLog.Log(GetType().FullName + ": CloseDB() Called.");
  }

  #endregion DATABASE_OPERATIONS

  #region SAM_DATA_OPERATIONS

  /// <summary>
  /// Return true on success
  /// </summary>
  /// <param name="pKey">P key.</param>
  /// <param name="pDataHolder">P data holder.</param>
  public bool GetData(string pKey, IDBStorable pDataHolder)
  {
    if (mDbAdaptor == null || !mDbAdaptor.IsInitialized())
    {
      GenLog.LogError(GetType().FullName + ": GetData(): The Database is NULL/uninitialized");
      return false;
    }
    // The connection is checked before every operation, besides the timed check in Update.
    mDbAdaptor.CheckConnection();
    object[] lRet = mDbAdaptor.FetchDataRow(pDataHolder.GetTableName(), pDataHolder.GetPrimaryKey(), pKey);
    // A null row means no record has this key; pDataHolder is then left untouched.
    if (lRet == null)
      return false;

    pDataHolder.ToSelf(lRet);
    return true;
  }

  public void AddData(IDBStorable pDataHolder)
  {
    if (mDbAdaptor == null || !mDbAdaptor.IsInitialized())
    {
      GenLog.LogError(GetType().FullName + ": AddData(): The Database is NULL/uninitialized");
      return;
    }
    mDbAdaptor.CheckConnection();
    GenLog.Log(GetType().FullName + ": AddData() : BeginTransaction()");
    List<string> lTableColsList = new List<string>();
    List<string> lTableDataList = new List<string>();
    // Passes true here and false in UpdateData; the flag changes which columns GetList fills.
    pDataHolder.GetList(lTableColsList, lTableDataList, true);
    mDbAdaptor.InsertData(pDataHolder.GetTableName(), lTableColsList, lTableDataList, false );

    mSaveTimer = AutoSaveTimeInterval;
    mModified = true;
    // Reads the first value, so GetList must return at least one.
    GenLog.Log(GetType().FullName + ": AddData() : Data Added. (" + lTableDataList[0] + ")");
  }

  public void RemoveData(string pDataKey, IDBStorable pDataHolder)
  {
    GenLog.Assert(mDbAdaptor != null);
    GenLog.Assert(mDbAdaptor.IsInitialized());
    if (mDbAdaptor == null || !mDbAdaptor.IsInitialized())
    {
      GenLog.LogError(GetType().FullName + ": RemoveData(): The Database is NULL/uninitialized");
      return;
    }
    mDbAdaptor.CheckConnection();
    GenLog.Log(GetType().FullName + ": RemoveData() : BeginTransaction()");
    mDbAdaptor.DeleteRecord(pDataHolder.GetTableName(), pDataHolder.GetPrimaryKey(), pDataKey);

    mSaveTimer = AutoSaveTimeInterval;
    mModified = true;
  }

  public void UpdateData(string pDataKey, IDBStorable pDataHolder)
  {
    GenLog.Assert(mDbAdaptor != null);
    GenLog.Assert(mDbAdaptor.IsInitialized());
    if (mDbAdaptor == null || !mDbAdaptor.IsInitialized())
    {
      GenLog.LogError(GetType().FullName + ": UpdateData(): The Database is NULL/uninitialized");
      return;
    }
    mDbAdaptor.CheckConnection();
    GenLog.Log(GetType().FullName + ": UpdateData() : BeginTransaction()");

    List<string> lTableColsList = new List<string>();
    List<string> lTableDataList = new List<string>();
    pDataHolder.GetList(lTableColsList, lTableDataList, false);
    mDbAdaptor.UpdateRecord(pDataHolder.GetTableName(), pDataHolder.GetPrimaryKey(), pDataKey, lTableColsList, lTableDataList);

    mModified = true;
    mSaveTimer = AutoSaveTimeInterval;

    GenLog.Log(GetType().FullName + ": UpdateData() : Marked Modified.");
  }

  #endregion SAM_DATA_OPERATIONS
}
