/*
 * Writes log messages to a daily file under Application.persistentDataPath and, optionally, to the
 * Unity console, through static methods. The first GenLog component becomes the singleton. Calls
 * made before it exists go to the console and into a static buffer, which the next Write flushes
 * to the file ahead of its own message. A static display level filters messages by LogType, and
 * Assert logs and then throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GenLog : MonoBehaviour
{
	private static GenLog Singleton = null;
	
	public static GenLog Instance { get { return Singleton; } }
	
	/// <summary>
	/// Set as a plain file name; Awake turns it into a full path prefix, and OpenNewStream appends
	/// the date.
	/// </summary>
	public string LogFile    = "log.txt";
	public bool EchoToConsole = true;
	public bool AddTimeStamp = true;
	
	/// <summary>
	/// Date of the open file; Update compares against it to switch files when the date changes.
	/// </summary>
	private DateTime mStartTime = DateTime.Now;

	private StreamWriter OutputStream;
	private string mLogFilePath;

	/// <summary>
	/// Holds messages logged while no instance exists; all levels share it.
	/// </summary>
	static private LinkedList<string> mMsgBuf = new LinkedList<string>();
    public enum LogType
    {
         /// <summary>
         /// The order matters: a message passes only when its type is at or above mDisplayLevel, so
         /// None suppresses every level.
         /// </summary>
         Debug,    //OFF by default
         Info,
         Warning,
         Error,
         None,
    }
    
    /// <summary>
    /// The default of Debug lets every level through.
    /// </summary>
    static LogType mDisplayLevel = LogType.Debug;
    /// <summary>
    /// An instance method, but it changes the static level for all callers.
    /// </summary>
    public void AllowOutputType(LogType pAllowType) { mDisplayLevel = pAllowType; }

    /// <summary>
    /// Only the Debug and Info paths apply this cap, dropping the oldest message beyond 2048; the
    /// Warning and Error paths append without trimming.
    /// </summary>
    static int mMsgBufSize = 2048;
	//*******************
	void Awake()
	{
		// A second GenLog destroys its own GameObject, and its OnDestroy then finds no stream to
		// close.
		if(Singleton != null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		// Keeps the logger across scene loads so the file stays open.
		DontDestroyOnLoad(this);
		Singleton = this;
		
		// With the default name this gives the persistent data path followed by log.txt;
		// OpenNewStream then adds _year_month_day.txt after it.
		LogFile = Application.persistentDataPath + Path.DirectorySeparatorChar + LogFile;
		
        OpenNewStream();
	}
	
	//*******************
	void OnDestroy()
	{
		if(OutputStream != null)
		{
			OutputStream.Close();
			OutputStream = null;
		}
	}
		
	//********************
	void Update()
	{
        // Compares dates only, so the file changes on the first frame after the calendar date
        // moves on.
        if(DateTime.Now.Date > mStartTime.Date)
        {
            OpenNewStream();
        }
    }
	
	//*********************
	void OpenNewStream()
	{
		if(OutputStream != null)
		{
			OutputStream.Close();
		}
		
		mStartTime = DateTime.Now;
		
		// The name holds year, month and day, one file a day.
		mLogFilePath = LogFile + string.Format("_{0}_{1}_{2}.txt", mStartTime.Year, mStartTime.Month, mStartTime.Day);
		
		// Opened in append mode, so restarting on the same day continues the same file.
		OutputStream = new StreamWriter(mLogFilePath, true);
    }
	
	//*********************
	void Write(string message, LogType pLogType)
	{
		if(AddTimeStamp)
		{
			DateTime dateTime = DateTime.Now;
			message = string.Format("[{0:d/M/yyyy HH:mm:ss}] {1}", dateTime, message);
		}
		
		if(OutputStream != null)
		{
			// Buffered early messages are written before the current one, without timestamps.
			if(mMsgBuf.Count > 0)
			{
				foreach(string s in mMsgBuf)
				{
					// WriteLine plus an extra newline leaves a blank line after each entry.
					OutputStream.WriteLine(s + "\n");
				}
				
				mMsgBuf.Clear();
			}
			
			OutputStream.WriteLine(message + "\n");
			// Flushed after each message, so entries reach the file without waiting for Close.
			OutputStream.Flush();
		}
		
		if(EchoToConsole)
		{
			// Debug messages go to the file but are not echoed here.
			if(pLogType == LogType.Info)
			    Debug.Log(message);
			else if(pLogType == LogType.Warning)
			    Debug.LogWarning(message);
			else if(pLogType == LogType.Error)
			    Debug.LogError(message);
		}
	}
	
	//**********************
	public static void LogDebug(string Message)
	{
        // Returns early unless mDisplayLevel is Debug.
        if((int) LogType.Debug < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
            
        if(Instance != null)
        {
            Instance.Write(Message, LogType.Debug);
        }
        else
        {
            // Without an instance, the message is buffered for the file and shown on the console
            // at once.
            mMsgBuf.AddLast(Message);
            if(mMsgBuf.Count > mMsgBufSize)
                mMsgBuf.RemoveFirst();
            
            Debug.Log(Message);
        }
	}
	//**********************
	public static void LogDebug(string pFormat, params object[] pParams)
	{
        if((int) LogType.Debug < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
       string Message = string.Format(pFormat, pParams);
        
        if(Instance != null)
        {
            Instance.Write(Message, LogType.Debug);
        }
        else
        {
            mMsgBuf.AddLast(Message);
            if(mMsgBuf.Count > mMsgBufSize)
                mMsgBuf.RemoveFirst();
            
            Debug.Log(Message);
        }
	}
	
	//**********************
	public static void Log(string Message)
	{
        if((int) LogType.Info < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
		if(Instance != null)
		{
			Instance.Write(Message, LogType.Info);   
		}	 
		else
		{
			mMsgBuf.AddLast(Message);
			if(mMsgBuf.Count > mMsgBufSize)
				mMsgBuf.RemoveFirst();
			
			Debug.Log(Message);
		}
	}
	//**********************
	public static void Log(string pFormat, params object[] pParams)
	{
        if((int) LogType.Info < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
       string Message = string.Format(pFormat, pParams);
        
        if(Instance != null)
        {
            Instance.Write(Message, LogType.Info);
        }
        else
        {
            mMsgBuf.AddLast(Message);
            if(mMsgBuf.Count > mMsgBufSize)
                mMsgBuf.RemoveFirst();
            
            Debug.Log(Message);
        }
	}
	
	//*********************
	public static void LogWarning(string Message)
	{
        if((int) LogType.Warning < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
		if(Instance != null)
		{
			Instance.Write(Message, LogType.Warning);   
		}	    
        else
        {
            mMsgBuf.AddLast(Message);
            Debug.LogWarning(Message);
        }
	}
    
    //*********************
    public static void LogWarning(string pFormat, params object[] pParams)
    {
        if((int) LogType.Warning < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
        string Message = string.Format(pFormat, pParams);
        if(Instance != null)
        {
            Instance.Write(Message, LogType.Warning);
        }	    
        else
        {
            mMsgBuf.AddLast(Message);
            Debug.LogWarning(Message);
        }
    }
    
	//********************
	public static void LogError(string Message)
	{
        if((int) LogType.Error < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }

        if(Instance != null)
		{
			Instance.Write(Message, LogType.Error);
		}	    
        else
        {
            mMsgBuf.AddLast(Message);
            Debug.LogError(Message);
        }
	}
	//****************
	public static void LogError(string pFormat, params object[] pParams)
	{
        if((int) LogType.Error < (int) mDisplayLevel) {
            return;   //no output if display type is less than debug
        }
        
        string Message = string.Format(pFormat, pParams);
        
        if(Instance != null)
        {
            Instance.Write(Message, LogType.Error);
        }
        else
        {
            mMsgBuf.AddLast(Message);
            Debug.LogError(Message);
        }
    }
    
    //********************
    public static void Assert(bool pCondition)
    {
        Assert(pCondition, " "); 
    }
    
	//********************
	public static void Assert(bool pCondition, string pAssertMsg)
	{
		if(!pCondition)  //with pAssertMsg can use to say What attribute is not set, e.g.
		{
			// The stack trace comes from Environment.StackTrace, so it includes the Assert frames
			// themselves.
			string Message = "Assert " + pAssertMsg + " Failed: \n" + Environment.StackTrace;
			if(Instance != null)
				Instance.Write(Message, LogType.Error);
			
			// Throws whatever mDisplayLevel is, and also when no instance exists, in which case
			// nothing is logged first.
			throw new System.NullReferenceException(Message);
		}
	}
	//********************
	public static void Assert(bool pCondition, string pFormat, params object[] pParams)
	{
		Assert(pCondition, string.Format(pFormat, pParams));
	}
}
