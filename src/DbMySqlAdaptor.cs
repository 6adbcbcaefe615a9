using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

/// <summary>
/// The low level SQL calls under DBManager, over MySql.Data against MySQL/MariaDB.
/// Table and column names come from the IDBStorable classes and are quoted as identifiers; every
/// value travels as a parameter. A fetched row holds its columns in table order (ToSelf reads them
/// by position), with SQL NULL given as null.
/// </summary>
public class DbMySqlAdaptor
{
	MySqlConnection	mConnection;
	string			mConnStr;
	bool			mInitialized;

	public DbMySqlAdaptor()
	{
		mConnection = null;
		mConnStr = string.Empty;
		mInitialized = false;
	}

	public bool OpenDB(string pConnStr)
	{
		mConnStr = pConnStr;
		try
		{
			mConnection = new MySqlConnection(pConnStr);
			mConnection.Open();
			mInitialized = true;
		}
		catch (Exception lErr)
		{
			GenLog.LogError("{0}: OpenDB(): Failed to open the database: {1}", GetType().FullName, lErr.Message);
			mConnection = null;
			mInitialized = false;
		}
		return mInitialized;
	}

	public bool IsInitialized()
	{
		return mInitialized;
	}

	/// <summary>
	/// Reopens the connection when the server dropped it (for example after its idle timeout).
	/// </summary>
	public void CheckConnection()
	{
		if (!mInitialized)
			return;
		try
		{
			if (mConnection.State != System.Data.ConnectionState.Open || !mConnection.Ping())
			{
				GenLog.LogWarning("{0}: CheckConnection(): Connection lost, reopening.", GetType().FullName);
				mConnection.Close();
				mConnection.Open();
			}
		}
		catch (Exception lErr)
		{
			GenLog.LogError("{0}: CheckConnection(): {1}", GetType().FullName, lErr.Message);
		}
	}

	/// <summary>
	/// Runs the CREATE TABLE command built by DBManager. The text types that take no length in
	/// MySQL/MariaDB (MEDIUMTEXT(3) ...) are written there with one, so it is dropped for them.
	/// </summary>
	public void CreateTable(string pTableName, string pSqlCommand)
	{
		string lSql = Regex.Replace(pSqlCommand, @"\b(TINYTEXT|MEDIUMTEXT|LONGTEXT)\(\d+\)", "$1", RegexOptions.IgnoreCase);
		Execute(lSql, null, null);
		GenLog.Log("{0}: CreateTable(): {1} ready.", GetType().FullName, pTableName);
	}

	/// <summary>
	/// Returns the row whose key column holds pKey, or null when there is none.
	/// </summary>
	public object[] FetchDataRow(string pTableName, string pKeyColumn, string pKey)
	{
		string lSql = string.Format("SELECT * FROM {0} WHERE {1} = @pKey LIMIT 1;", Quote(pTableName), Quote(pKeyColumn));
		try
		{
			using (MySqlCommand lCmd = new MySqlCommand(lSql, mConnection))
			{
				lCmd.Parameters.AddWithValue("@pKey", pKey);
				using (MySqlDataReader lReader = lCmd.ExecuteReader())
				{
					if (!lReader.Read())
						return null;
					object[] lRow = new object[lReader.FieldCount];
					lReader.GetValues(lRow);
					for (int i = 0; i < lRow.Length; i++)
					{
						if (lRow[i] is DBNull)
							lRow[i] = null;
						else if (lRow[i] is byte[])
							lRow[i] = System.Text.Encoding.UTF8.GetString((byte[])lRow[i]);
					}
					return lRow;
				}
			}
		}
		catch (Exception lErr)
		{
			GenLog.LogError("{0}: FetchDataRow(): {1}: {2}", GetType().FullName, pTableName, lErr.Message);
			return null;
		}
	}

	/// <summary>
	/// Inserts one row; with pReplace an existing row with the same key is replaced.
	/// </summary>
	public void InsertData(string pTableName, List<string> pColumns, List<string> pValues, bool pReplace)
	{
		List<string> lCols = new List<string>();
		List<string> lParams = new List<string>();
		for (int i = 0; i < pColumns.Count; i++)
		{
			lCols.Add(Quote(pColumns[i]));
			lParams.Add("@p" + i);
		}
		string lSql = string.Format("{0} INTO {1} ({2}) VALUES ({3});", pReplace ? "REPLACE" : "INSERT",
			Quote(pTableName), string.Join(", ", lCols), string.Join(", ", lParams));
		Execute(lSql, pValues, null);
	}

	public void DeleteRecord(string pTableName, string pKeyColumn, string pKey)
	{
		string lSql = string.Format("DELETE FROM {0} WHERE {1} = @pKey;", Quote(pTableName), Quote(pKeyColumn));
		Execute(lSql, null, pKey);
	}

	public void UpdateRecord(string pTableName, string pKeyColumn, string pKey, List<string> pColumns, List<string> pValues)
	{
		if (pColumns.Count == 0)
			return;
		List<string> lSets = new List<string>();
		for (int i = 0; i < pColumns.Count; i++)
		{
			lSets.Add(Quote(pColumns[i]) + " = @p" + i);
		}
		string lSql = string.Format("UPDATE {0} SET {1} WHERE {2} = @pKey;", Quote(pTableName), string.Join(", ", lSets), Quote(pKeyColumn));
		Execute(lSql, pValues, pKey);
	}

	public void CloseDB()
	{
		if (mConnection != null)
		{
			mConnection.Close();
			mConnection = null;
		}
		mInitialized = false;
	}

	// Values become @p0, @p1 ... in order; pKey, when given, becomes @pKey.
	private void Execute(string pSql, List<string> pValues, string pKey)
	{
		try
		{
			using (MySqlCommand lCmd = new MySqlCommand(pSql, mConnection))
			{
				for (int i = 0; pValues != null && i < pValues.Count; i++)
				{
					lCmd.Parameters.AddWithValue("@p" + i, pValues[i]);
				}
				if (pKey != null)
				{
					lCmd.Parameters.AddWithValue("@pKey", pKey);
				}
				lCmd.ExecuteNonQuery();
			}
		}
		catch (Exception lErr)
		{
			GenLog.LogError("{0}: SQL failed: {1}: {2}", GetType().FullName, pSql, lErr.Message);
		}
	}

	private static string Quote(string pName)
	{
		return "`" + pName.Replace("`", "``") + "`";
	}
}
