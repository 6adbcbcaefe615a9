/*
 * Owns the row of play buttons. It fades the whole bar in and out through its CanvasGroup, turns
 * single buttons on or off and swaps button labels with a one-step undo. The mIx constants name
 * button modes: the poker handler uses 0 to 5 and the Teen Patti handler 5 to 9, and the low
 * values double as slot indexes. Enable and Disable set up an IcNumberChanger, and Update copies
 * its value into the alpha each frame until the change stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIPlayButtons : MonoBehaviour
{
    public const int mIxRaise = 0;
    public const int mIxCall = 1;
    public const int mIxCheck = 2;
    public const int mIxAllIn = 3;
    public const int mIxAllInRaise = 4;
    public const int mIxFold = 5;
    public const int mIxSideshow = 6;
    public const int mIxShow = 7;
    public const int mIxSeeCards = 8;
    public const int mIxBet = 9;

    public GameObject[] Buttons;
    public Text[] ButtonLabels;

    /// <summary>
    /// One saved label for each of the first three slots, put back by ChangeButtonLabel when it
    /// gets a null label.
    /// </summary>
    private string[] mPrevButtonLabel;

    // tansition state
    private IcNumberChanger mAlphaChanger;
    private CanvasGroup mCanvasGroup;
    private bool mIsAlphaChanging;

    // Use this for initialization
    void Start()
    {
        GenLog.Assert(ReferenceEquals(this.Buttons, null) == false);
        GenLog.Assert(this.Buttons.Length > 0);

        this.mAlphaChanger = this.gameObject.GetComponent<IcNumberChanger>();
        this.mCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        GenLog.Assert(this.mAlphaChanger != null);
        GenLog.Assert(this.mCanvasGroup != null);

        this.mIsAlphaChanging = false;

        this.mPrevButtonLabel = new string[3];
        this.mPrevButtonLabel[0] = string.Empty;
        this.mPrevButtonLabel[1] = string.Empty;
        this.mPrevButtonLabel[2] = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.mIsAlphaChanging == true)
        {
            this.mCanvasGroup.alpha = this.mAlphaChanger.GetVal();
            if (this.mAlphaChanger.IsChanging() == false)
            {
                this.mIsAlphaChanging = false;
                // Once the change stops, the final alpha is clamped into the range 0 to 1.
                if (this.mCanvasGroup.alpha < 0.0f)
                {
                    this.mCanvasGroup.alpha = 0.0f;
                }
                else if (this.mCanvasGroup.alpha > 1.0f)
                {
                    this.mCanvasGroup.alpha = 1.0f;
                }
            }
        }
    }

    public void Disable(float pTimer)
    {
        // A bar that is nearly hidden snaps straight to 0 instead of running a fade.
        if (this.mCanvasGroup.alpha <= 0.03f)
        {
            this.mCanvasGroup.alpha = 0.0f;
            this.mAlphaChanger.IcEndChange();
            this.mAlphaChanger.SetVal(0.0f);
        }

        else
        {
            this.mIsAlphaChanging = true;
            this.mAlphaChanger.IcEndChange();
            this.mAlphaChanger.SetupChange(this.mCanvasGroup.alpha, 0.0f, pTimer, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);
        }

        // Input is cut off at once, even while the fade is still running.
        this.mCanvasGroup.interactable = false;
        this.mCanvasGroup.blocksRaycasts = false;
    }

    public void Enable(float pTimer)
    {
        this.mIsAlphaChanging = true;
        this.mAlphaChanger.IcEndChange();
        this.mAlphaChanger.SetupChange(this.mCanvasGroup.alpha, 1.0f, pTimer, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);

        // Input comes back at once, before the fade-in ends.
        this.mCanvasGroup.interactable = true;
        this.mCanvasGroup.blocksRaycasts = true;
    }
    public void Enable(float pTimer, bool[] pEnableVec, short[] pButtonModes, string[] pButtonLabels)
    {
        this.mIsAlphaChanging = true;
        this.mAlphaChanger.IcEndChange();
        this.mAlphaChanger.SetupChange(this.mCanvasGroup.alpha, 1.0f, pTimer, IcNumberChanger.IcNumberChangeMode.ICNCM_Linear);

        this.mCanvasGroup.interactable = true;
        this.mCanvasGroup.blocksRaycasts = true;

        // Only the first two labels are set, so pButtonLabels needs at least two entries, and slot
        // 2 keeps its text.
        this.ButtonLabels[1].text = pButtonLabels[1];
        this.ButtonLabels[0].text = pButtonLabels[0];

        if (pEnableVec == null || pEnableVec.Length == 0)
        {
            // With no flags, every button is fully shown and usable.
            foreach (GameObject go in this.Buttons)
            {
                CanvasGroup cg = go.GetComponent<CanvasGroup>();
                cg.alpha = 1.0f;
                cg.interactable = true;
                cg.blocksRaycasts = true;
            }
        }
        else
        {
            // True when any button is enabled, so the error logs only when every flag is false.
            bool anyEnabled = false;

            foreach (bool b in pEnableVec)
            {
                anyEnabled = anyEnabled || b;
            }

            if (anyEnabled == false)
            {
                GenLog.LogError("{0} Enable(): ALL BUTTONS ARE DISABLED!", this.GetType().FullName);
            }

            // Flags are read by slot index, so pEnableVec needs an entry for every button. Unlike
            // ButtonEnable, this loop leaves each button's alpha unchanged.
            for (int i = 0; i < this.Buttons.Length; ++i)
            {
                CanvasGroup cg = this.Buttons[i].GetComponent<CanvasGroup>();
                cg.interactable = pEnableVec[i];
                cg.blocksRaycasts = pEnableVec[i];
            }
        }
    }

    public void ButtonEnable(int pID, bool pEnable)
    {
        GenLog.Assert(pID >= 0);
        GenLog.Assert(pID < this.Buttons.Length);

        float tvalue = 0.0f;

        if (pEnable == true)
        {
            tvalue = 1.0f;
        }

        CanvasGroup cg = this.Buttons[pID].GetComponent<CanvasGroup>();
        cg.interactable = pEnable;
        cg.blocksRaycasts = pEnable;

        IcAlphaFader fader = this.Buttons[pID].GetComponent<IcAlphaFader>();
        GenLog.Assert(fader != null);

        // Fades this one button from its current alpha over 0.3 seconds.
        fader.StartFadeAuto(cg.alpha, tvalue, 0.3f);
    }

    public void ChangeButtonLabel(int pIndex, string pNewLabel)
    {
        if (pIndex < 0 || pIndex >= this.ButtonLabels.Length)
        {
            return;
        }

        // Example: changing "Raise" to "Confirm" saves "Raise", and a null call puts it back. A
        // second non-null change before the restore overwrites the saved text.
        if (pNewLabel == null)
        {
            this.ButtonLabels[pIndex].text = this.mPrevButtonLabel[pIndex];
        }
        else
        {
            this.mPrevButtonLabel[pIndex] = this.ButtonLabels[pIndex].text;
            this.ButtonLabels[pIndex].text = pNewLabel;
        }
    }
}
