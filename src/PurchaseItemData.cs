/*
 * Maps one purchase record, an item id plus text for description, price and time, to and from a
 * row of four text columns, and ToSelf reads them by position in that order. Being a struct, a
 * copy is what changes when ToSelf is called on a copy, not the value it was copied from.
 */
using System;
using System.Collections;

public struct PurchaseItemData
{
    public int mItemID;
    public string mItemDescription;
    public string mItemPrice;
    public string mPurchaseDataTime;

    public string GetPrimaryKey()
    {
        return "mItemID";
    }

    public string GetTableName()
    {
        return "MpoPrlPurchaseRecZum1xx";
    }

    public void GetColumnTypes(IList pCols, IList pTypes, IList pSize)
    {
        pCols.Add("mItemID");
        pTypes.Add("TEXT");
        pSize.Add(16);


        pCols.Add("mItemDescription");
        pTypes.Add("TEXT");
        pSize.Add(16);

        pCols.Add("mItemPrice");
        pTypes.Add("TEXT");
        pSize.Add(16);

        pCols.Add("mPurchaseDataTime");
        pTypes.Add("TEXT");
        pSize.Add(16);
    }

    public void GetList(IList pCols, IList pVals, bool pEverything)
    {
        // The id is sent as text only on a full write; partial writes send just the non-empty text
        // fields.
        if (pEverything) { pCols.Add("mItemID"); pVals.Add(mItemID.ToString()); }

        if (mItemDescription != null && mItemDescription.Length > 0 || pEverything) { pCols.Add("mItemDescription"); pVals.Add(mItemDescription); }

        if (mItemPrice != null && mItemPrice.Length > 0 || pEverything) { pCols.Add("mItemPrice"); pVals.Add(mItemPrice); }

        if (mPurchaseDataTime != null && mPurchaseDataTime.Length > 0 || pEverything) { pCols.Add("mPurchaseDataTime"); pVals.Add(mPurchaseDataTime); }
    }

    public void ToSelf(object[] pVals)
    {
        int i = 0;
        // The id column is declared TEXT but is read back with ConvertToInt32.
        mItemID = NetGameUtil.ConvertToInt32(pVals[i++], 0);
        mItemDescription = Convert.ToString(pVals[i++]);
        mItemPrice = Convert.ToString(pVals[i++]);
        mPurchaseDataTime = Convert.ToString(pVals[i]);
    }



}
