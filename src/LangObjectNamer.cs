using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a localized label in the Text of its object: FormatString with the text of LabelKey, from
/// the language manager on LangObj, in place of {0}. The owner sets the fields (often right after
/// making the object) and the text is filled at Start, or at once through UpdateText.
/// </summary>
public class LangObjectNamer : MonoBehaviour
{
	public GameObject LangObj;
	public string LabelKey;
	public string FormatString = "{0}";

	void Start()
	{
		UpdateText();
	}

	public void UpdateText()
	{
		SmartLocalization.LanguageManager aLangMan = LangObj.GetComponent<LangLocalizationManager>().GetLangManager();
		GetComponent<Text>().text = string.Format(FormatString, aLangMan.GetTextValue(LabelKey));
	}
}
