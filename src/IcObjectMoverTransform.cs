using UnityEngine;

/// <summary>
/// Moves the anchored position of its object's RectTransform from one point to another over a
/// given time.
/// </summary>
public class IcObjectMoverTransform : MonoBehaviour
{
	public enum MovementMode
	{
		MM_Deccel,
	}

	private Vector2 mFrom;
	private Vector2 mTo;
	private float mTime;
	private float mElapsed = -1.0f;

	public void StartMove(Vector2 pFrom, Vector2 pTo, float pTime, MovementMode pMode)
	{
		mFrom = pFrom;
		mTo = pTo;
		mTime = pTime;
		mElapsed = 0.0f;
		GetComponent<RectTransform>().anchoredPosition = pFrom;
	}

	void Update()
	{
		if (mElapsed < 0.0f)
			return;
		mElapsed += Time.deltaTime;
		float aT = mTime > 0.0f ? Mathf.Clamp01(mElapsed / mTime) : 1.0f;
		// MM_Deccel: fast at the start, slowing to a stop at the end.
		aT = 1.0f - (1.0f - aT) * (1.0f - aT);
		GetComponent<RectTransform>().anchoredPosition = new Vector2(Mathf.Lerp(mFrom.x, mTo.x, aT), Mathf.Lerp(mFrom.y, mTo.y, aT));
		if (aT >= 1.0f)
			mElapsed = -1.0f;
	}
}
