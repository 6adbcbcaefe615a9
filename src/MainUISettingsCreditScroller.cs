/*
 * Scrolls a credits panel upward in a loop with a fade-in. ToggleScrolling(true) moves it to y =
 * -600, makes it transparent and waits 0.4 s. Update then raises it by YSpeed per second and fades
 * alpha up over about 0.3 s. Once the panel passes its height plus YGap, it jumps back to -600 and
 * fades in again. ToggleScrolling(false) only stops the movement.
 */
using UnityEngine;

public class MainUISettingsCreditScroller : MonoBehaviour
{
    public float YSpeed;
    public float YGap;

    private float mHeight;
    private float mAlpha;
    private bool mIsScrolling;
    private float mAlphaChanger;
    private float mDelay;
    private float mStartYPos;


    // Use this for initialization
    void Start()
    {
        mAlpha = 0.0f;
        mIsScrolling = false;
        // Height is read once here, so later resizes do not change the wrap point.
        mHeight = gameObject.GetComponent<RectTransform>().rect.height;
        mAlphaChanger = (1.0f / 0.3f); //make this an alpha of 1.0 over 0.3 seconds
        mDelay = 0.0f;
        mStartYPos = -600.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsScrolling)
        {
            mDelay -= Time.deltaTime;
            if (mDelay > 0.0f)
                return;

            Vector2 aPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
            // The wrap happens once y exceeds height + YGap; for example, a height of 800 with a
            // gap of 100 wraps past 900.
            if (aPos.y - mHeight - YGap > 0.0f)
            {
                aPos.y = mStartYPos;
                mAlpha = 0.0f;
                gameObject.GetComponent<CanvasGroup>().alpha = mAlpha;
            }
            else
            {
                aPos.y += YSpeed * Time.deltaTime;
            }
            gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(aPos.x, aPos.y);

            if (mAlpha < 1.0f)
            {
                mAlpha += mAlphaChanger * Time.deltaTime;
                gameObject.GetComponent<CanvasGroup>().alpha = mAlpha;
            }
        }
    }

    public void ToggleScrolling(bool pStartScroll)
    {
        mIsScrolling = pStartScroll;
        if (pStartScroll)
        {
            Vector2 aPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
            aPos.y = mStartYPos;
            gameObject.GetComponent<RectTransform>().anchoredPosition = aPos;
            mAlpha = 0.0f;
            gameObject.GetComponent<CanvasGroup>().alpha = mAlpha;
            mDelay = 0.4f;
        }
        else
        {
        }
    }
}
