/*
 * Shows a localized disclaimer once per player and app version. Start builds a PlayerPrefs key
 * from the player ID and the major.minor version. It destroys the object when nothing should show,
 * and otherwise fills the heading and body from localization keys. OnAcceptPressed starts a
 * fade-out, schedules destruction and raises the stored count, so later Starts for that key skip
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisclaimerScript : MonoBehaviour
{

    public Text mHeading;
    public Text mContent;
    public string HeadingKey;
    public string TextKey;

    private string mDisclaimerKey;

    public GameObject LangManagerObj;

    // Use this for initialization
    void Start ()
    {
        PlayerData pd = GenLocalDataCache.GetPlayerData();
        // Example: player 42 on version 1.3 gets a key ending in "_42_v1.3", so the next version
        // bump shows the panel again.
        mDisclaimerKey = "Diclaimer_" + pd.mPlayerID + "_v" + GameClient.mInstance.mMajorVersion + "." + GameClient.mInstance.mMinorVersion;
        // Shown while mShowDisclaimer holds (a log-out clears it) and this player has not accepted
        // this version.
        if (!GameClient.mInstance.mShowDisclaimer || PlayerPrefs.GetInt(mDisclaimerKey, 0) > 0)
        {
            Object.Destroy(this.gameObject);
            return;
        }

        SmartLocalization.LanguageManager langMan = LangManagerObj.GetComponent<LangLocalizationManager>().GetLangManager();
        mHeading.text = langMan.GetTextValue(HeadingKey);
        mContent.text = langMan.GetTextValue(TextKey);
    }


    public void OnAcceptPressed(float pDieTime)
    {
        Object.Destroy(this.gameObject, pDieTime);

        Animator animator = this.gameObject.GetComponent<Animator>();
        animator.SetInteger("DoFadeOut", 1);

        PlayerPrefs.SetInt(mDisclaimerKey, PlayerPrefs.GetInt(mDisclaimerKey, 0) + 1);
    }
}
