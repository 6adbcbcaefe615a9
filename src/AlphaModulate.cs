using UnityEngine;

/// <summary>
/// Fades the renderer's alpha and passes the same fade to every child.
/// </summary>
public class AlphaModulate : MonoBehaviour
{
	float																		mFadeTimer;
	float																		mTimeCounter;
	float																		mEndTime;
	Color																		mStartColor;
	Color																		mEndColor;
	bool																		mIsFading;

	void	Start()
	{
		mIsFading = false;

		mFadeTimer	= 0.0f;
		mEndTime	= 0.0f;

		// Each added component does the same in its own Start, so the whole hierarchy gets one.
		for( int i = 0; i < gameObject.transform.childCount; ++i )
		{
			gameObject.transform.GetChild(i).gameObject.AddComponent<AlphaModulate>();
		}
	}

	void	Update()
	{
		if( mIsFading )
		{
			mFadeTimer -= Time.deltaTime;

			// The fade stops once the timer drops below zero, after a last step at the end colour.
			if( mFadeTimer >= 0 )
			{
				DoFade();
			}
			else
			{
				DoFade();
				mIsFading = false;
			}
		}
	}

	void	DoFade()
	{
		mTimeCounter += Time.deltaTime;
		Color tColor;
		// Example: with pTimer 2 s and 0.5 s elapsed, the ratio is 0.25, so alpha is a quarter of
		// the way to the target. Past 1 it holds the end colour.
		float tProgressRatio = mTimeCounter / mEndTime;
		if( tProgressRatio > 1 )
		{
			tColor = mEndColor;
		}
		else
		{
			tColor = Color.Lerp( mStartColor, mEndColor, tProgressRatio );
		}

		if( gameObject.GetComponent<Renderer>() != null )
		{
			// _Color takes precedence over _TintColor. Reading .material gives this renderer its
			// own material copy.
			if(gameObject.GetComponent<Renderer>().material.HasProperty("_Color"))
			{
				gameObject.GetComponent<Renderer>().material.SetColor("_Color", tColor);
			}	
			else if(gameObject.GetComponent<Renderer>().material.HasProperty("_TintColor"))
			{
				gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", tColor);
			}	
		}
	}

	public void StartFade( float pStartAlpha, float pTargetAlpha, float pTimer  )
	{
		if( gameObject.GetComponent<Renderer>() != null )
		{
			Color tmpColor;
			if(gameObject.GetComponent<Renderer>().material.HasProperty("_Color"))
			{
				tmpColor = gameObject.GetComponent<Renderer>().material.color;
			}	
			else if(gameObject.GetComponent<Renderer>().material.HasProperty("_TintColor"))
			{
				tmpColor = gameObject.GetComponent<Renderer>().material.GetColor("_TintColor");
			}
			else
			{
				// With neither property nothing of its own fades (DoFade sets neither); the children still do.
				tmpColor = Color.white;
			}
			
			// Only alpha changes; RGB keep the material's current values.
			mStartColor = new Color( tmpColor.r, tmpColor.g, tmpColor.b, pStartAlpha );
			mEndColor = new Color( tmpColor.r, tmpColor.g, tmpColor.b, pTargetAlpha );
		}
		
		mIsFading = true;
		mFadeTimer = pTimer;
		mEndTime = pTimer;
		mTimeCounter = 0.0f;

		for( int i = 0; i < gameObject.transform.childCount; ++i )
		{
			AlphaModulate	tAlphaMod = gameObject.transform.GetChild(i).gameObject.GetComponent<AlphaModulate>();
			// A child whose component is not added yet (added after Start, or its parent's Start not run) is skipped.
			if( tAlphaMod != null )
			{
				tAlphaMod.StartFade( pStartAlpha, pTargetAlpha, pTimer );
			}
		}
	}

}
