using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The manager of the scene "Jigsaw3". Only its puzzle panel is here: the countdown to the skip
/// button, the debug key and the skip that ends the level, as in the other puzzle managers.
/// </summary>
public class Jigsaw3GameManager : MonoBehaviour {

	bool isCleared;
	bool isShowSkip;

	float timeLeft = 30.0f;

	GameObject UIDescription;
	GameObject UIButtonMenu;
	GameObject UIButtonSkip;
	GameObject UIButtonContinue;
	GameObject UITimePanel;
	Text textTimer;

	protected virtual string DescriptionKey { get { return "minigame_jigsaw3_desc"; } }

	// Use this for initialization
	void Start () 
	{
		InitUI ();
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
	}

	// Update is called once per frame
	void Update () 
	{
		// While paused, nothing advances, including the countdown.
		if (UnitySingletonPersistent<LevelManager>.Instance.bPaused)
		{
			return;
		}
		if (isCleared == false) 
		{
			UserInput ();
			ProcessSkip ();
		}
	}

	public void InitUI()
	{
		Camera.main.aspect = 16.0f / 9.0f;
		isShowSkip = false;
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime ();
		UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive (true);
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel/TextTimer").GetComponent<Text> ();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonMenu").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonContinue").gameObject;
		textTimer.text = ((int)Mathf.Round (timeLeft)).ToString ();
		UITimePanel.SetActive (true);
		UIDescription.SetActive (true);
		UIButtonContinue.SetActive (false);
		UIButtonMenu.SetActive (true);
		UIButtonSkip.SetActive (false);
		UIDescription.GetComponent<Text> ().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue(DescriptionKey);
	}

	public void ProcessSkip()
	{
		// After the skip button appears the countdown stops for good.
		if (isShowSkip) 
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0.0f) 
		{
			isShowSkip = true;
			UITimePanel.SetActive (false);
			UIDescription.SetActive (true);
			UIButtonContinue.SetActive (false);
			UIButtonMenu.SetActive (true);
			UIButtonSkip.SetActive (true);
		}
		textTimer.text = ((int)Mathf.Round (timeLeft)).ToString ();
	}

	public void UserInput()
	{
		// F2 completes the level instantly, but only in debug mode or for cheat users.
		if (UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser()) 
		{
			if (Input.GetKeyUp(KeyCode.F2)) 
			{
				LevelComplete ();
			}
		}
	}

	/// <summary>
	/// This sets isCleared, so Update stops the input and the timer. Only continue remains visible.
	/// </summary>
	public void LevelComplete()
	{
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete ();
		isCleared = true;
		UITimePanel.SetActive (false);
		UIDescription.SetActive (false);
		UIButtonContinue.SetActive (true);
		UIButtonMenu.SetActive (false);
		UIButtonSkip.SetActive (false);
	}

	public void ButtonSkipClicked()
	{
		LevelComplete ();
	}
}
