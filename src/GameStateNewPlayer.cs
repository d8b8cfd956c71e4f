/*
 * Shows the new-player dialog while the state machine is in this state and hides it on exit; the
 * state does no per-frame work.
 */
using UnityEngine;

public class GameStateNewPlayer : FSMGameState
{
    public GameStateNewPlayer() : base()
    {
        stateType = GAMESTATETYPE.GameStateNewPlayer;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogNewPlayer.SetActive(true);
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogNewPlayer.SetActive(false);
    }

    public override void Update()
    {

    }

}
