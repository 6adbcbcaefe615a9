/*
 * Buy-in dialog for a table. SetupBuyDialog fills the limit labels, bounds the slider and shows
 * the panel. The slider callback echoes the chosen amount, and OnButtonClick hides the panel and,
 * for the confirm button, sends the amount and the rebuy flag to the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUIRebuyDialog : MonoBehaviour
{
    public Text TextMin;
    public Text TextMax;
    public Text TextBuyIn;
    public Text TextCashBalance;
    public Slider BetSlider;
    public Toggle ReBuy;
    public Text buyIn;

    private Animator mAnimator;

    // Use this for initialization
    private void Start()
    {
        mAnimator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void ShowDialog()
    {
        mAnimator.SetBool("ShowPanel", true);
    }

    private void HideDialog()
    {
        mAnimator.SetBool("ShowPanel", false);
    }

    public void SetupBuyDialog(long pBetMin, long pBetMax, long pCashBalance)
    {
        GenLog.Assert(pBetMin >= 0,
                      "pBetMin >= 0: {0} >= 0", pBetMin);
        GenLog.Assert(pBetMax >= 0,
                      "pBetMax >= 0: {0} >= 0", pBetMax);
        GenLog.Assert(pBetMax >= pBetMin,
                      "pBetMax >= pBetMin: {0} >= {1}", pBetMax, pBetMin);

        TextMin.text = GenMiscHelpers.FormatMoney(pBetMin, true, 1000);
        TextMax.text = GenMiscHelpers.FormatMoney(pBetMax, true, 1000);

        TextBuyIn.text = GenMiscHelpers.FormatMoney(pBetMin, true, 1000);
        // The slider runs from the table minimum up to the smaller of the table maximum and the
        // player's balance. For example, min 100, max 1000 and balance 600 give a range of 100 to
        // 600.
        BetSlider.minValue = pBetMin;

        //to avoid the player being able to buy in with more that he can
        //afford into a game table
        if(pCashBalance > pBetMax)
        {
            BetSlider.maxValue = pBetMax;
        }
        else
        {
            BetSlider.maxValue = pCashBalance;
        }

        ReBuy.isOn = false;

        // The balance label is localized through its namer, so only the amount part of the format
        // string is built here before the namer refreshes the text.
        LangObjectNamer balanceNamer = TextCashBalance.gameObject.GetComponent<LangObjectNamer>();
        balanceNamer.FormatString = "{0}: " + GenMiscHelpers.FormatMoney(pCashBalance, true, 1000000);
        balanceNamer.UpdateText();

        ShowDialog();
    }

    public void OnButtonClick(int pButtonID)
    {
        // Any button closes the dialog. Only button 1 sends a buy-in, and it uses the slider value
        // cast to a whole amount.
        HideDialog();

        // SEND BET
        if (pButtonID == 1)
        {
            long betVal = (long)BetSlider.value;
            bool betRebuyToggle = ReBuy.isOn;
            ClientMessageSender.SendRefillData(betVal, betRebuyToggle);
        }
    }

    public void OnSliderValueChange()
    {
        TextBuyIn.text = BetSlider.value.ToString();
    }
}
