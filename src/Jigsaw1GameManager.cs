/*
 * Runs one jigsaw minigame scene: it reads piece positions from a text level file, places a gray
 * outline for each piece at its target spot and a colored copy at a random spot, and lets the
 * player drag colored pieces onto their outlines. Start sets up the shared puzzle UI panel, loads
 * prefabs and builds the level. Update then handles mouse dragging, the skip countdown and the
 * completion check on each unpaused frame. Gray and colored pieces are paired only by their shared
 * id, which also picks their sprites. Once every outline is filled, or a skip or debug key forces
 * it, the level is marked cleared and input and timing stop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Jigsaw1GameManager : MonoBehaviour {

	/// <summary>
	/// Set by LevelComplete and never reset here; while true, Update skips input, the countdown and
	/// the completion check.
	/// </summary>
	bool isCleared;
	/// <summary>
	/// Becomes true when the countdown reaches zero; from then on ProcessSkip returns at once, so
	/// the timer stops and the skip button stays shown.
	/// </summary>
	bool isShowSkip;

	/// <summary>
	/// The 30 here is only a starting value; InitUI overwrites it with the configured skip time
	/// before the first frame.
	/// </summary>
	float timeLeft = 30.0f;
	/// <summary>
	/// The piece being dragged, or null when nothing is held; MouseUp and MouseMove do nothing
	/// while it is null.
	/// </summary>
	Jigsaw1ColorPiece currentColorPiece;
	/// <summary>
	/// Outline with the same id as the held piece, looked up on mouse down so that MouseUp can
	/// measure the snap distance to it.
	/// </summary>
	Jigsaw1GrayPiece currentGrayPiece;

	/// <summary>
	/// Filled by CreatePieces in level-file order, one entry per "object" line; CheckLevelComplete
	/// and FindGrayPieceByID scan it.
	/// </summary>
	List<Jigsaw1GrayPiece> grayPiecesList;
	/// <summary>
	/// Same order and count as grayPiecesList, but entries are matched to outlines by id, not by
	/// index.
	/// </summary>
	List<Jigsaw1ColorPiece> colorPiecesList;

	/// <summary>
	/// Offset from the mouse's world point to the held piece's position, taken on mouse down so the
	/// piece keeps its grab point instead of jumping to its center.
	/// </summary>
	float MouseBlockOffsetX;
	float MouseBlockOffsetY;

	// UI
	public GameObject backgroundObject;
	/// <summary>
	/// Inspector values for both prefabs are replaced by LoadPrefab with assets loaded from
	/// Resources.
	/// </summary>
	public GameObject prefabGrayPiece;
	public GameObject prefabColorPiece;

	/// <summary>
	/// These UI references are looked up by child path in InitUI, so any values set in the
	/// inspector are overwritten.
	/// </summary>
	public GameObject UIDescription;
	public GameObject UIButtonMenu;
	public GameObject UIButtonSkip;
	public GameObject UIButtonContinue;
	public GameObject UITimePanel;
	public GameObject UIPopMenu;
	public GameObject UIOptions;
	public Text textTimer;

	/// <summary>
	/// Loaded with the 40 gray and 40 color sprites below by LoadSprite; a missing resource leaves
	/// the field null.
	/// </summary>
	public Sprite SpriteBackground;

	// Gray Piece
	public Sprite SpriteGrayPiece1;
	public Sprite SpriteGrayPiece2;
	public Sprite SpriteGrayPiece3;
	public Sprite SpriteGrayPiece4;
	public Sprite SpriteGrayPiece5;
	public Sprite SpriteGrayPiece6;
	public Sprite SpriteGrayPiece7;
	public Sprite SpriteGrayPiece8;
	public Sprite SpriteGrayPiece9;
	public Sprite SpriteGrayPiece10;
	public Sprite SpriteGrayPiece11;
	public Sprite SpriteGrayPiece12;
	public Sprite SpriteGrayPiece13;
	public Sprite SpriteGrayPiece14;
	public Sprite SpriteGrayPiece15;
	public Sprite SpriteGrayPiece16;
	public Sprite SpriteGrayPiece17;
	public Sprite SpriteGrayPiece18;
	public Sprite SpriteGrayPiece19;
	public Sprite SpriteGrayPiece20;
	public Sprite SpriteGrayPiece21;
	public Sprite SpriteGrayPiece22;
	public Sprite SpriteGrayPiece23;
	public Sprite SpriteGrayPiece24;
	public Sprite SpriteGrayPiece25;
	public Sprite SpriteGrayPiece26;
	public Sprite SpriteGrayPiece27;
	public Sprite SpriteGrayPiece28;
	public Sprite SpriteGrayPiece29;
	public Sprite SpriteGrayPiece30;
	public Sprite SpriteGrayPiece31;
	public Sprite SpriteGrayPiece32;
	public Sprite SpriteGrayPiece33;
	public Sprite SpriteGrayPiece34;
	public Sprite SpriteGrayPiece35;
	public Sprite SpriteGrayPiece36;
	public Sprite SpriteGrayPiece37;
	public Sprite SpriteGrayPiece38;
	public Sprite SpriteGrayPiece39;
	public Sprite SpriteGrayPiece40;

	// Color Piece
	public Sprite SpriteColorPiece1;
	public Sprite SpriteColorPiece2;
	public Sprite SpriteColorPiece3;
	public Sprite SpriteColorPiece4;
	public Sprite SpriteColorPiece5;
	public Sprite SpriteColorPiece6;
	public Sprite SpriteColorPiece7;
	public Sprite SpriteColorPiece8;
	public Sprite SpriteColorPiece9;
	public Sprite SpriteColorPiece10;
	public Sprite SpriteColorPiece11;
	public Sprite SpriteColorPiece12;
	public Sprite SpriteColorPiece13;
	public Sprite SpriteColorPiece14;
	public Sprite SpriteColorPiece15;
	public Sprite SpriteColorPiece16;
	public Sprite SpriteColorPiece17;
	public Sprite SpriteColorPiece18;
	public Sprite SpriteColorPiece19;
	public Sprite SpriteColorPiece20;
	public Sprite SpriteColorPiece21;
	public Sprite SpriteColorPiece22;
	public Sprite SpriteColorPiece23;
	public Sprite SpriteColorPiece24;
	public Sprite SpriteColorPiece25;
	public Sprite SpriteColorPiece26;
	public Sprite SpriteColorPiece27;
	public Sprite SpriteColorPiece28;
	public Sprite SpriteColorPiece29;
	public Sprite SpriteColorPiece30;
	public Sprite SpriteColorPiece31;
	public Sprite SpriteColorPiece32;
	public Sprite SpriteColorPiece33;
	public Sprite SpriteColorPiece34;
	public Sprite SpriteColorPiece35;
	public Sprite SpriteColorPiece36;
	public Sprite SpriteColorPiece37;
	public Sprite SpriteColorPiece38;
	public Sprite SpriteColorPiece39;
	public Sprite SpriteColorPiece40;

	/// <summary>
	/// One-slot buffer reused by every mouse-down raycast, so a click records a single hit and
	/// allocates no new array.
	/// </summary>
	RaycastHit2D[] colliderCastResults = new RaycastHit2D[1];

	// Use this for initialization
	void Start () 
	{
		
		// Both lists must exist before CreateLevel, because CreatePieces clears and fills them;
		// InitUI must also run first so the timer and buttons are found before Update uses them.
		grayPiecesList = new List<Jigsaw1GrayPiece> ();
		colorPiecesList = new List<Jigsaw1ColorPiece> ();
		InitUI ();
		LoadPrefab ();
		CreateLevel ();
	}

	// Update is called once per frame
	void Update () 
	{
		// While paused, nothing advances, including the skip countdown, which reads Time.deltaTime
		// only when ProcessSkip runs.
		if (UnitySingletonPersistent<LevelManager>.Instance.bPaused)
		{
			return;
		}
		if (isCleared == false) 
		{
			// Input runs before the completion check, so a piece dropped onto its outline this
			// frame completes the level in the same frame.
			UserInput ();
			ProcessSkip ();
			if (CheckLevelComplete ()) 
			{
				LevelComplete ();
			}
		}
	}

	public void InitUI()
	{
		// Forces a 16:9 aspect so the random spread in CreatePieces and the level file's
		// coordinates map to the same visible area on any screen.
		Camera.main.aspect = 16.0f / 9.0f;
		isShowSkip = false;
		// Example: a configured skip time of 29.6 shows as "30", because the timer text is the
		// rounded whole number.
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime ();
		UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive (true);
		// Each Find path is relative to the shared puzzle panel; a renamed child makes Find return
		// null and the following GetComponent or gameObject access throws.
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel/TextTimer").GetComponent<Text> ();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonMenu").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonContinue").gameObject;
		// Starting layout: timer and description shown, Menu shown, Continue and Skip hidden until
		// the countdown or completion changes them.
		textTimer.text = ((int)Mathf.Round (timeLeft)).ToString ();
		UITimePanel.SetActive (true);
		UIDescription.SetActive (true);
		UIButtonContinue.SetActive (false);
		UIButtonMenu.SetActive (true);
		UIButtonSkip.SetActive (false);
		UIDescription.GetComponent<Text> ().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_jigsaw1_desc");
	}

	public void ProcessSkip()
	{
		if (isShowSkip) 
		{
			return;
		}
		// Counts down by real frame time. At 60 fps a 30-second skip time reaches zero after about
		// 1800 frames.
		timeLeft -= Time.deltaTime;

		if (timeLeft <= 0.0f) 
		{
			// When time runs out, the timer panel is swapped for the Skip button; this branch runs
			// once because the flag makes later calls return early.
			isShowSkip = true;
			UITimePanel.SetActive (false);
			UIDescription.SetActive (true);
			UIButtonContinue.SetActive (false);
			UIButtonMenu.SetActive (true);
			UIButtonSkip.SetActive (true);
		}
		// Updated every frame, even on the frame the panel is hidden, so the text may show 0 or -0
		// at that point.
		textTimer.text = ((int)Mathf.Round (timeLeft)).ToString ();
	}

	public void LoadPrefab()
	{
		prefabGrayPiece = Resources.Load ("PrefabGrayPiece") as GameObject;
		prefabColorPiece = Resources.Load ("PrefabColorPiece") as GameObject;
	}

	public void CreateLevel()
	{
		// Maps the player's current level to one of three jigsaw layouts: 4 gives 1, 24 gives 2,
		// 44 gives 3, and any other level keeps the default 1.
		int levelID = 1;
		if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 4) 
		{
			levelID = 1;
		} 
		else if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 24) 
		{
			levelID = 2;
		} 
		else if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 44) 
		{
			levelID = 3;
		}
		// Music is chosen by the player's level ID, not by the jigsaw layout number.
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
		LoadSprite (levelID);
		// The background sprite must be assigned before CreatePieces, which reads its bounds to
		// size the random spread of colored pieces.
		backgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground;
		CreatePieces (levelID);
	}

	public void LoadSprite(int levelID)
	{
		// Every name is built from the layout number, e.g. layout 2, piece 7 loads
		// "Level2id7_gray" and "Level2id7_color".
		SpriteBackground = Resources.Load<Sprite>("Level" + levelID.ToString () + "Background");

		SpriteGrayPiece1 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id1_gray");
		SpriteGrayPiece2 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id2_gray");
		SpriteGrayPiece3 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id3_gray");
		SpriteGrayPiece4 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id4_gray");
		SpriteGrayPiece5 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id5_gray");
		SpriteGrayPiece6 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id6_gray");
		SpriteGrayPiece7 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id7_gray");
		SpriteGrayPiece8 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id8_gray");
		SpriteGrayPiece9 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id9_gray");
		SpriteGrayPiece10 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id10_gray");
		SpriteGrayPiece11 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id11_gray");
		SpriteGrayPiece12 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id12_gray");
		SpriteGrayPiece13 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id13_gray");
		SpriteGrayPiece14 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id14_gray");
		SpriteGrayPiece15 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id15_gray");
		SpriteGrayPiece16 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id16_gray");
		SpriteGrayPiece17 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id17_gray");
		SpriteGrayPiece18 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id18_gray");
		SpriteGrayPiece19 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id19_gray");
		SpriteGrayPiece20 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id20_gray");
		SpriteGrayPiece21 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id21_gray");
		SpriteGrayPiece22 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id22_gray");
		SpriteGrayPiece23 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id23_gray");
		SpriteGrayPiece24 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id24_gray");
		SpriteGrayPiece25 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id25_gray");
		SpriteGrayPiece26 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id26_gray");
		SpriteGrayPiece27 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id27_gray");
		SpriteGrayPiece28 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id28_gray");
		SpriteGrayPiece29 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id29_gray");
		SpriteGrayPiece30 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id30_gray");
		SpriteGrayPiece31 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id31_gray");
		SpriteGrayPiece32 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id32_gray");
		SpriteGrayPiece33 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id33_gray");
		SpriteGrayPiece34 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id34_gray");
		SpriteGrayPiece35 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id35_gray");
		SpriteGrayPiece36 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id36_gray");
		SpriteGrayPiece37 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id37_gray");
		SpriteGrayPiece38 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id38_gray");
		SpriteGrayPiece39 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id39_gray");
		SpriteGrayPiece40 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id40_gray");

		SpriteColorPiece1 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id1_color");
		SpriteColorPiece2 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id2_color");
		SpriteColorPiece3 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id3_color");
		SpriteColorPiece4 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id4_color");
		SpriteColorPiece5 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id5_color");
		SpriteColorPiece6 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id6_color");
		SpriteColorPiece7 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id7_color");
		SpriteColorPiece8 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id8_color");
		SpriteColorPiece9 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id9_color");
		SpriteColorPiece10 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id10_color");
		SpriteColorPiece11 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id11_color");
		SpriteColorPiece12 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id12_color");
		SpriteColorPiece13 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id13_color");
		SpriteColorPiece14 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id14_color");
		SpriteColorPiece15 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id15_color");
		SpriteColorPiece16 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id16_color");
		SpriteColorPiece17 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id17_color");
		SpriteColorPiece18 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id18_color");
		SpriteColorPiece19 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id19_color");
		SpriteColorPiece20 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id20_color");
		SpriteColorPiece21 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id21_color");
		SpriteColorPiece22 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id22_color");
		SpriteColorPiece23 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id23_color");
		SpriteColorPiece24 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id24_color");
		SpriteColorPiece25 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id25_color");
		SpriteColorPiece26 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id26_color");
		SpriteColorPiece27 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id27_color");
		SpriteColorPiece28 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id28_color");
		SpriteColorPiece29 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id29_color");
		SpriteColorPiece30 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id30_color");
		SpriteColorPiece31 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id31_color");
		SpriteColorPiece32 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id32_color");
		SpriteColorPiece33 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id33_color");
		SpriteColorPiece34 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id34_color");
		SpriteColorPiece35 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id35_color");
		SpriteColorPiece36 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id36_color");
		SpriteColorPiece37 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id37_color");
		SpriteColorPiece38 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id38_color");
		SpriteColorPiece39 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id39_color");
		SpriteColorPiece40 = Resources.Load<Sprite>("Level" + levelID.ToString () + "id40_color");
	}

	public void CreatePieces(int levelID)
	{
		// Pieces come only from the level file, so its line count decides how many outline and
		// color pairs exist.
		List<PIECESTRUCE> pieceList = new List<PIECESTRUCE> ();
		pieceList.Clear ();
		ReadLevel (levelID, ref pieceList);
		// Clearing drops only the list entries; objects from a previous call stay in the scene.
		grayPiecesList.Clear ();
		colorPiecesList.Clear ();

		GameObject currGameObject = null;
		float posX, posY;
		SpriteRenderer bgSr = backgroundObject.GetComponent<SpriteRenderer> ();

		foreach (PIECESTRUCE currPieceInfo in pieceList) 
		{
			// Each outline is placed at the file's x and y with z 0, and its sprite comes from its
			// id through ChangPieceSprite.
			currGameObject = Instantiate (prefabGrayPiece);
			Jigsaw1GrayPiece currGrayPiece = currGameObject.GetComponent<Jigsaw1GrayPiece> ();
			currGrayPiece.sr = currGameObject.GetComponent<SpriteRenderer> ();
			currGrayPiece.id = currPieceInfo.id;
			ChangPieceSprite (currGrayPiece);
			posX = currPieceInfo.x;
			posY = currPieceInfo.y;
			currGrayPiece.transform.position = new Vector3 (posX, posY, 0.0f);
			grayPiecesList.Add (currGrayPiece);

			currGameObject = Instantiate (prefabColorPiece);
			Jigsaw1ColorPiece currColorPiece = currGameObject.GetComponent<Jigsaw1ColorPiece> ();
			currColorPiece.sr = currGameObject.GetComponent<SpriteRenderer> ();
			currColorPiece.id = currPieceInfo.id;
			ChangPieceSprite (currColorPiece);
			// Colored pieces start at random within 65% of the background's half-size around the
			// origin. Example: a background 20 units wide gives 20 / 2 * 0.65 = 6.5, so x falls in
			// -6.5 to 6.5.
			posX = bgSr.bounds.size.x / 2.0f * 0.65f;
			posY = bgSr.bounds.size.y / 2.0f * 0.65f;

			posX = Random.Range (-1.0f * posX, posX);
			posY = Random.Range (-1.0f * posY, posY);
			currColorPiece.transform.position = new Vector3 (posX, posY, 0.0f);
			colorPiecesList.Add (currColorPiece);

			// 捡起拼图后位置有问题，获取不到拼图的范围，强制设置为拼图图片范围
			currGameObject.GetComponent<BoxCollider2D>().size = currColorPiece.sr.sprite.bounds.size;
		}
	}

	// Change Sprite
	public void ChangPieceSprite(Jigsaw1GrayPiece piece)
	{
		// Maps ids 1 to 40 onto the matching gray sprite field. Any other id leaves the renderer
		// with the prefab's own sprite.
		if (piece.id == 1) 
		{
			piece.sr.sprite = SpriteGrayPiece1;
		} 
		else if (piece.id == 2) 
		{
			piece.sr.sprite = SpriteGrayPiece2;
		} 
		else if (piece.id == 3) 
		{
			piece.sr.sprite = SpriteGrayPiece3;
		} 
		else if (piece.id == 4) 
		{
			piece.sr.sprite = SpriteGrayPiece4;
		} 
		else if (piece.id == 5) 
		{
			piece.sr.sprite = SpriteGrayPiece5;
		} 
		else if (piece.id == 6) 
		{
			piece.sr.sprite = SpriteGrayPiece6;
		} 
		else if (piece.id == 7) 
		{
			piece.sr.sprite = SpriteGrayPiece7;
		} 
		else if (piece.id == 8) 
		{
			piece.sr.sprite = SpriteGrayPiece8;
		} 
		else if (piece.id == 9) 
		{
			piece.sr.sprite = SpriteGrayPiece9;
		} 
		else if (piece.id == 10) 
		{
			piece.sr.sprite = SpriteGrayPiece10;
		} 
		else if (piece.id == 11) 
		{
			piece.sr.sprite = SpriteGrayPiece11;
		} 
		else if (piece.id == 12) 
		{
			piece.sr.sprite = SpriteGrayPiece12;
		} 
		else if (piece.id == 13) 
		{
			piece.sr.sprite = SpriteGrayPiece13;
		} 
		else if (piece.id == 14) 
		{
			piece.sr.sprite = SpriteGrayPiece14;
		} 
		else if (piece.id == 15) 
		{
			piece.sr.sprite = SpriteGrayPiece15;
		} 
		else if (piece.id == 16) 
		{
			piece.sr.sprite = SpriteGrayPiece16;
		} 
		else if (piece.id == 17) 
		{
			piece.sr.sprite = SpriteGrayPiece17;
		} 
		else if (piece.id == 18) 
		{
			piece.sr.sprite = SpriteGrayPiece18;
		} 
		else if (piece.id == 19) 
		{
			piece.sr.sprite = SpriteGrayPiece19;
		} 
		else if (piece.id == 20) 
		{
			piece.sr.sprite = SpriteGrayPiece20;
		} 
		else if (piece.id == 21) 
		{
			piece.sr.sprite = SpriteGrayPiece21;
		} 
		else if (piece.id == 22) 
		{
			piece.sr.sprite = SpriteGrayPiece22;
		} 
		else if (piece.id == 23) 
		{
			piece.sr.sprite = SpriteGrayPiece23;
		} 
		else if (piece.id == 24) 
		{
			piece.sr.sprite = SpriteGrayPiece24;
		} 
		else if (piece.id == 25) 
		{
			piece.sr.sprite = SpriteGrayPiece25;
		} 
		else if (piece.id == 26) 
		{
			piece.sr.sprite = SpriteGrayPiece26;
		} 
		else if (piece.id == 27) 
		{
			piece.sr.sprite = SpriteGrayPiece27;
		} 
		else if (piece.id == 28) 
		{
			piece.sr.sprite = SpriteGrayPiece28;
		} 
		else if (piece.id == 29) 
		{
			piece.sr.sprite = SpriteGrayPiece29;
		} 
		else if (piece.id == 30) 
		{
			piece.sr.sprite = SpriteGrayPiece30;
		} 
		else if (piece.id == 31) 
		{
			piece.sr.sprite = SpriteGrayPiece31;
		} 
		else if (piece.id == 32) 
		{
			piece.sr.sprite = SpriteGrayPiece32;
		} 
		else if (piece.id == 33) 
		{
			piece.sr.sprite = SpriteGrayPiece33;
		} 
		else if (piece.id == 34) 
		{
			piece.sr.sprite = SpriteGrayPiece34;
		} 
		else if (piece.id == 35) 
		{
			piece.sr.sprite = SpriteGrayPiece35;
		} 
		else if (piece.id == 36) 
		{
			piece.sr.sprite = SpriteGrayPiece36;
		} 
		else if (piece.id == 37) 
		{
			piece.sr.sprite = SpriteGrayPiece37;
		} 
		else if (piece.id == 38) 
		{
			piece.sr.sprite = SpriteGrayPiece38;
		} 
		else if (piece.id == 39) 
		{
			piece.sr.sprite = SpriteGrayPiece39;
		} 
		else if (piece.id == 40) 
		{
			piece.sr.sprite = SpriteGrayPiece40;
		}
		else
		{
		}
	}

	public void ChangPieceSprite(Jigsaw1ColorPiece piece)
	{
		// Same id mapping as the gray overload, using the color sprite fields; ids outside 1 to 40
		// keep the prefab's sprite.
		if (piece.id == 1) 
		{
			piece.sr.sprite = SpriteColorPiece1;
		} 
		else if (piece.id == 2) 
		{
			piece.sr.sprite = SpriteColorPiece2;
		} 
		else if (piece.id == 3) 
		{
			piece.sr.sprite = SpriteColorPiece3;
		} 
		else if (piece.id == 4) 
		{
			piece.sr.sprite = SpriteColorPiece4;
		} 
		else if (piece.id == 5) 
		{
			piece.sr.sprite = SpriteColorPiece5;
		} 
		else if (piece.id == 6) 
		{
			piece.sr.sprite = SpriteColorPiece6;
		} 
		else if (piece.id == 7) 
		{
			piece.sr.sprite = SpriteColorPiece7;
		} 
		else if (piece.id == 8) 
		{
			piece.sr.sprite = SpriteColorPiece8;
		} 
		else if (piece.id == 9) 
		{
			piece.sr.sprite = SpriteColorPiece9;
		} 
		else if (piece.id == 10) 
		{
			piece.sr.sprite = SpriteColorPiece10;
		} 
		else if (piece.id == 11) 
		{
			piece.sr.sprite = SpriteColorPiece11;
		} 
		else if (piece.id == 12) 
		{
			piece.sr.sprite = SpriteColorPiece12;
		} 
		else if (piece.id == 13) 
		{
			piece.sr.sprite = SpriteColorPiece13;
		} 
		else if (piece.id == 14) 
		{
			piece.sr.sprite = SpriteColorPiece14;
		} 
		else if (piece.id == 15) 
		{
			piece.sr.sprite = SpriteColorPiece15;
		} 
		else if (piece.id == 16) 
		{
			piece.sr.sprite = SpriteColorPiece16;
		} 
		else if (piece.id == 17) 
		{
			piece.sr.sprite = SpriteColorPiece17;
		} 
		else if (piece.id == 18) 
		{
			piece.sr.sprite = SpriteColorPiece18;
		} 
		else if (piece.id == 19) 
		{
			piece.sr.sprite = SpriteColorPiece19;
		} 
		else if (piece.id == 20) 
		{
			piece.sr.sprite = SpriteColorPiece20;
		} 
		else if (piece.id == 21) 
		{
			piece.sr.sprite = SpriteColorPiece21;
		} 
		else if (piece.id == 22) 
		{
			piece.sr.sprite = SpriteColorPiece22;
		} 
		else if (piece.id == 23) 
		{
			piece.sr.sprite = SpriteColorPiece23;
		} 
		else if (piece.id == 24) 
		{
			piece.sr.sprite = SpriteColorPiece24;
		} 
		else if (piece.id == 25) 
		{
			piece.sr.sprite = SpriteColorPiece25;
		} 
		else if (piece.id == 26) 
		{
			piece.sr.sprite = SpriteColorPiece26;
		} 
		else if (piece.id == 27) 
		{
			piece.sr.sprite = SpriteColorPiece27;
		} 
		else if (piece.id == 28) 
		{
			piece.sr.sprite = SpriteColorPiece28;
		} 
		else if (piece.id == 29) 
		{
			piece.sr.sprite = SpriteColorPiece29;
		} 
		else if (piece.id == 30) 
		{
			piece.sr.sprite = SpriteColorPiece30;
		} 
		else if (piece.id == 31) 
		{
			piece.sr.sprite = SpriteColorPiece31;
		} 
		else if (piece.id == 32) 
		{
			piece.sr.sprite = SpriteColorPiece32;
		} 
		else if (piece.id == 33) 
		{
			piece.sr.sprite = SpriteColorPiece33;
		} 
		else if (piece.id == 34) 
		{
			piece.sr.sprite = SpriteColorPiece34;
		} 
		else if (piece.id == 35) 
		{
			piece.sr.sprite = SpriteColorPiece35;
		} 
		else if (piece.id == 36) 
		{
			piece.sr.sprite = SpriteColorPiece36;
		} 
		else if (piece.id == 37) 
		{
			piece.sr.sprite = SpriteColorPiece37;
		} 
		else if (piece.id == 38) 
		{
			piece.sr.sprite = SpriteColorPiece38;
		} 
		else if (piece.id == 39) 
		{
			piece.sr.sprite = SpriteColorPiece39;
		} 
		else if (piece.id == 40) 
		{
			piece.sr.sprite = SpriteColorPiece40;
		}
		else
		{
		}
	}

	public void ReadLevel(int levelID, ref List<PIECESTRUCE> pieceList)
	{
		// Reads the text asset "Level/Jigsaw1-level<levelID>" from Resources; if the asset is
		// missing, the cast gives null and the next access to its text throws.
		string path = "Level/Jigsaw1-level" + levelID.ToString ();
		TextAsset levelContent = (TextAsset)Resources.Load (path, typeof(TextAsset));
		// Splitting on several newline forms lets files with Unix, Windows or old Mac line endings
		// parse; any empty pieces left by the split are dropped by the blank-line check.
		string [] separator = new string[] {System.Environment.NewLine, "\r\n", "\r", "\n"};
		string [] lines;

		lines = levelContent.text.Split (separator, System.StringSplitOptions.None);
		foreach (string line in lines) 
		{
			string lineTrim = line.Trim ();
			if (lineTrim == string.Empty) 
			{
				continue;
			}
			// Only lines whose text before the first '=' is "object" become pieces, e.g. "object =
			// id:3, x:1.5, y:-2"; comments, other keys and lines without '=' are skipped.
			string [] lineContent = lineTrim.Split (new char[]{'='});

			if (lineContent [0].Trim () == "object") 
			{
				PIECESTRUCE piece;
				piece = new PIECESTRUCE ();
				string lineContent1 = lineContent [1].Trim ();
				// Fields are comma-separated "key:value" pairs in any order; unknown keys are
				// ignored, and a key that is not given keeps what new PIECESTRUCE() set.
				string[] lineContent1List = lineContent1.Split (new string[]{ "," }, System.StringSplitOptions.None);
				foreach (string oneLineContent in lineContent1List)
				{
					string[] oneObject = oneLineContent.Split (new string[]{ ":" }, System.StringSplitOptions.None);
					if (oneObject [0].Trim () == "id") 
					{
						// A value that is not an integer makes Convert.ToInt32 throw, which stops
						// loading the level.
						piece.id = System.Convert.ToInt32 (oneObject [1].Trim ());
					} 
					else if (oneObject [0].Trim () == "x") 
					{
						// The level file writes a dot for the decimal separator, whatever the culture.
						piece.x = System.Convert.ToSingle (oneObject [1].Trim (), System.Globalization.CultureInfo.InvariantCulture);
					} 
					else if (oneObject [0].Trim () == "y") 
					{
						// Parsed with the invariant culture, like x, so a file value such as
						// "-2.5" reads the same on every device locale.
						piece.y = System.Convert.ToSingle (oneObject [1].Trim (), System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
					}
				}
				// Pieces are added in file order; a repeated id adds a second pair, but
				// FindGrayPieceByID matches every colored piece with that id to the first outline
				// that has it.
				pieceList.Add (piece);
			}
		}
	}

	public void UserInput()
	{
		// The F2 shortcut that clears the level works only in debug mode or for cheat-flagged
		// players.
		if (UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser()) 
		{
			if (Input.GetKeyUp(KeyCode.F2)) 
			{
				LevelComplete ();
			}
		}

		// Order matters: on a frame where the button goes both down and up, the piece is picked
		// and then released at once; MouseMove runs last, so it moves only a piece that is still
		// held.
		MouseDown ();
		MouseUp ();
		MouseMove ();
	}

	public void MouseDown()
	{
		if (Input.GetMouseButtonDown (0)) 
		{
			Vector3 ms = Input.mousePosition;
			// Keeps the mouse's world point for the grab offset; rayPoint is a second copy whose z
			// is then moved to the camera.
			Vector3 msWoldPoint = Camera.main.ScreenToWorldPoint(ms);
			Vector3 rayPoint = Camera.main.ScreenToWorldPoint (ms);
			rayPoint.z = Camera.main.transform.position.z;      
			// The ray starts at the camera's depth and points along +z, so
			// Physics2D.GetRayIntersection checks colliders in order of increasing z, and the
			// one-slot buffer keeps the nearest.
			Ray ray = new Ray (rayPoint, new Vector3 (0, 0, 1));

			int hitCount = Physics2D.GetRayIntersectionNonAlloc (ray, colliderCastResults);
			if (hitCount > 0)
			{
				// The hit collider is expected to carry a Jigsaw1ColorPiece, since only colored
				// pieces get their BoxCollider2D sized in CreatePieces.
				currentColorPiece = colliderCastResults[0].collider.GetComponent<Jigsaw1ColorPiece> ();
				currentGrayPiece = FindGrayPieceByID (currentColorPiece.id);
				MouseBlockOffsetX = currentColorPiece.transform.position.x - msWoldPoint.x;
				MouseBlockOffsetY = currentColorPiece.transform.position.y - msWoldPoint.y;
				// Raising the picked piece means that where pieces overlap, the one most recently
				// picked is hit first on the next click.
				FetchToTop ();
			}
		}
	}

	public void FetchToTop()
	{
		// The picked piece goes to -5.1 and the loop below then adds 0.1 to it like every other
		// raised piece, so it ends at -5.0.
		currentColorPiece.transform.position = new Vector3 (currentColorPiece.transform.position.x, currentColorPiece.transform.position.y, -5.1f);
		Vector3 newPos = new Vector3();
		foreach (Jigsaw1ColorPiece currColorPiece in colorPiecesList) 
		{
			if (currColorPiece.gameObject.activeSelf) 
			{
				// Each pick pushes every previously raised active piece 0.1 toward z 0, clamped at
				// 0. Example: a piece left at -5.0 is at -4.9 after the next pick and back at 0
				// after 50 picks, which keeps newer picks in front.
				if (currColorPiece.transform.position.z < 0)
				{
					
					newPos.x = currColorPiece.transform.position.x;
					newPos.y = currColorPiece.transform.position.y;
					newPos.z = currColorPiece.transform.position.z;
					newPos.z += 0.1f;
					if (newPos.z >= 0) 
					{
						newPos.z = 0.0f;
					}
					currColorPiece.transform.position = newPos;
				}
			}
		}
	}

	public void MouseDown_old_v1()
	{
		//if mouse button are down
		if (Input.GetMouseButtonDown (0)) 
		{
			//get the mouse position and raycast it
			Vector3 ms = Input.mousePosition;
			// Casts a 2D ray from the mouse's x and y one unit downward and takes the first
			// collider it touches; unlike MouseDown, it does not raise the picked piece.
			Ray ray = Camera.main.ScreenPointToRay (ms); 
			Vector3 msWoldPoint = Camera.main.ScreenToWorldPoint(ms);

			RaycastHit2D hit = Physics2D.Raycast (new Vector2(ray.origin.x, ray.origin.y), -Vector2.up, 1.0f);

			if(hit.collider)
			{
				currentColorPiece = hit.collider.GetComponent<Jigsaw1ColorPiece> ();
				currentGrayPiece = FindGrayPieceByID (currentColorPiece.id);
				MouseBlockOffsetX = currentColorPiece.transform.position.x - msWoldPoint.x;
				MouseBlockOffsetY = currentColorPiece.transform.position.y - msWoldPoint.y;
			}
		}
	}

	public void MouseUp()
	{
		if (Input.GetMouseButtonUp (0) && currentColorPiece != null) 
		{
			// The snap test compares squared distances, so the threshold is 15 units. The held
			// piece sits near z -5.0 and outlines at z 0, which adds 25; the xy part must then be
			// below 200, so an xy offset of (10, 10) snaps but (10, 10.1) does not.
			float gapDistance = 15.0f * 15.0f;
			float distance = Vector3.SqrMagnitude (currentColorPiece.transform.position - currentGrayPiece.transform.position);
			if (distance < gapDistance)
			{
				// A snapped pair is deactivated, not destroyed; FetchToTop skips inactive pieces,
				// and the filled flag is what CheckLevelComplete counts.
				currentGrayPiece.isFilled = true;
				currentGrayPiece.gameObject.SetActive (false);
				currentColorPiece.gameObject.SetActive (false);
				UnitySingletonPersistent<SoundManager>.Instance.PlayPutDown ();
			}
			// Released in every case, snapped or not; a piece dropped away from its outline stays
			// where it was let go, still raised.
			currentColorPiece = null;
			currentGrayPiece = null;
		}
	}

	public void MouseMove()
	{
		if (currentColorPiece != null) 
		{
			Vector3 ms = Input.mousePosition;
			// ScreenToWorldPoint uses the mouse's zero z here, so the piece's own z is put back
			// below to keep its raise from FetchToTop.
			ms = Camera.main.ScreenToWorldPoint(ms);
			ms.x += MouseBlockOffsetX;
			ms.y += MouseBlockOffsetY;
			ms.z = currentColorPiece.transform.position.z; 
			currentColorPiece.transform.position = ms;
		}
	}

	public Jigsaw1GrayPiece FindGrayPieceByID(int id)
	{
		foreach (Jigsaw1GrayPiece grayPiece in grayPiecesList) 
		{
			if (grayPiece.id == id) 
			{
				return grayPiece;
			}
		}
		// Returns null when no outline has the id, e.g. an id missing from the level file.
		return null;
	}
		
	public bool CheckLevelComplete()
	{
		// Returns true only when every outline is filled; with an empty list the loop never runs,
		// so a level file with no "object" lines counts as complete on the first frame.
		foreach (Jigsaw1GrayPiece grayPiece in grayPiecesList) 
		{
			if (grayPiece.isFilled == false) 
			{
				return false;
			}
		}
		return true;
	}

	public void LevelComplete()
	{
		// Can be reached by filling all outlines, by the F2 debug key or by the skip button; it
		// plays the sound and swaps the UI each time it runs.
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete ();
		// Setting this stops Update's input, countdown and completion checks, so the normal
		// completion path runs it once.
		isCleared = true;
		UITimePanel.SetActive (false);
		UIDescription.SetActive (false);
		UIButtonContinue.SetActive (true);
		UIButtonMenu.SetActive (false);
		UIButtonSkip.SetActive (false);
	}

	public void ButtonSkipClicked()
	{
		// Completes the level at once, with the same sound and UI change as placing every piece.
		LevelComplete ();
	}
}
