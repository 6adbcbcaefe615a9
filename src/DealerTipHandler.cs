using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dealer-tip panel: shows the tip on offer; the player's confirm (OnPlayerTipsDealer) reads
/// it back. Shown and hidden through the CanvasGroup of its object.
/// </summary>
public class DealerTipHandler : MonoBehaviour
{
	public Text TipText;

	private long mTip;

	public void Setup(long pTip)
	{
		mTip = pTip;
		TipText.text = GenMiscHelpers.FormatMoney(pTip, true, 1000);
	}

	public long GetTip()
	{
		return mTip;
	}

	public void Show()
	{
		GetComponent<IcAlphaFader>().StartFadeAuto(GetComponent<CanvasGroup>().alpha, 1.0f, 0.3f);
	}

	public void Hide()
	{
		GetComponent<IcAlphaFader>().StartFadeAuto(GetComponent<CanvasGroup>().alpha, 0.0f, 0.3f);
	}
}
