/*
 * Shows the pot bet text and fades the panel's canvas group in or out through the attached fader,
 * remembering the last requested direction so that repeated requests are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIPOT : MonoBehaviour
{
    public Text BetText;
    
    private CanvasGroup mCanvasGrp;
    private IcAlphaFader mFader;
    private bool mFadeState;

    private void Start()
    {
        mCanvasGrp = this.gameObject.GetComponent<CanvasGroup>();
        GenLog.Assert(mCanvasGrp != null);
        mFader = this.gameObject.GetComponent<IcAlphaFader>();
        mFadeState = false;
    }

    private void Update()
    {
    }

    public void SetText(string pText)
    {
        BetText.text = pText;
    }

    public void Fade(bool pFadeIn, float pTime)
    {
        // mFadeState starts false, so a fade-out requested before any fade-in returns here and
        // alpha is left alone.
        if (pFadeIn == mFadeState)
        {
            return; // already done!
        }        

        // A zero or negative duration throws before any state changes.
        if (pTime <= 0)
        {
            throw new System.ArgumentOutOfRangeException("PlayUIPOT: Fade(): pTime is invalid: [" + pTime + "]");
        }

        float start = mCanvasGrp.alpha;
        float end = 0.0f;
        if (pFadeIn)
        {
            end = 1.0f;
        }

        mFader.StartFadeAuto(start, end, pTime);
        mFadeState = pFadeIn;
    }
}
