using UnityEngine;

/// <summary>
/// Fades the CanvasGroup of its object from one alpha to another; at the end the group takes
/// input only when it is visible.
/// </summary>
public class IcAlphaFader : MonoBehaviour
{
	private float mFrom;
	private float mTo;
	private float mTime;
	private float mElapsed = -1.0f;

	public void StartFadeAuto(float pFrom, float pTo, float pTime)
	{
		mFrom = pFrom;
		mTo = pTo;
		mTime = pTime;
		mElapsed = 0.0f;
		GetComponent<CanvasGroup>().alpha = pFrom;
	}

	void Update()
	{
		if (mElapsed < 0.0f)
			return;
		mElapsed += Time.deltaTime;
		float aT = mTime > 0.0f ? Mathf.Clamp01(mElapsed / mTime) : 1.0f;
		CanvasGroup aGroup = GetComponent<CanvasGroup>();
		aGroup.alpha = Mathf.Lerp(mFrom, mTo, aT);
		if (aT >= 1.0f)
		{
			mElapsed = -1.0f;
			aGroup.interactable = mTo > 0.0f;
			aGroup.blocksRaycasts = mTo > 0.0f;
		}
	}
}
