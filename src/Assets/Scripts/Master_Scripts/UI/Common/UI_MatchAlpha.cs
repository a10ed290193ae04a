/*
 * Copies this image's alpha onto every image in matchList whenever UpdateAlpha is called, keeping
 * each target's own RGB.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_MatchAlpha : MonoBehaviour
{
    public Image thisImage;
    public List<Image> matchList = new List<Image>();
    /// <summary>
    /// Scratch value reused for each image during UpdateAlpha.
    /// </summary>
    public Color tempColor;
    public float alpha;

    private void OnEnable()
    {
        if (thisImage == null)
        {
            thisImage = GetComponent<Image>();
        }
    }

    public void UpdateAlpha()
    {
        foreach (Image img in matchList)
        {
            if (thisImage != null)
            {
                tempColor = img.color;
                // Only alpha changes: a fully opaque red target with a source alpha of 0.3 becomes
                // red at 0.3.
                tempColor.a = thisImage.color.a;
                img.color = tempColor;
            }
        }
    }
}
