/*
 * Plays the click, error and menu-open sounds for UI, reached through a lazily found singleton.
 * Each play method skips the call while that source is already playing, so repeated triggers in
 * quick succession do not restart the sound.
 */
using UnityEngine;

public class UI_Audio : MonoBehaviour {//singleton for hover/PointerEnter/PointerOver audio

    private static UI_Audio s_singleton;

    public AudioSource click, error, menuOpen;

    public static UI_Audio singleton
    {

        get
        {
            if (s_singleton == null)
            {
                s_singleton = FindObjectOfType<UI_Audio>();
            }
            return s_singleton;
        }
    }

    public void PlayClick()
    {
        if(!click.isPlaying)        
            click.Play();
    }
    
    public void PLayError()
    {
        if(!error.isPlaying)
            error.Play();
    }

    public void PlayMenuOpen()
    {
        if(!menuOpen.isPlaying)
            menuOpen.Play();
    }
}
