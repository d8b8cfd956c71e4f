using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the six item buttons of the level panel. A found item shrinks the button away and leaves
/// it waiting for a new item; a new item grows it back. bFounded is set while it shrinks, bNewItem
/// while it grows.
/// </summary>
public class ButtonItem : MonoBehaviour
{
	public string IDs = string.Empty;
	public Text textObj;
	public bool bFounded = false;
	public bool bNewItem = false;
	public bool bWaitForNewItem = false;
	/// <summary>
	/// Seconds to shrink away or to grow back.
	/// </summary>
	float scaleTime = 0.5f;

	void Update()
	{
		if (bFounded) {
			ProcessFounded();
		} else if (bNewItem) {
			ProcessNewItem();
		}
	}

	public void StartFounded()
	{
		bFounded = true;
		bNewItem = false;
		bWaitForNewItem = false;
	}

	public void StartNewItem()
	{
		bFounded = false;
		bNewItem = true;
		bWaitForNewItem = false;
		transform.localScale = new Vector3(0, 0, 1);
		gameObject.SetActive(true);
	}

	public void ProcessFounded()
	{
		float scale = transform.localScale.x - Time.deltaTime / scaleTime;
		if (scale <= 0) {
			// Shrunk away: hidden until BringNewButtonItem gives it a new item.
			scale = 0;
			bFounded = false;
			bWaitForNewItem = true;
			gameObject.SetActive(false);
		}
		transform.localScale = new Vector3(scale, scale, 1);
	}

	public void ProcessNewItem()
	{
		float scale = transform.localScale.x + Time.deltaTime / scaleTime;
		if (scale >= 1) {
			scale = 1;
			bNewItem = false;
		}
		transform.localScale = new Vector3(scale, scale, 1);
	}
}
