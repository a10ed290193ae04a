/*
 * Drives the challenge HUD: a hint text, an m:ss timer, and three bars showing how much of the
 * normal, silver and gold time limits held by ChallengeManager is left.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Challenge : MonoBehaviour {
    //Singleton
    private static UI_Challenge s_singleton;
    public static UI_Challenge singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_Challenge>();
            }
            return s_singleton;
        }
    }

    public Text timer;
    public Text toolTip;

    [Header("Bar Graphics")]
    public Slider normalSilder;
    public Slider silverSlider;
    public Slider goldSlider;

    [Header("Timers")]
    public float normalPercent;
    public float silverPercent;
    public float goldPercent;

    public void UpdateDescription(string hint, bool additive)
    {
        // Replaces the hint, or appends it after a space.
        if(!additive)
        {
            toolTip.text = hint;
        }
        else
        {
            toolTip.text = toolTip.text + " " + hint;
        }
    }

    public void UpdateTime(float time)
    {
        int seconds = Mathf.FloorToInt(time % 60);
        int minutes = Mathf.FloorToInt(time / 60);
        // Pads single-digit seconds, so 65 seconds shows "1:05" and 125 shows "2:05".
        if(seconds>9)
        {
            timer.text = minutes + ":" + seconds;
        }
        else
        {
            timer.text = minutes + ":0" + seconds;
        }
        UpdateTimers(time);
    }

    private void UpdateTimers(float time)
    {
        // Each bar shows the remaining fraction of its limit, clamped at 0. At 30 seconds, a
        // 60-second gold limit gives 0.5, and an infinite normal limit stays at 1.
        normalPercent = 1-(time / ChallengeManager.singleton.normalTime);
        silverPercent = 1-(time / ChallengeManager.singleton.silverTime);
        goldPercent = 1-(time / ChallengeManager.singleton.goldTime);
        if(normalPercent<0)
        {
            normalPercent = 0;
        }
        if (silverPercent < 0)
        {
            silverPercent = 0;
        }
        if (goldPercent < 0)
        {
            goldPercent = 0;
        }
        normalSilder.value = normalPercent;
        silverSlider.value = silverPercent;
        goldSlider.value = goldPercent;
    }
}
