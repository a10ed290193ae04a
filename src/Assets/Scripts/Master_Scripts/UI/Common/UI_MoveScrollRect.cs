/*
 * Scrolls a ScrollRect continuously while a direction is held. MoveUp or MoveDown sets a flag,
 * Update nudges the normalized position by scrollRate each frame, and CancelMove clears both
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MoveScrollRect : MonoBehaviour
{
    public ScrollRect scrollRect;
    public bool isHorizontal;
    private bool scrollUp, scrollDown;

    /// <summary>
    /// The step is applied per frame, not per second, so 0.02 crosses the full range in 50 frames
    /// whatever the frame rate.
    /// </summary>
    public float scrollRate = 0.02f;

    private void Update()
    {
        if(scrollUp == true)
        {
            ScrollUp();
        }

        // Both flags can be set at once, in which case the up and down steps cancel out each
        // frame.
        if(scrollDown == true)
        {
            ScrollDown();
        }
    }

    public void MoveUp()
    {
        scrollUp = true;
    }

    public void MoveDown()
    {
        scrollDown = true;
    }

    public void CancelMove()
    {
        scrollUp = false;
        scrollDown = false;
    }

    private void ScrollUp()
    {
        if(isHorizontal == true)
        {
            scrollRect.horizontalNormalizedPosition += scrollRate;

            // Normalized positions run from 0 to 1; clamping stops a step from overshooting the
            // end.
            if(scrollRect.horizontalNormalizedPosition > 1f)
            {
                scrollRect.horizontalNormalizedPosition = 1f;
            }

        }

        else
        {
            scrollRect.verticalNormalizedPosition += scrollRate;

            if(scrollRect.verticalNormalizedPosition > 1f)
            {
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }
    }

    private void ScrollDown()
    {
        if(isHorizontal == true)
        {
            scrollRect.horizontalNormalizedPosition -= scrollRate;

            if(scrollRect.horizontalNormalizedPosition < 0f)
            {
                scrollRect.horizontalNormalizedPosition = 0f;
            }
        }

        else
        {
            scrollRect.verticalNormalizedPosition -= scrollRate;

            if(scrollRect.verticalNormalizedPosition < 0f)
            {
                scrollRect.verticalNormalizedPosition = 0f;
            }
        }
    }
}
