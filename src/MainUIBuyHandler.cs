/*
 * Rebuilds the purchase list under BuyContainer: it removes the old entries, fills the cached
 * buy-data list with random entries, creates one Prefab instance for each entry, writes the
 * entry's texts into named children and stacks the instances 100 units apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUIBuyHandler : MonoBehaviour {
	public GameObject Prefab;
	public GameObject BuyContainer;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private GameObject CreateFillObjectWithData(GameObject pParent, InAppBuyData pBuyData)
	{
		GameObject newObj = Instantiate(Prefab, pParent.transform.position, Quaternion.identity) as GameObject;
		// GetComponentsInChildren includes the root, and children are matched only by their exact
		// names; the root must carry MainUIBuyItem.
		Transform[] AllTrans = newObj.GetComponentsInChildren<Transform>();
		foreach(Transform aTrans in AllTrans) {
			GameObject aObj = aTrans.gameObject;
			if (aObj.name == "Text_Info") {
				Text aText = aObj.GetComponent<Text>();
				aText.text = pBuyData.mInfo1;
			} else if (aObj.name == "Text_Chips") {
				Text aText = aObj.GetComponent<Text>();
				aText.text = pBuyData.mInfo2;
			} else if (aObj.name == "Btn_Buy") {
				Text aBtnText = aObj.GetComponentInChildren<Text>();
				aBtnText.text = pBuyData.mCost;
			}
		}
		newObj.GetComponent<MainUIBuyItem>().mPurchaseID = pBuyData.mPurchaseID;
		return newObj;
	}

	public void UpdateBuyData()
	{
		// Destroy the existing nodes.
		foreach(Transform child in BuyContainer.transform) {
			// Destroy takes effect at the end of the frame, so the old entries still exist while
			// the new ones are added.
			Destroy(child.gameObject);
		}

		GenericData aGenericData = GenLocalDataCache.GetGenericData();
		CreateRandomBuyData(aGenericData.mBuyDataList);
		int currNode = 0;
		int distMul = 350;
		foreach (InAppBuyData aData in aGenericData.mBuyDataList) {
			GameObject newObj = CreateFillObjectWithData(BuyContainer, aData);
			// y = 350 - 100 × index, so entries 0 and 3 sit at 350 and 50; SetParent with false
			// keeps these values as the local position.
			newObj.transform.position = new Vector3(0, distMul + (currNode * -100), newObj.transform.position.z);
			newObj.transform.SetParent(BuyContainer.transform, false);
			newObj.transform.localScale = new Vector3(1f, 1f, 1f);
			currNode += 1;
		}
	}

	private void CreateRandomBuyData(List<InAppBuyData> pBuyDataList)
	{
		float DistApart = 2.929293f;
		pBuyDataList.Clear();
		// The integer Range excludes its upper bound, so 1 to 24 entries are made.
		int maxCount = Random.Range(1, 25);
		for (int i = 0; i < maxCount; ++i) {
			InAppBuyData aData = new InAppBuyData();
			float RandCost = Random.Range(0.99f, 99.99f);
			// The bonus rises linearly from 110% at a cost of 0.99 to about 400% at 99.99; for
			// example a cost of 0.99 gives 0.99 × 2.1 × 10000 = 20790 chips.
			float increase = (RandCost - 0.99f) * DistApart + 110f;
			aData.mCost = RandCost.ToString("C");
			aData.mInfo1 = increase + "% Extra!";
			aData.mInfo2 = ((RandCost + RandCost * increase / 100f) * 10000f).ToString();
			aData.mPurchaseID = Random.Range(1, 100).ToString();
			pBuyDataList.Add(aData);
		}
	}
}
