using UnityEngine;

/// <summary>
/// Moves its object's position from one point to another over a given time.
/// </summary>
public class IcObjectMover : MonoBehaviour
{
	public enum MovementMode
	{
		MM_Deccel,
	}

	private Vector3 mFrom;
	private Vector3 mTo;
	private float mTime;
	private float mElapsed = -1.0f;

	public void StartMove(Vector3 pFrom, Vector3 pTo, float pTime, MovementMode pMode)
	{
		mFrom = pFrom;
		mTo = pTo;
		mTime = pTime;
		mElapsed = 0.0f;
		transform.position = pFrom;
	}

	void Update()
	{
		if (mElapsed < 0.0f)
			return;
		mElapsed += Time.deltaTime;
		float aT = mTime > 0.0f ? Mathf.Clamp01(mElapsed / mTime) : 1.0f;
		// MM_Deccel: fast at the start, slowing to a stop at the end.
		aT = 1.0f - (1.0f - aT) * (1.0f - aT);
		transform.position = Vector3.Lerp(mFrom, mTo, aT);
		if (aT >= 1.0f)
			mElapsed = -1.0f;
	}
}
