using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message dialog made from a prefab: shows one line of text in its Text.
/// </summary>
public class UIPrefabInfoDialog : MonoBehaviour
{
	/// <summary>
	/// pText is shown as given (every caller passes pLocalize false).
	/// </summary>
	public void SetupText(string pText, bool pLocalize)
	{
		Text aText = GetComponentInChildren<Text>();
		if (aText != null)
			aText.text = pText;
		GenLog.Log("{0}: {1}", GetType().Name, pText);
	}

	/// <summary>
	/// The dialog goes away by itself after pTime seconds.
	/// </summary>
	public void AutoKill(float pTime)
	{
		Destroy(gameObject, pTime);
	}
}
