/*
 * Game state that shows the confirm dialog and copies the UI manager's strConfirmText into its
 * child Text on entry, hiding the dialog on exit; the text is read only on entry, so it must be
 * set before this state is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateConfirm : FSMGameState
{
    public GameStateConfirm() : base()
    {
        stateType = GAMESTATETYPE.GameStateConfirm;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogConfirm.SetActive(true);
        Text text = UnitySingletonPersistent<UIManager>.Instance.dialogConfirm.transform.Find("Text").GetComponent<Text>();
        text.text = UnitySingletonPersistent<UIManager>.Instance.strConfirmText;
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogConfirm.SetActive(false);
    }

    public override void Update()
    {

    }
   
}
