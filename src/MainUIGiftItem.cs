/*
 * Stores the gift id and target person id of a gift-list row.
 */
using UnityEngine;

public class MainUIGiftItem : MonoBehaviour {
	
	public string mGiftTargetID;
	public string mGiftID;
	
}
