/*
 * Applies an options-dialog control's new value when the pointer is released on it, choosing one
 * of five handlers by the GameObject's name. Start looks up all five controls by name under
 * UIManager's options dialog, so each instance holds the whole set. Slider handlers save the value
 * to ConfigManager, pass it to SoundManager and save, but only if it changed. Toggle handlers
 * store the inverse of isOn, save, then apply the screen mode or cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PointerUp : MonoBehaviour, IPointerUpHandler
{
    private Slider sliderMusic;

    private Slider sliderAmbience;

    private Slider sliderSound;

    private Toggle toggleIsFullScreen;

    private Toggle toggleIsCustomCursor;

    void Start()
    {
        // Each lookup needs a child with exactly this name under dialogOptions.
        sliderMusic = UIManager.Instance.dialogOptions.transform.Find("SliderMusic").GetComponent<Slider>();
        sliderAmbience = UIManager.Instance.dialogOptions.transform.Find("SliderAmbience").GetComponent<Slider>();
        sliderSound = UIManager.Instance.dialogOptions.transform.Find("SliderSound").GetComponent<Slider>();
        toggleIsFullScreen = UIManager.Instance.dialogOptions.transform.Find("ToggleFullScreen").GetComponent<Toggle>();
        toggleIsCustomCursor = UIManager.Instance.dialogOptions.transform.Find("ToggleCustomCursor").GetComponent<Toggle>();
    }

    void Update()
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {   
        // These are separate ifs, but the names differ, so at most one handler runs.
        if (this.gameObject.name == "SliderMusic")
        {
            MusicSliderRelease();
        }

        if (this.gameObject.name == "SliderAmbience")
        {
            AmbienceSliderRelease();
        }

        if (this.gameObject.name == "SliderSound")
        {
            SoundSliderRelease();
        }

        if (this.gameObject.name == "ToggleFullScreen")
        {
            IsFullScreenToggleClick();
        }

        if (this.gameObject.name == "ToggleCustomCursor")
        {
            IsCustomCursorToggleClick();
        }
    }

    /// <summary>
    /// music滑动条结束后，执行的操作
    /// </summary>
    public void MusicSliderRelease()
    {
        // Skips applying and saving when the release leaves the value unchanged, as with a click
        // and no drag.
        if (sliderMusic.value != ConfigManager.Instance.musicVolume)
        {
            ConfigManager.Instance.musicVolume = sliderMusic.value;
            SoundManager.Instance.SetMusicVolume(ConfigManager.Instance.musicVolume);
            ConfigManager.Instance.SaveConfigData();
        }
    }

    /// <summary>
    /// Ambience滑动条结束后，执行的操作
    /// </summary>
    public void AmbienceSliderRelease()
    {
        if (sliderAmbience.value != ConfigManager.Instance.ambienceVolume)
        {
            ConfigManager.Instance.ambienceVolume = sliderAmbience.value;
            SoundManager.Instance.SetAmbienceVolume(ConfigManager.Instance.ambienceVolume);
            ConfigManager.Instance.SaveConfigData();
        }
    }

    /// <summary>
    /// 音效滑动条结束后，执行的操作
    /// </summary>
    public void SoundSliderRelease()
    {
        if (sliderSound.value != ConfigManager.Instance.soundVolume)
        {
            ConfigManager.Instance.soundVolume = sliderSound.value;
            SoundManager.Instance.SetSoundVolume(ConfigManager.Instance.soundVolume);
            ConfigManager.Instance.SaveConfigData();
        }

        // The click sound plays on every release, changed or not, after the new volume has been
        // passed to SoundManager.
        SoundManager.Instance.PlayButtonClick();
    }

    /// <summary>
    /// 是否全屏toggle点击(结束)后，执行的操作
    /// </summary>
    public void IsFullScreenToggleClick()
    {
        // 设置管理器中的isFullScreen
        ConfigManager.Instance.isFullScreen = !toggleIsFullScreen.isOn;
        // A Toggle flips isOn on click, and the event system sends click after pointer-up. So isOn
        // still holds the old state here, and its inverse is the state the user is choosing.
        ConfigManager.Instance.SaveConfigData();

        // 改变界面显示模式
        if (ConfigManager.Instance.isFullScreen)
        {
            ConfigManager.Instance.ChangeResolution(true);
        }
        else
        {
            ConfigManager.Instance.ChangeResolution(false);
        }

        // 根据窗口显示模式重新计算UI缩放
        ConfigManager.Instance.CalcUIScaler();
    }

    /// <summary>
    /// 是否自定义鼠标toggle点击(结束)后，执行的操作
    /// </summary>
    public void IsCustomCursorToggleClick()
    {
        // 设置管理器中的isCustomCursor
        ConfigManager.Instance.isCustomCursor = !toggleIsCustomCursor.isOn;
        // Same inversion as the full-screen toggle, for the same event-order reason.
        ConfigManager.Instance.SaveConfigData();

        // 改变鼠标显示模式
        if (ConfigManager.Instance.isCustomCursor)
        {
            // A hotspot of Vector2.zero puts the click point at the texture's top-left corner.
            Cursor.SetCursor(UIManager.Instance.cursorTexture, Vector2.zero, CursorMode.Auto);
        }
        else
        {
            // A null texture restores the system cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
