/*
 * Shows Teen Patti round statistics. Each SetupStatsDisplay call rewrites the blind, seen and pot
 * texts, shows or hides the blind and seen sub-panels by setting their canvas alpha, and fades the
 * whole panel in once when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUITeenPattiInfo : MonoBehaviour
{
    public Text TextBlindRoundsLeft;
    public Text TextBlindRoundsEndPlrID;
    public Text TextSeenRoundsLeft;
    public Text TextSeenRoundsEndPlrID;
    public Text TextPotMax;
    public GameObject BlindInfo;
    public GameObject SeenInfo;

    private IcAlphaFader mAlphaFader;
    private bool mIsVisible;

    private bool mBlindInfoVisible;
    private bool mSeenInfoVisible;

    // Use this for initialization
    void Start()
    {
        mAlphaFader = GetComponent<IcAlphaFader>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetupStatsDisplay(MpokerMsg.ServerSendsTPGameStats pStats,
                                  bool pDoShow,
                                  float pShowTimer)
    {

        // The texts are rewritten on every call, including after the panel has already faded in.
        TextBlindRoundsLeft.text = string.Format("{0}", pStats.mBlindRound);
        TextBlindRoundsEndPlrID.text = string.Format("{0}", pStats.mBlindRoundEndsAtPlayer);
        TextSeenRoundsLeft.text = string.Format("{0}", pStats.mSeenRound);
        TextSeenRoundsEndPlrID.text = string.Format("{0}", pStats.mSeenRoundEndsAtPlayer);
        TextPotMax.text = string.Format("{0}", pStats.mPotMax);

        // Progress 'blind' stage!
        if (pStats.mBlindRound == -1)
        {
            // If info is displayed, hide it.
            if (mBlindInfoVisible)
            {
                // A blind round of -1 hides the blind panel, and any value of 0 or more shows it.
                // The flag starts false and skips alpha writes when nothing changed. Other
                // negative values leave the panel as it is.
                mBlindInfoVisible = false;
                BlindInfo.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
        else if (pStats.mBlindRound >= 0)
        {
            // If info is hidden, show it.
            if (!mBlindInfoVisible)
            {
                mBlindInfoVisible = true;
                BlindInfo.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
        
        // Progress 'seen' stage!
        if (pStats.mSeenRound == -1)
        {
            // If info is displayed, hide it.
            if (mSeenInfoVisible)
            {
                // The seen panel follows the same rule, driven by mSeenRound.
                mSeenInfoVisible = false;
                SeenInfo.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
        else if (pStats.mSeenRound >= 0)
        {
            // If info is hidden, show it.
            if (!mSeenInfoVisible)
            {
                mSeenInfoVisible = true;
                SeenInfo.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }

        // Once faded in, mIsVisible stays true here, so later calls only refresh the texts and
        // sub-panels. When pDoShow is false the panel is not faded in.
        if (mIsVisible)
        {
            return;
        }

        if (pDoShow)
        {
            mAlphaFader.StartFadeAuto(0.0f, 1.0f, pShowTimer);
            mIsVisible = true;
        }
    }
}
