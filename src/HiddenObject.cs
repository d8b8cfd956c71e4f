using UnityEngine;

/// <summary>
/// One entry of a scene's hidden-object list: the ids of its objects ("[4]" or "[4][9]"), the text
/// its item button shows, and whether it is waiting, on a button, or found.
/// </summary>
public class HiddenObject
{
	public string IDs = string.Empty;
	public string Text = string.Empty;
	public HiddenObjectState HOState = HiddenObjectState.None;
}
