using System.Collections;

/// <summary>
/// A record that DBManager stores in its own table: the table's name, key and column types, the
/// record as columns and values, and the record read back from a row (columns in table order).
/// </summary>
public interface IDBStorable
{
	string GetTableName();
	string GetPrimaryKey();
	void GetColumnTypes(IList pCols, IList pTypes, IList pSize);
	void GetList(IList pCols, IList pVals, bool pEverything);
	void ToSelf(object[] pVals);
}
