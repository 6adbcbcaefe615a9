/*
 * Controls one variation entry with a highlight and an info popup created on demand.
 * ToggleVariationInfo builds the popup from AnimInfoPrefab the first time and places it relative
 * to this item. It then moves the popup under PositionParent while keeping its on-screen position,
 * and drives its animator through "Animstate". For one second after opening, taps are ignored;
 * after that, any screen tap closes the popup. The popup is reused on later opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIVariationInfoPanel : MonoBehaviour {

	public Text VariationText;

	public Image HighLight;
	public GameObject ButtonInfoText;
	public GameObject AnimInfoPrefab;
	public GameObject PositionParent;
	public string VariationInfoDisplayText;

	/// <summary>
	/// 0 means the popup is closed; otherwise it holds the button ID used as the popup's animation
	/// state.
	/// </summary>
	int mVariationInfoAnimState;
	GameObject mAnimInfoObj;
	Animator mVariationInfoAnim;
	float mVarInfoToggleDelay;	//No instant closing
	Toggle mToggle;

	// Use this for initialization
	void Start () {
		mToggle = gameObject.GetComponent<Toggle>();
		mVariationInfoAnimState = 0;
		mAnimInfoObj = null;
		mVariationInfoAnim = null;
		mVarInfoToggleDelay = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {

		// The delay counts down only while positive; taps are checked only once it reaches zero.
		if (mVarInfoToggleDelay <= 0)
		{
			if (GenMiscHelpers.ScreenTap())
			{
				if (mVariationInfoAnimState > 0)
				{
					HideVariationInfo();
				}
			}
		}
		else
		{
			mVarInfoToggleDelay -= Time.deltaTime;
		}
	}

	// The info object lives under PositionParent, not under this item, so it goes with the item.
	void OnDestroy () {
		if (mAnimInfoObj != null)
		{
			Destroy(mAnimInfoObj);
		}
	}

	public void ToggleState(bool pToggleState)
	{
		HighLight.enabled = pToggleState;;
	}

	public bool IsEnabled()
	{
		// mToggle is fetched in Start, so this must not be called before Start runs.
		return mToggle.isOn;
	}

	public void ToggleVariationInfo(int pButtonID)
	{
		if (mVariationInfoAnimState == 0)
		{
			//Create anim prefab
			AddAnimInfoObj();
			
			mVarInfoToggleDelay = 1.0f;
			mVariationInfoAnimState = pButtonID;
			mVariationInfoAnim.SetInteger("Animstate", mVariationInfoAnimState);
		}
		else
		{
			HideVariationInfo();
		}
	}

	public void HideVariationInfo()
	{
		mVarInfoToggleDelay = 0;
		mVariationInfoAnimState = 0;
		mVariationInfoAnim.SetInteger("Animstate", mVariationInfoAnimState);
	}

	void AddAnimInfoObj()
	{
		if (mAnimInfoObj != null)
		{
			// On reuse, VariationInfoDisplayText is not written again; the label keeps the text
			// from when the popup was first created.
			return;
		}
		mAnimInfoObj = GameObject.Instantiate(AnimInfoPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		// The popup is first parented without keeping world position, so the anchor values below
		// are relative to this item's own rect.
		mAnimInfoObj.transform.SetParent(this.gameObject.transform, false);

		//Position of anchor 
		RectTransform lRectTrans = mAnimInfoObj.GetComponent<RectTransform>();
		// Anchors at the item's bottom-right corner with a top-centre pivot, shifted 160 units
		// left: the popup's top edge meets the item's bottom, and its centre sits 160 units left
		// of the item's right edge.
		lRectTrans.anchorMax = new Vector2(1.0f, 0.0f);
		lRectTrans.anchorMin = new Vector2(1.0f, 0.0f);
		lRectTrans.pivot = new Vector2(0.5f, 1.0f);
		lRectTrans.anchoredPosition = new Vector2(-160f, 0);

		// Reparenting while keeping world position keeps the on-screen spot computed above but
		// takes the popup out of this item's hierarchy; PositionParent is its final parent.
		mAnimInfoObj.transform.SetParent(this.gameObject.transform.parent, true);
		mAnimInfoObj.transform.SetParent(PositionParent.transform, true);

		mVariationInfoAnim = mAnimInfoObj.GetComponent<Animator>();

		// The prefab must have a direct child named "Text_VarInfo" with a Text component.
		mAnimInfoObj.transform.Find("Text_VarInfo").gameObject.GetComponent<Text>().text = VariationInfoDisplayText;
	}
}
