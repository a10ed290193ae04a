/*
 * Drives a selection glow. Each frame it compares ClickToSelect's selected flag with isGlowing. On
 * a change it sets the material's _GlowColor to glowColor or black.
 */
using UnityEngine;

public class shaderGlow : MonoBehaviour
{
    public Color glowColor = Color.yellow;
    public Renderer glowRenderer;
    public bool isGlowing;

    private ClickToSelect clickToSelect;

    void Awake()
    {
        clickToSelect = GetComponent<ClickToSelect>();
        // The renderer falls back in order: the Inspector value, then the selection script's
        // renderer, then the first renderer among the children.
        if (glowRenderer == null && clickToSelect != null)
            glowRenderer = clickToSelect.rend;
        if (glowRenderer == null)
            glowRenderer = GetComponentInChildren<Renderer>();
    }

    // the unit glows in its colour while it is selected
    void Update()
    {
        bool selected = clickToSelect != null && clickToSelect.selected;
        if (selected != isGlowing)
        {
            if (selected)
                lightOn();
            else
                lightOff();
        }
    }

    public void lightOn()
    {
        isGlowing = true;
        // Reading Renderer.material gives this renderer its own material instance, so objects
        // sharing the original material do not glow with it.
        if (glowRenderer != null)
            glowRenderer.material.SetColor("_GlowColor", glowColor);
    }

    public void lightOff()
    {
        isGlowing = false;
        if (glowRenderer != null)
            glowRenderer.material.SetColor("_GlowColor", Color.black);
    }
}
