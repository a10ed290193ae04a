/*
 * Each frame fills the health image with health out of 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HealthBar_Text : MonoBehaviour
{
	public Image healthSlider;
	public Text healthText;

	float fillAmount;

	public Color goodColor;
	public Color badColor;

    public float colorToggleThreshold = 0.3f;

	public NPCStats npcStats;

	void Update ()
	{
		if (npcStats == null) {
			return;
		}

		// For example, health 25 gives 0.25, which is under the default 0.3 threshold, so the bar
		// turns badColor.
		healthSlider.fillAmount = (npcStats.health / 100f);

        if (healthSlider.fillAmount < colorToggleThreshold)
        {
            healthSlider.color = badColor;
        } else
        {
            healthSlider.color = goodColor;
        }
	}
}
