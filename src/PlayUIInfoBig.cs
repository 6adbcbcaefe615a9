/*
 * Shows a big info message for a set time: ShowInfo sets the text and font size and switches the
 * animator's DisplayState to 1, and Update calls HideInfo once the timer runs out, which sets it
 * back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIInfoBig : MonoBehaviour
{
    public Text InfoText;
    private Animator mAnimator;
    private float    mTimer;
    private int      mDisplayState;
    private int      mFontSize;

    private void Start()
    {
        mAnimator     = gameObject.GetComponent<Animator>();
        mDisplayState = 0;
        mTimer        = 0.0f;
        // Base font size from the scene, used as the reference for every ShowInfo.
        mFontSize     = InfoText.fontSize;
    }

    private void Update()
    {
        if (mDisplayState == 1)
        {
            mTimer -= Time.deltaTime;
            if (mTimer <= 0.0f)
            {
                HideInfo();
            }
        }
    }


    public void ShowInfo(string pInfoStr, float pTimer, int pFontSizeIncr)
    {
        // The size is clamped to at least 1, e.g. base 30 with -40 gives 1.
        int fontSize = mFontSize + pFontSizeIncr;
        if (fontSize < 1)
            fontSize = 1;

        InfoText.text     = pInfoStr;
        InfoText.fontSize = fontSize;
        mTimer            = pTimer;
        mDisplayState     = 1;
        mAnimator.SetInteger("DisplayState", mDisplayState);
    }

    public void ShowInfo(string pInfoStr, float pTimer)
    {
        InfoText.text     = pInfoStr;
        InfoText.fontSize = mFontSize;
        mTimer = pTimer;
        mDisplayState = 1;
        mAnimator.SetInteger("DisplayState", mDisplayState);
    }

    public void HideInfo()
    {
        // Hiding does nothing unless a message is showing.
        if (mDisplayState != 1)
            return;
        mDisplayState = 0;
        mAnimator.SetInteger("DisplayState", mDisplayState);
    }
}
