/*
 * Applies the shared UI_Master_Settings style to the Text and/or Image on this object, so widgets
 * follow one central look without per-widget setup. Start disables the component during play, so
 * the restyling in Update runs only while editing. Text gets the title or subtitle colour plus the
 * shared font. Images get either the icon colour or one style's colour and sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ExecuteInEditMode lets Start and Update run in the editor, which is where all the restyling
/// happens.
/// </summary>
[ExecuteInEditMode]
public class UI_Match_Color : MonoBehaviour
{
    private Text _text;
    private bool hasText;
    private Image _image;
    private bool hasImage;

    [Header("Buttons")]
    public bool useStyle1;

    [Header("Background")]
    public bool useStyle2;

    [Header("Other")]
    public bool useStyle3;

    [Header("Header")]
    public bool useStyle4;

    [Header("Second Text Style")]
    public bool isSubTitleColor;

    [Header("Icon Style")]
    public bool isIcon;

    private void Start()
    {
        if(Application.isPlaying == true)
        {
            // Disabling stops Update during play; the component lookups below still run.
            enabled = false;
        }

        _text = GetComponent<Text>();
        _image = GetComponent<Image>();

        // These flags record once whether each component exists, so Update needs no lookup each
        // frame.
        if(_text != null)
        {
            hasText = true;
        }

        if(_image != null)
        {
            hasImage = true;
        }

    }

    private void Update()
    {
        if(hasText == true)
        {
            if(isSubTitleColor == true)
            {
                _text.color = UI_Master_Settings.singleton.subTitleColor;
            }

            else
            {
                _text.color = UI_Master_Settings.singleton.textColor;
            }

            // Best fit lets text in the shared font shrink to fit each box.
            _text.resizeTextForBestFit = true;
            _text.font = UI_Master_Settings.singleton.textFont;
        }

        if(hasImage == true)
        {
            // The icon flag takes precedence over every style flag and also makes the image ignore
            // raycasts.
            if(isIcon == true)
            {
                _image.color = UI_Master_Settings.singleton.iconColor;
                _image.preserveAspect = true;
                _image.raycastTarget = false;
            }

            else
            {
                // When several style flags are set, the first in the order 1 to 4 wins; with none
                // set, the default window colour and sprite apply.
                if(useStyle1 == true)
                {
                    _image.color = UI_Master_Settings.singleton.style1Color;
                    _image.sprite = UI_Master_Settings.singleton.style1Sprite;
                }

                else if(useStyle2 == true)
                {
                    _image.color = UI_Master_Settings.singleton.style2Color;
                    _image.sprite = UI_Master_Settings.singleton.style2Sprite;
                }

                else if(useStyle3 == true)
                {
                    _image.color = UI_Master_Settings.singleton.style3Color;
                    _image.sprite = UI_Master_Settings.singleton.style3Sprite;
                }

                else if(useStyle4 == true)
                {
                    _image.color = UI_Master_Settings.singleton.style4Color;
                    _image.sprite = UI_Master_Settings.singleton.style4Sprite;
                }

                else
                {
                    _image.color = UI_Master_Settings.singleton.windowColor;
                    _image.sprite = UI_Master_Settings.singleton.windowSprite;
                }
            }
        }
    }
}
