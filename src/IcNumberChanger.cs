using UnityEngine;

/// <summary>
/// Moves a number from one value to another over a given time. Update advances it with the frame
/// time: a changer left enabled runs by itself (the play buttons read it), a disabled one runs
/// only when its owner calls Update by hand (the portraits tick theirs).
/// </summary>
public class IcNumberChanger : MonoBehaviour
{
	public enum IcNumberChangeMode
	{
		ICNCM_Linear,
	}

	private float mFrom;
	private float mTo;
	private float mTime;
	private float mElapsed;
	private float mVal;
	private bool mIsChanging;

	public void SetupChange(float pFrom, float pTo, float pTime, IcNumberChangeMode pMode)
	{
		mFrom = pFrom;
		mTo = pTo;
		mTime = pTime;
		mElapsed = 0.0f;
		mVal = pFrom;
		mIsChanging = true;
	}

	public float GetVal()
	{
		return mVal;
	}

	public void SetVal(float pVal)
	{
		mVal = pVal;
	}

	public bool IsChanging()
	{
		return mIsChanging;
	}

	/// <summary>
	/// Stops the change where it is.
	/// </summary>
	public void IcEndChange()
	{
		mIsChanging = false;
	}

	/// <summary>
	/// Kept for the owners that tick by hand; the change advances in Update only.
	/// </summary>
	public void FixedUpdate()
	{
	}

	public void Update()
	{
		if (!mIsChanging)
			return;
		mElapsed += Time.deltaTime;
		float aT = mTime > 0.0f ? Mathf.Clamp01(mElapsed / mTime) : 1.0f;
		mVal = Mathf.Lerp(mFrom, mTo, aT);
		if (aT >= 1.0f)
			mIsChanging = false;
	}
}
