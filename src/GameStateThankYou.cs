/*
 * Shows the thank-you dialog while this state is active and hides it on exit; the state does no
 * per-frame work.
 */
using UnityEngine;

public class GameStateThankYou : FSMGameState
{
    public GameStateThankYou() : base()
    {
        stateType = GAMESTATETYPE.GameStateThankYou;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogThankYou.SetActive(true);
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogThankYou.SetActive(false);
    }

    public override void Update()
    {

    }

}
