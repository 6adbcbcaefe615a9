/*
 * Applies an avatar picked in the chooser: the clicked button's sprite becomes the profile
 * button's displayed sprite, the chooser closes through the MainUIProfileDlg on the same
 * GameObject, and the choice is stored in the local cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUIProfileImgChooser : MonoBehaviour
{
    public GameObject ProfileButton;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ProfileImgChooseButtonClicked (GameObject pGobj)
    {
        Image	aCurrentChosenImg       = pGobj.GetComponent<Image>();
        Image	aMainMenuProfileImg     = ProfileButton.GetComponent<Image>();
        aMainMenuProfileImg.overrideSprite = aCurrentChosenImg.sprite;

        // Close Profile Chooser Window
        MainUIProfileDlg aMainUIProfileDlg    = base.gameObject.GetComponent<MainUIProfileDlg>();
        aMainUIProfileDlg.OnProfileImgChooserClose();
        GenLocalDataCache.SetPlayerProfileSprite(aCurrentChosenImg.sprite);
    }
}
