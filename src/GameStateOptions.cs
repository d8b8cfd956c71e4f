/*
 * Opens the options dialog and fills its three volume sliders and two toggles from ConfigManager's
 * current values, then hides the dialog on leaving. The values are read again on every entry, so
 * the controls show whatever was last saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateOptions : FSMGameState
{
    public GameStateOptions() : base()
    {
        stateType = GAMESTATETYPE.GameStateOptions;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogOptions.SetActive(true);

        // The controls show the saved settings; PointerUp saves what the player changes.
        UnitySingletonPersistent<UIManager>.Instance.sliderMusic.value = UnitySingletonPersistent<ConfigManager>.Instance.musicVolume;
        UnitySingletonPersistent<UIManager>.Instance.sliderAmbience.value = UnitySingletonPersistent<ConfigManager>.Instance.ambienceVolume;
        UnitySingletonPersistent<UIManager>.Instance.sliderSound.value = UnitySingletonPersistent<ConfigManager>.Instance.soundVolume;
        UnitySingletonPersistent<UIManager>.Instance.toggleFullScreen.isOn = UnitySingletonPersistent<ConfigManager>.Instance.isFullScreen;
        UnitySingletonPersistent<UIManager>.Instance.toggleCustomCursor.isOn = UnitySingletonPersistent<ConfigManager>.Instance.isCustomCursor;
    }

    public override void OnExit()
    {
        // Leaving the state only hides the dialog; nothing is copied back to ConfigManager here.
        UnitySingletonPersistent<UIManager>.Instance.dialogOptions.SetActive(false);
    }

    public override void Update()
    {

    }

}
