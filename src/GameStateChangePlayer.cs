/*
 * Game state that shows the change-player dialog on entry and asks the UI manager to refresh its
 * player list, then hides the dialog on exit; Update does nothing.
 */
using UnityEngine;

public class GameStateChangePlayer : FSMGameState
{
    public GameStateChangePlayer() : base()
    {
        stateType = GAMESTATETYPE.GameStateChangePlayer;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogChangePlayer.SetActive(true);
        UnitySingletonPersistent<UIManager>.Instance.RefreshPlayerListbox();
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogChangePlayer.SetActive(false);
    }

    public override void Update()
    {

    }

}
