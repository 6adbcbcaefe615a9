/*
 * Fades a large info text in and out through an IcAlphaFader on the same object, tracking
 * visibility so repeated Show or Hide calls are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenBigInfoPanel : MonoBehaviour
{
    public Text InfoText;

    // Use this for initialization
    void Start ()
    {
        InitStuff();
    }

    void InitStuff()
    {
        mFader = gameObject.GetComponent<IcAlphaFader>();
        GenLog.Assert(mFader != null, "mFader != null");
    }

    // Update is called once per frame
    void Update ()
    {
	}


    public void Show(string pTextToShow)
    {
        // While the panel is already showing, new text is dropped instead of replacing the old
        // text.
        if (!mIsShowing)
        {
            // Show may run before Start, so the fader is fetched when first needed.
            if (mFader == null)
            {
                InitStuff();
            }

            InfoText.text = pTextToShow;
            mFader.StartFadeAuto(0.0f, 1.0f, 0.3f);
            mIsShowing = true;
        }
    }

    public void Hide()
    {
        if (mIsShowing)
        {
            mFader.StartFadeAuto(1.0f, 0.0f, 0.2f);
            mIsShowing = false;
        }
    }


    private IcAlphaFader mFader;
    private bool mIsShowing;
}
