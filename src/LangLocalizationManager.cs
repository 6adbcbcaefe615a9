using UnityEngine;

/// <summary>
/// Gives the screens on its object the localization asset's language manager.
/// </summary>
public class LangLocalizationManager : MonoBehaviour
{
	public SmartLocalization.LanguageManager GetLangManager()
	{
		return SmartLocalization.LanguageManager.Instance;
	}
}
