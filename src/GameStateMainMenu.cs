/*
 * Main menu state: on entry it diverts to a message state on Direct3D hardware with a shader level
 * below 20. Otherwise it sets the camera aspect, starts music, shows the menu and its five
 * buttons, and greets the player. If no player name is set, Update counts a one-second delay and
 * then switches to the new-player state. OnExit hides the five buttons but leaves the menu dialog
 * itself active.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateMainMenu : FSMGameState {

    /// <summary>
    /// Created armed with a one-second duration; it is re-armed on each entry and disarmed once it
    /// fires, so the new-player prompt opens at most once per visit.
    /// </summary>
    public TimedTask2 newPlayerDelayTimer = new TimedTask2(true, 1.0f);

    public GameStateMainMenu() : base()
    {
        stateType = GAMESTATETYPE.GameStateMainMenu;
    }

    public override void OnEnter()
    {
        // The message replaces the main menu, so nothing below is set up.
        if (SystemInfo.graphicsDeviceType.ToString().StartsWith("Direct3D") && SystemInfo.graphicsShaderLevel < 20)
        {
            UnitySingletonPersistent<UIManager>.Instance.messageFrom = "Exit";
            UnitySingletonPersistent<UIManager>.Instance.messageText = "Your video card does not support this game.";
            UnitySingletonPersistent<StateManager>.Instance.ChangeState(GAMESTATETYPE.GameStateShowMessage);
            return;
        }

        // Sets a 16:9 aspect, about 1.78, whatever the shape of the window.
        Camera.main.aspect = 16f / 9f;

        UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(0);

        // Re-arms the delay so the new-player prompt can appear again on this visit.
        newPlayerDelayTimer.SetActive(true);
        UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.SetActive(true);


        Transform t = UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform;

        // Iterating a Transform visits only its direct children; the five buttons are matched by
        // name, and OnExit hides the same five.
        foreach (Transform tf in t)
        {
            if (tf.gameObject.name == "ButtonMainMenuContinue")
            {
                tf.gameObject.SetActive(true);
            }

            if (tf.gameObject.name == "ButtonMainMenuChangePlayer")
            {
                tf.gameObject.SetActive(true);
            }

            if (tf.gameObject.name == "ButtonMainMenuOptions")
            {
                tf.gameObject.SetActive(true);
            }

            if (tf.gameObject.name == "ButtonMainMenuGiftShop")
            {
                tf.gameObject.SetActive(true);
            }

            if (tf.gameObject.name == "ButtonMainMenuQuit")
            {
                tf.gameObject.SetActive(true);
            }
        }
      
        Text tx = UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform.Find("PlayerName").GetComponent<Text>();

        // An empty name shows the bt_mainmenu_welcome value alone; otherwise that value is
        // followed by ", " and the name.
        if (UnitySingletonPersistent<PlayerManager>.Instance.playerName == string.Empty)
        {
            tx.text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("bt_mainmenu_welcome");
        }
        else
        {
            tx.text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("bt_mainmenu_welcome") + ", " + UnitySingletonPersistent<PlayerManager>.Instance.playerName; 
        }
    }

    public override void OnExit()
    {
        

        Transform t = UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform;

        foreach (Transform tf in t)
        {
            if (tf.gameObject.name == "ButtonMainMenuContinue")
            {
                tf.gameObject.SetActive(false);
            }

            if (tf.gameObject.name == "ButtonMainMenuChangePlayer")
            {
                tf.gameObject.SetActive(false);
            }

            if (tf.gameObject.name == "ButtonMainMenuOptions")
            {
                tf.gameObject.SetActive(false);
            }

            if (tf.gameObject.name == "ButtonMainMenuGiftShop")
            {
                tf.gameObject.SetActive(false);
            }

            if (tf.gameObject.name == "ButtonMainMenuQuit")
            {
                tf.gameObject.SetActive(false);
            }
        }
    }

    public override void Update()
    {

        // Counts only while no player name is set and the timer is armed; once a name exists the
        // prompt does not appear.
        if (UnitySingletonPersistent<PlayerManager>.Instance.playerName == string.Empty && newPlayerDelayTimer.GetActive())
        {
            NewPlayerDialog();
        }
    }

    public void NewPlayerDialog()
    {
        // Adds the frame time, so the prompt opens on the first frame at or past 1.0 s, about 60
        // frames at 60 fps.
        newPlayerDelayTimer.AddTime();

        if (newPlayerDelayTimer.IsTimeUp())
        {
            // Reset and disarm before changing state so the timer cannot fire again during this
            // visit.
            newPlayerDelayTimer.Reset();
            newPlayerDelayTimer.SetActive(false);

            ShowNewPlayerDialog();
        }
    }

    public void  ShowNewPlayerDialog()
    {
        // Sets the DialogNewPlayerFrom origin before the state change.
        UnitySingletonPersistent<UIManager>.Instance.SetUIFrom("DialogNewPlayerFrom",UIFROM.DialogNewPlayerFrom_FirstLevel);
        UnitySingletonPersistent<StateManager>.Instance.ChangeState(GAMESTATETYPE.GameStateNewPlayer);
    }
    
}
