/*
 * Binds the music and SFX sliders to AudioMixer parameters and keeps their values in PlayerPrefs.
 * On enable the sliders load the saved values, every frame the slider values are sent to the
 * mixers, and on disable they are saved. InitializePrefs applies the saved values without the menu
 * being enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class UI_Audio_Menu : MonoBehaviour {

    public AudioMixer musicMixer, sfxMixer;
    public Slider musicSlider;
    private float mSliderValue;
    public Slider sfxSlider;
    private float sfxSliderValue;

    void OnEnable()
    {
        GetPlayerPrefs();
        UpdateAudioValues();
    }

    void OnDisable()
    {
        SetPlayerPrefs();
    }

	// Use this for initialization
	void Start ()
    {
        GetSliderValues();
	}
	
	// Update is called once per frame
	void Update ()
    {
        GetSliderValues();
        UpdateAudioValues();
	}

    public void InitializePrefs()
    {
        GetPlayerPrefs();
        UpdateAudioValues();
    }

    void UpdateAudioValues()
    {
        // Slider values are passed unchanged as the mixer parameter values, so the slider ranges
        // must match the ranges of the exposed parameters.
        musicMixer.SetFloat("Music Volume", mSliderValue);
        sfxMixer.SetFloat("SFX Volume", sfxSliderValue);
    }

    void GetSliderValues()
    {
        mSliderValue = musicSlider.value;
        sfxSliderValue = sfxSlider.value;
    }

    void SetPlayerPrefs()
    {
        PlayerPrefs.SetFloat("Music Vol", mSliderValue);
        PlayerPrefs.SetFloat("SFX Vol", sfxSliderValue);
    }

    void GetPlayerPrefs()
    {
        // With no saved key, GetFloat returns 0, which the slider then clamps into its own range.
        musicSlider.value = PlayerPrefs.GetFloat("Music Vol");
        sfxSlider.value = PlayerPrefs.GetFloat("SFX Vol");
        GetSliderValues();
    }

}
