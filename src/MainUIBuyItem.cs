using UnityEngine;

public class MainUIBuyItem : MonoBehaviour {
	/// <summary>
	/// Set by MainUIBuyHandler when the item is created.
	/// </summary>
	public string mPurchaseID;

	// Use this for initialization
	void Start () {
	
	}
}
