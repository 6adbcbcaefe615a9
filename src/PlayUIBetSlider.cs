using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Maps whole slider positions to a precomputed table of bet values.
/// </summary>
public class PlayUIBetSlider : MonoBehaviour
{
	public GameObject ChildSlider;
	public Text BetValueText;
	public Slider  Slider;

	private Animator mAnimator;
	private long[] mBetValues;

	// Use this for initialization
	void Start ()
	{
		mAnimator = this.gameObject.GetComponent<Animator>();
		GenLog.Assert(mAnimator != null);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void ToggleVisibility(bool pShow)
	{
		int animState = (pShow ? 1 : 0);

		if(mAnimator.GetInteger("BetsliderState") != animState){
			mAnimator.SetInteger("BetsliderState", animState);
		}
	}
	/// <summary>
	/// Steps start at pMinBet, may jump to pSecondBet, and the increment doubles after steps 3, 6,
	/// 9 and so on. The last entry is always pMaxBet. E.g. 10, 0, 100, 10 gives 10, 20, 30, 40, 60,
	/// 80, 100.
	/// </summary>
	public void SetupSlider(long pMinBet, long pSecondBet, long pMaxBet, long pRaiseIncrement)
	{
		if(pMinBet < 1){
			throw new ArgumentException("Minimum Bet (pMinBet) cannot be zero!");
		}
		if(pMaxBet < pMinBet){
			throw new ArgumentException("Minimum Bet (pMinBet) cannot be greater than max bet (pMaxBet)!");
		}
		// 1st pass: count how many steps there are:
		int betStepCount = 1;
		long curVal = pMinBet;
		long curIncr = pRaiseIncrement;
		// The first pass only counts steps so the array can be sized; it must follow the same
		// rules as the fill pass.
		while( curVal < pMaxBet){
			curVal += curIncr;
			if(betStepCount == 1 && pSecondBet > pMinBet){
				curVal = pSecondBet;
			}
			if((betStepCount > 0) && (betStepCount % 3 == 0)){
				curIncr *= 2;
			}
			betStepCount++;
		}
		GenLog.Assert(1 <= betStepCount);
		// 2nd pass: do the magic
		this.mBetValues = new long[betStepCount];
		curVal = pMinBet;
		curIncr = pRaiseIncrement;
		for(int i = 0; i < betStepCount; ++i){
			if(i == 1 && pSecondBet > pMinBet){
				curVal = pSecondBet;
			}
			this.mBetValues[i] = curVal;
			curVal += curIncr;
			if((i + 1) % 3 == 0){
				curIncr *= 2;
			}
		}
		// The last value may be closer to the one before it than a normal step.
		this.mBetValues[betStepCount - 1] = pMaxBet;

		this.Slider.minValue = 0; // start at zero, as long as we're only using whole ints
		this.Slider.maxValue = betStepCount - 1; // we added one step to the end of the list, even if it's wildly outside the step jumps
		Slider.value = 0;
		// Bet text is formatted with 1000 here; the chip panel uses 10000.
		this.BetValueText.text = GenMiscHelpers.FormatMoney(mBetValues[(int)Slider.value], true, 1000);
	}

	public void OnSliderValChanged()
	{
		long betVal = mBetValues[(int)Slider.value];
		this.BetValueText.text = GenMiscHelpers.FormatMoney(betVal, true, 1000);
	}

	public long GetBetValue()
	{
		long betVal = 0;
		if(Slider != null){
			betVal = mBetValues[(int)Slider.value];
		}
		else{
			GenLog.LogError("{0}, Slider is null", new System.Object[]{this.GetType()});
		}
		return betVal;
	}
}
