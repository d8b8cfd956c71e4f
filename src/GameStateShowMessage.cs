/*
 * Shows the message dialog with UIManager's messageText copied into its text once, on entry, and
 * hides the dialog on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateShowMessage : FSMGameState
{
    public GameStateShowMessage() : base()
    {
        stateType = GAMESTATETYPE.GameStateShowMessage;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogMessage.SetActive(true);
        // The caller sets messageText (and messageFrom for the OK button) before entering.
        Text text = UnitySingletonPersistent<UIManager>.Instance.dialogMessage.transform.Find("Text").GetComponent<Text>();
        text.text = UnitySingletonPersistent<UIManager>.Instance.messageText;
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogMessage.SetActive(false);
    }

    public override void Update()
    {

    }

}
