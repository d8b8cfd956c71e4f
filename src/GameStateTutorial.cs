/*
 * Shows the tutorial dialog filled with UIManager's tutorialText, read once on entry, and hides
 * the dialog on exit. The text is not refreshed while the state stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateTutorial : FSMGameState
{
    public GameStateTutorial() : base()
    {
        stateType = GAMESTATETYPE.GameStateTutorial;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogTutorial.SetActive(true);
        // MainLevelManager sets tutorialText before entering.
        Text text = UnitySingletonPersistent<UIManager>.Instance.dialogTutorial.transform.Find("Text").GetComponent<Text>();
        text.text = UnitySingletonPersistent<UIManager>.Instance.tutorialText;
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogTutorial.SetActive(false);
    }

    public override void Update()
    {

    }

}
