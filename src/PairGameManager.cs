/*
 * Runs a memory pairs game on a 6-by-4 board of 24 cards, with two cards for each of 12 faces
 * taken from one of three art sets. Start builds the UI, loads the card prefab, then lays out and
 * shuffles the cards. After that, Update polls clicks, the skip countdown and a pairGameState
 * machine each frame until every card is matched. Clicks pick cards only in WaitForInput. Each
 * PairItem's fade moves the machine on: a face or cover is swapped in when the card's alpha
 * reaches 0, and the next state begins when it is back at 1. Pausing through LevelManager freezes
 * input, timer and state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[Serializable]
public class PairGameManager : MonoBehaviour {
	/// <summary>
	/// The board is XNumber columns by YNumber rows of square cells, each CheckerWidth world units
	/// wide. offsetX defaults to 0, which centres the columns on x = 0, and offsetY moves the
	/// board's centre up.
	/// </summary>
	private static int XNumber = 6;
	private static int YNumber = 4;
	private static float CheckerWidth = 172;
	private static float offsetX;
	private static float offsetY = 39;
	/// <summary>
	/// Step of the pick, flip and compare cycle. MouseUp accepts clicks only while it is
	/// WaitForInput, and ChangeSpriteAndCheckMatch advances it.
	/// </summary>
	public PairGameState pairGameState;
	/// <summary>
	/// Set by LevelComplete; from then on Update skips input, the countdown, the state machine and
	/// the completion check.
	/// </summary>
	bool isCleared = false;
	bool isShowSkip = false;
	public GameObject BackgroundObject;
	/// <summary>
	/// Cards picked this turn, null when none is picked. Both are cleared together after a match or
	/// after a mismatched pair has flipped back.
	/// </summary>
	public PairItem selectedPairItem1;
	public PairItem selectedPairItem2;
	public GameObject prefabPairItem;
	public GameObject UIDescription = null;
	public GameObject UIButtonMenu = null;
	public GameObject UIButtonSkip = null;
	public GameObject UIButtonContinue = null;
	public GameObject UITimePanel = null;
	public GameObject UIPopMenu = null;
	public GameObject UIOptions = null;
	public Text textTimer;
	/// <summary>
	/// Seconds left before the skip button appears; InitUI replaces the 30 with the configured skip
	/// time.
	/// </summary>
	float timeLeft = 30f;
	public Sprite SpriteBackground = null;
	public Sprite SpriteLevelCover = null;
	public Sprite SpriteLevelID1 = null;
	public Sprite SpriteLevelID2 = null;
	public Sprite SpriteLevelID3 = null;
	public Sprite SpriteLevelID4 = null;
	public Sprite SpriteLevelID5 = null;
	public Sprite SpriteLevelID6 = null;
	public Sprite SpriteLevelID7 = null;
	public Sprite SpriteLevelID8 = null;
	public Sprite SpriteLevelID9 = null;
	public Sprite SpriteLevelID10 = null;
	public Sprite SpriteLevelID11 = null;
	public Sprite SpriteLevelID12 = null;
	int currentLevelID = -1;

	/// <summary>
	/// Cards keyed by their unique index 1 to 24; the shuffle and the completion check both rely on
	/// exactly these keys.
	/// </summary>
	private Dictionary<int, PairItem> pairItemDict = new Dictionary<int, PairItem>();

	/// <summary>
	/// Time.time at which a mismatched pair became fully visible, used to hold both faces up for
	/// half a second.
	/// </summary>
	float revealTime = -1;

	// Use this for initialization
	void Start () {
		InitUI();
		LoadPrefab();
		CreateLevel();
	}

	// Update is called once per frame
	void Update () {
		// Nothing runs while paused, so the skip countdown stops as well.
		if(UnitySingletonPersistent<LevelManager>.Instance.bPaused)
			return;
		if(!isCleared)
		{
			UserInput();
			ProcessSkip();
			// Runs after UserInput, so a click made this frame has already moved the state to
			// Item1Open or Item2Open.
			ChangeSpriteAndCheckMatch();
            if (CheckLevelComplete())
            {
				LevelComplete();
            }
		}
	}

	public void InitUI()
	{
		// Forces a 16:9 camera aspect so the board, laid out in fixed world units, is framed the
		// same whatever the window shape.
		Camera.main.aspect = 16f / 9f;
		isShowSkip = false;
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime();
		UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive(true);
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel/TextTimer").GetComponent<Text>();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonMenu").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonContinue").gameObject;
		// Shows the starting count, rounded to whole seconds, before the first Update runs.
		textTimer.text = Mathf.RoundToInt(timeLeft).ToString();
		UITimePanel.SetActive(true);
		UIDescription.SetActive(true);
		UIButtonContinue.SetActive(false);
		UIButtonMenu.SetActive(true);
		UIButtonSkip.SetActive(false);
		UIDescription.GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_pair_desc");
	}

	public void ProcessSkip()
	{
		if(!isShowSkip)
		{
			// Counts down only until the skip button is shown; after that, isShowSkip stops both
			// the countdown and the timer text updates.
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0)
			{
				isShowSkip = true;
				UITimePanel.SetActive(false);
				UIDescription.SetActive(true);
				UIButtonContinue.SetActive(false);
				UIButtonMenu.SetActive(true);
				UIButtonSkip.SetActive(true);
			}
			textTimer.text = Mathf.RoundToInt(timeLeft).ToString();
		}
	}

	public void LoadPrefab()
	{
		prefabPairItem = Resources.Load("PrefabPairItem") as GameObject;
	}

	public void CreateLevel()
	{
		// Maps the player's overall level to one of three art sets: level 10 uses set 1, 30 uses
		// set 2, 50 uses set 3, and any other value falls back to set 1.
		currentLevelID = 1;
		if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 10)
			currentLevelID = 1;
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 30)
			currentLevelID = 2;
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 50)
			currentLevelID = 3;
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
		LoadSprite(currentLevelID);
		BackgroundObject.GetComponent<SpriteRenderer>().sprite = SpriteBackground;
		// Pair items
		pairItemDict.Clear();
		GameObject pairItem = null;
		for(int i = 1; i < 13; i++)
		{
			pairItem = GameObject.Instantiate(prefabPairItem);
			PairItem p1 = pairItem.GetComponent<PairItem>();
			p1.sr = pairItem.GetComponent<SpriteRenderer>();
			p1.sr.sprite = SpriteLevelCover;
			// Cards i = 1 to 6 fill columns 0 to 5 of row k = 0, and cards 7 to 12 fill the same
			// columns of row k = 1. Each card also gets a twin, placed mirrored above it.
			int j = i <= 6 ? i - 1 : i - 6 - 1;
			int k = i <= 6 ? 0 : 1;
			// Worked example with offsetX 0: x = -516 + 86 + j*172, which gives column centres
			// from -430 to 430. For rows 0 and 1, y = -344 + 86 + 39 + k*172, which is -219 and
			// -47.
			float x = -1f * (XNumber * CheckerWidth) / 2f + CheckerWidth / 2f + j * CheckerWidth + offsetX;
			float y = -1f * (YNumber * CheckerWidth) / 2f + CheckerWidth / 2f + k * CheckerWidth + offsetY;
			p1.transform.position = new Vector3(x, y, 0f);
			// id is the face shared by both cards of a pair, while index is unique: pair i gets
			// indexes 2i-1 and 2i, which become the dictionary keys 1 to 24.
			p1.id = i;
			p1.index = i * 2 - 1;
			p1.isOpened = false;
			pairItemDict.Add(i * 2 - 1, p1);
			
			pairItem = GameObject.Instantiate(prefabPairItem);
			PairItem p2 = pairItem.GetComponent<PairItem>();
			p2.sr = pairItem.GetComponent<SpriteRenderer>();
			p2.sr.sprite = SpriteLevelCover;
			// Reflects the first card's y about offsetY: -219 becomes 297 and -47 becomes 125, so
			// the four rows sit 172 apart around y = 39.
			y = -1f * y + 2 * (offsetY);
			p2.transform.position = new Vector3(x, y, 0f);
			p2.id = i;
			p2.index = i * 2;
			p2.isOpened = false;
			pairItemDict.Add(i * 2, p2);
		}
		// Disorder
		Vector3 temp = Vector3.zero;
		// Shuffles by making 36 random swaps of card positions; keys, ids and indexes stay put,
		// and only where each card is drawn changes. Integer Random.Range excludes its upper
		// bound, so r1 and r2 fall in 1 to 24, and when they are equal the swap changes nothing.
		for(int i = 0; i < 36; i++)
		{
			int r1 = UnityEngine.Random.Range(1, 12 * 2 + 1);
			int r2 = UnityEngine.Random.Range(1, 12 * 2 + 1);
			temp = pairItemDict[r1].transform.position;
			pairItemDict[r1].transform.position = pairItemDict[r2].transform.position;
			pairItemDict[r2].transform.position = temp;
		}
	}
	
	public void LoadSprite(int levelID)
	{
		// Resource names are built from the set number; for example, set 2 loads PairBackground2,
		// Level2Cover and Level2ID1 to Level2ID12.
		SpriteBackground = Resources.Load<Sprite>("PairBackground" + levelID.ToString());
		SpriteLevelCover = Resources.Load<Sprite>("Level" + levelID.ToString() + "Cover");
		SpriteLevelID1 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID1");
		SpriteLevelID2 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID2");
		SpriteLevelID3 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID3");
		SpriteLevelID4 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID4");
		SpriteLevelID5 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID5");
		SpriteLevelID6 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID6");
		SpriteLevelID7 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID7");
		SpriteLevelID8 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID8");
		SpriteLevelID9 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID9");
		SpriteLevelID10 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID10");
		SpriteLevelID11 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID11");
		SpriteLevelID12 = Resources.Load<Sprite>("Level" + levelID.ToString() + "ID12");
	}

	public void UserInput()
	{
		// The F2 shortcut that finishes the level works only in debug mode or for a player flagged
		// by IsCheatUser.
		if(UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser()){
			if(Input.GetKeyUp(KeyCode.F2)){
				LevelComplete();
			}
		}
		MouseUp();
	}

	public void MouseUp()
	{
		// Ignores clicks while a card is flipping or while a pair is being shown or closed, which
		// also stops a third card from being picked.
		if(pairGameState != PairGameState.WaitForInput)
			return;
		if (Input.GetMouseButtonDown(0)) 
		{
			Vector3 ScreenMousePosition = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay(ScreenMousePosition);
			// A 2D cast with no direction from the click point finds the card collider under the
			// cursor.
			RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), Vector2.zero);
			if(hit2D.collider)
			{
				PairItem pairItem = hit2D.collider.GetComponent<PairItem>();
				// isOpened marks cards that are already matched, not cards that are merely face
				// up, so matched cards cannot be picked again.
				if(pairItem.isOpened)
					return;
				UnitySingletonPersistent<SoundManager>.Instance.PlayOpenPair();
				if(selectedPairItem1 == null) 
				{
					selectedPairItem1 = pairItem;
					pairGameState = PairGameState.Item1Open;
					OpenItem(selectedPairItem1);
				}
				else 
				{
					// A second click on the first picked card is ignored, so a card can never be
					// paired with itself.
					if(pairItem == selectedPairItem1)
						return;
					selectedPairItem2 = pairItem;
					pairGameState = PairGameState.Item2Open;
					OpenItem(selectedPairItem2);
				}
			}
		}
	}

	public void OpenItem(PairItem pairitem)
	{
		pairitem.Open();
	}

	/// <summary>
	/// Face sprites are chosen by id 1 to 12, and any other id leaves the sprite unchanged. With
	/// isopen false, the shared cover is put back.
	/// </summary>
	public void ChangeItemSprite(PairItem pairitem, bool isopen)
	{
		if(isopen)
		{
			if(pairitem.id == 1)
				pairitem.sr.sprite = SpriteLevelID1;
			else if(pairitem.id == 2)
				pairitem.sr.sprite = SpriteLevelID2;
			else if(pairitem.id == 3)
				pairitem.sr.sprite = SpriteLevelID3;
			else if(pairitem.id == 4)
				pairitem.sr.sprite = SpriteLevelID4;
			else if(pairitem.id == 5)
				pairitem.sr.sprite = SpriteLevelID5;
			else if(pairitem.id == 6)
				pairitem.sr.sprite = SpriteLevelID6;
			else if(pairitem.id == 7)
				pairitem.sr.sprite = SpriteLevelID7;
			else if(pairitem.id == 8)
				pairitem.sr.sprite = SpriteLevelID8;
			else if(pairitem.id == 9)
				pairitem.sr.sprite = SpriteLevelID9;
			else if(pairitem.id == 10)
				pairitem.sr.sprite = SpriteLevelID10;
			else if(pairitem.id == 11)
				pairitem.sr.sprite = SpriteLevelID11;
			else if(pairitem.id == 12)
				pairitem.sr.sprite = SpriteLevelID12;
			else
			{
			}
		}
		else
		{
			pairitem.sr.sprite = SpriteLevelCover;
		}

	}

	/// <summary>
	/// Advances the state by watching each card's fade in PairItem. Alpha is compared exactly with
	/// 0 and 1; this works because PairItem clamps its byte alpha to 0 and 255, which convert to
	/// exactly 0f and 1f. The face or cover is swapped at alpha 0, while the card is invisible.
	/// </summary>
	public void ChangeSpriteAndCheckMatch()
	{
		if(pairGameState == PairGameState.Item1Open)
		{
			// 翻開中時的motion
			if(selectedPairItem1.sr.color.a == 0)
				ChangeItemSprite(selectedPairItem1, true);
			else if(selectedPairItem1.sr.color.a == 1)
				pairGameState = PairGameState.WaitForInput;
		}
		else if(pairGameState == PairGameState.Item2Open)
		{
			// 翻開中時的motion
			if(selectedPairItem2.sr.color.a == 0)
				ChangeItemSprite(selectedPairItem2, true);
			else if(selectedPairItem2.sr.color.a == 1)
			{
				// 是否match
				if(selectedPairItem1.id == selectedPairItem2.id)
				{
					// 找到配對
					selectedPairItem1.isOpened = true;
					// Marking both cards isOpened keeps them face up for good and lets
					// CheckLevelComplete count them.
					selectedPairItem2.isOpened = true;
					selectedPairItem1 = null;
					selectedPairItem2 = null;
					pairGameState = PairGameState.WaitForInput;
					UnitySingletonPersistent<SoundManager>.Instance.PlayItemFound();
				}
				else
				{
					// 原本狀態改回去
					revealTime = Time.time;
					pairGameState = PairGameState.RevealForUser;
				}
			}
		}
		else if(pairGameState == PairGameState.RevealForUser)
		{
			// Holds the mismatched pair face up for just over 0.5 seconds.
			if(Time.time - revealTime > 0.5f)
			{
				pairGameState = PairGameState.ItemsClose;
				// Open is reused to close the cards: PairItem always fades out and back in, and
				// the ItemsClose branch swaps in the cover while alpha is 0.
				selectedPairItem1.Open();
				selectedPairItem2.Open();
			}
		}
		else if(pairGameState == PairGameState.ItemsClose)
		{
			if(selectedPairItem1.sr.color.a == 0)
				ChangeItemSprite(selectedPairItem1, false);
			if(selectedPairItem2.sr.color.a == 0)
				ChangeItemSprite(selectedPairItem2, false);
			// Input resumes and the selection clears only once both cards are fully visible again,
			// so neither card can be picked mid-fade.
			if(selectedPairItem1.sr.color.a == 1 && selectedPairItem2.sr.color.a == 1)
			{
				pairGameState = PairGameState.WaitForInput;
				selectedPairItem1 = null;
				selectedPairItem2 = null;
			}
		}

	}

	public bool CheckLevelComplete()
	{
		// Every key from 1 to 24 must be matched; the first unmatched card returns false early.
		for(int i = 1; i < 12 * 2 + 1; i++){
			if(pairItemDict[i].isOpened == false)
				return false;
		}
		return true;
	}

	public void LevelComplete()
	{
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();
		// Stops further Update work and replaces the game UI with the continue button.
		isCleared = true;
		UITimePanel.SetActive(false);
		UIDescription.SetActive(false);
		UIButtonContinue.SetActive(true);
		UIButtonMenu.SetActive(false);
		UIButtonSkip.SetActive(false);
	}

	public void ButtonSkipClicked()
	{
		// Finishes the level directly, without any matching.
		LevelComplete();
	}
}
