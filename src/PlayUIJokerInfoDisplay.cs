/*
 * Shows table info in one animated panel that has two layouts. The four-argument Setup fills in
 * the joker rows and the show option, and the one-argument Setup shows a close-to value. Each
 * Setup switches layout by setting CanvasGroup alpha. Show and Hide set the Animator's ShowPanel
 * flag, so Start must have cached the Animator first.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class PlayUIJokerInfoDisplay : MonoBehaviour
{
    public GameObject JokerInfoPanel;
    /*
     * Bets
     */
    public Text Joker1Info;
    public Text Joker2Info;
    public Text Joker3Info;
    public Text JokerDisplayOnShowInfo;
    public CanvasGroup Joker2InfoCG;
    public CanvasGroup Joker3InfoCG;

    /*
     * Close to
     */
    public GameObject CloseToPanel;
    public Text CloseTo;

    private Animator mAnim;
    public  LangLocalizationManager mLanManager;
    // Use this for initialization

    void Start()
    {
        this.mAnim = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        this.mAnim.SetBool("ShowPanel", true);
    }

    public void Hide()
    {
        this.mAnim.SetBool("ShowPanel", false);
    }

    public void Setup(long pJoker1Val, long pJoker2Val, long pJoker3Val, short pDisplayOnShow)
    {
        //Setup panel visibility
        JokerInfoPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
        CloseToPanel.GetComponent<CanvasGroup>().alpha = 0.0f;

        LanguageManager pLangMan = this.mLanManager.GetLangManager();
        Joker1Info.text = string.Format("{0}: {1}", pLangMan.GetTextValue("UI.Opens"), pJoker1Val);
        // A negative value hides this row; the old text remains but is invisible.
        if (pJoker2Val > -1)
        {
            Joker2InfoCG.alpha = 1;
            Joker2Info.text = string.Format("{0}: {1}", pLangMan.GetTextValue("UI.Opens"), pJoker2Val);
        }
        else
        {
            Joker2InfoCG.alpha = 0;
        }

        if (pJoker3Val > -1)
        {
            Joker3InfoCG.alpha = 1;
            Joker3Info.text = string.Format("{0}: {1}", pLangMan.GetTextValue("UI.Opens"), pJoker3Val);
        }
        else
        {
            Joker3InfoCG.alpha = 0;
        }

        // Only 1 reads as Yes, and the Yes and No words are fixed rather than localized.
        JokerDisplayOnShowInfo.text = string.Format("{0}: {1}", pLangMan.GetTextValue("UI.Tp.FixAlterOpenCardsShow"), pDisplayOnShow == 1 ? "Yes" : "No");
    }

    /// <summary>
    /// Close-to layout: it hides the joker rows and shows only this value.
    /// </summary>
    public void Setup(int pCloseTo)
    {
        //Setup panel visibility
        JokerInfoPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        CloseToPanel.GetComponent<CanvasGroup>().alpha = 1.0f;

        LanguageManager pLangMan = this.mLanManager.GetLangManager();
        CloseTo.text = string.Format("{0}: {1}", pLangMan.GetTextValue("UI.Tp.CloseTo"), pCloseTo);
    }
}
