using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog made from a prefab with a heading, a body and the label of its accept button.
/// </summary>
public class UIAcceptDialog : MonoBehaviour
{
	public Text HeadingText;
	public Text ContentText;
	public Text ButtonText;

	public void SetupText(string pHeading, string pContent, string pButton)
	{
		HeadingText.text = pHeading;
		ContentText.text = pContent;
		ButtonText.text = pButton;
		GenLog.Log("{0}: {1}: {2}", GetType().Name, pHeading, pContent);
	}
}
