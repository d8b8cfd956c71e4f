/*
 * Runs a rotate-the-tiles puzzle. Start sets up the UI, two circle-cutout materials, the sprites
 * and the prefab, then builds a 7x5 grid of pieces, each cut from the background texture and
 * turned a random 1–3 clockwise quarter turns. Each unpaused, uncleared frame, it counts down a
 * timer that reveals a skip button, turns a clicked piece a further quarter turn and checks
 * whether every piece's angle is 0. Solving, skipping or debug F2 all end in LevelComplete. The
 * Start order matters because CopySprite reads the background sprite and materialGray.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class JigsawCircleGameManager : MonoBehaviour {

	//Gameobject
	public GameObject prefabPiece;

	//UI object
	public GameObject UIDescription;
	public GameObject UIButtonMenu;
	public GameObject UIButtonSkip;
	public GameObject UIButtonContinue;

	public GameObject UITimePanel;
	public GameObject UIPopMenu;
	public GameObject UIOptions;
	public Text textTimer;
	/// <summary>
	/// Once true, Update no longer handles input, the timer or completion checks. Nothing in this
	/// class resets it.
	/// </summary>
	private bool isCleared = false;
	/// <summary>
	/// Once true, ProcessSkip stops counting down and stops updating the timer text.
	/// </summary>
	private bool isShowSkip = false;
	//Variable
	private static int FrameOffsetX = 0;
	/// <summary>
	/// The same offset moves the frame and every piece position, keeping the grid aligned with the
	/// frame.
	/// </summary>
	private static int FrameOffsetY = 50;
	private static int XNumber = 7;
	private static int YNumber = 5;
	/// <summary>
	/// This is both the world spacing of the tiles and the pixel size copied for each piece.
	/// </summary>
	private static float CheckerWidth = 140;

	//Sprite
	public Sprite SpriteBackground1;
	public Sprite SpriteBackground2;
	public Sprite SpriteBackground3;
	public Sprite SpriteBackground4;
	public GameObject BackgroundObject;
	public GameObject FrameObject;
	public Sprite rectSprite;
	/// <summary>
	/// This 30 is only a default; InitUI replaces it with the configured skip time.
	/// </summary>
	private float timeLeft = 30;

	//Script
	public List<JigsawCirclePiece> pieceObjectList = new List <JigsawCirclePiece>();
	private Material materialGray;
	private Material materialWhite;

	// Use this for initialization
	void Start () {
        InitUI();
	    InitMaterial();
		LoadSprite ();
		LoadPrefab ();
		CreateLevel ();
	}
	
	// Update is called once per frame
	void Update () {
		// While paused, nothing advances, including the skip countdown.
		if (LevelManager.Instance.bPaused)
			return;
		if (!isCleared) {
			UserInput ();
			ProcessSkip();
			// The check runs after input, so the click that turns the last piece to 0 completes
			// the level in the same frame.
			if (CheckLevelComplete ())
				LevelComplete ();
		}
	}

    public void InitUI()
    {
        Camera.main.aspect = 16f / 9f;
        isShowSkip = false;
        timeLeft = ConfigManager.Instance.GetSkipTime();

        UIManager.Instance.dialogPuzzleLevelPanel.SetActive(true);
        // These paths must match the children of the puzzle panel. Transform.Find returns null for
        // a missing child.
        textTimer = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel/TextTimer").GetComponent<Text>();
        UITimePanel = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel").gameObject;
        UIDescription = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("Description").gameObject;
        UIButtonMenu = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonMenu").gameObject;
        UIButtonSkip = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonSkip").gameObject;
        UIButtonContinue = UIManager.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonContinue").gameObject;

        textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();

        UITimePanel.SetActive(true);
        UIDescription.SetActive(true);
        UIButtonContinue.SetActive(false);
        UIButtonMenu.SetActive(true);
        // Skip stays hidden until ProcessSkip's countdown reaches zero.
        UIButtonSkip.SetActive(false);

        UIDescription.GetComponent<Text>().text = LanguageManager.Instance.GetValue("minigame_jigsawcircle_desc");
    }

    public void InitMaterial()
    {
        // Both materials share the shader and settings and differ only in _Color: gray marks
        // unsolved pieces, white marks solved ones.
        materialGray = new Material(Shader.Find("MZ/Sprites/Sprite_CircleCutout"));
        materialGray.SetFloat("_BlurWidth", 0.5f);
        materialGray.SetFloat("_Radius", 25.5f);
        Color c2 = new Color(0xC0 / 255f, 0xC0 / 255f, 0xC0 / 255f);
        materialGray.SetColor("_Color", c2);

        materialWhite = new Material(Shader.Find("MZ/Sprites/Sprite_CircleCutout"));
        materialWhite.SetFloat("_BlurWidth", 0.5f);
        materialWhite.SetFloat("_Radius", 25.5f);
        Color c = Color.white;
        materialWhite.SetColor("_Color", c);
    }

	public void ProcessSkip(){
		if (isShowSkip)
			return;
		// For example, timeLeft 0.01 with deltaTime 0.016 becomes -0.006, which shows Skip; the
		// text then reads 0, and later frames return early.
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			isShowSkip = true;
			UITimePanel.SetActive (false);
			UIDescription.SetActive (true);
			UIButtonContinue.SetActive (false);
			UIButtonMenu.SetActive (true);
			UIButtonSkip.SetActive (true);
		}
		textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
	}

	public void LoadSprite(){
		SpriteBackground1 = Resources.Load<Sprite>("jigsawcircle_background1");
		SpriteBackground2 = Resources.Load<Sprite>("jigsawcircle_background2");
		SpriteBackground3 = Resources.Load<Sprite>("jigsawcircle_background3");
		SpriteBackground4 = Resources.Load<Sprite>("jigsawcircle_background4");
	}
	public void LoadPrefab(){
		// Pieces need a SpriteRenderer, a JigsawCirclePiece and a 2D collider for MouseUp's
		// raycast to find them.
		prefabPiece= Resources.Load("PrefabCirclePiece") as GameObject;
	}

	public void CreateLevel(){
        // Player level 12 maps to 1, 32 to 2 and 52 to 3; any other ID keeps 1, so background 4 is
        // never picked here.
        int levelID = 1;
        if (PlayerManager.Instance.currentPlayer.currentLevelID == 12)
        {
            levelID = 1;
        }
        else if (PlayerManager.Instance.currentPlayer.currentLevelID == 32)
        {
            levelID = 2;
        }
        else if (PlayerManager.Instance.currentPlayer.currentLevelID == 52)
        {
            levelID = 3;
        }

        // Music uses the player's real level ID, not the mapped levelID.
        SoundManager.Instance.MusicFadeIn(PlayerManager.Instance.currentPlayer.currentLevelID);
		LevelManager.Instance.bPaused = false;
		// Clearing first means CheckLevelComplete sees only the pieces created below.
		pieceObjectList.Clear ();
		CreateBackground (levelID);
        CreatePieces();
    }

	public void CreateBackground(int levelID){
		if (levelID == 1)
			BackgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground1;
		else if (levelID == 2)
			BackgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground2;
		else if (levelID == 3)
			BackgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground3;
		else if (levelID == 4)
			BackgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground4;
		else
			BackgroundObject.GetComponent<SpriteRenderer> ().sprite = SpriteBackground1;
		// The frame moves relative to where it already is, so each call shifts it another
		// FrameOffsetY.
		FrameObject.transform.position = new Vector3 (FrameObject.transform.position.x+FrameOffsetX, FrameObject.transform.position.y+FrameOffsetY, 0);
	}

	public void CreatePieces(){
        
        for (int i = 0; i < XNumber; i++) {
			for (int j = 0; j < YNumber; j++) {
				GameObject newBox = Instantiate(prefabPiece);
				JigsawCirclePiece script = newBox.GetComponent<JigsawCirclePiece> ();
				script.sr = newBox.GetComponent<SpriteRenderer>();
				// Columns are centered on x=0: i=0 gives -490+70=-420 and i=6 gives 420. Rows run
				// from -230 (j=0) to 330 (j=4) after the +50 offset.
				float positionX = -1 * (CheckerWidth * XNumber /2) + CheckerWidth/2 + i * CheckerWidth+FrameOffsetX;
				float positionY = -1 * (CheckerWidth * YNumber /2) + CheckerWidth/2 + j * CheckerWidth+FrameOffsetY;

				script.transform.position = new Vector3 (positionX, positionY, 0);
				CopySprite (script);
				// The int Range excludes its max, so angle is 1–3 and every piece starts unsolved.
				script.angle = Random.Range (1, 4);
				RotatePiece (script);
                pieceObjectList.Add (script);
			}
		}
	}

	public void CopySprite(JigsawCirclePiece piece){
		SpriteRenderer backgroundSr = BackgroundObject.GetComponent<SpriteRenderer> ();
		float width = backgroundSr.bounds.size.x;
		float height = backgroundSr.bounds.size.y;
		// A world position becomes a texture pixel by moving the origin from the sprite center to
		// its bottom-left corner. This lines up only when one world unit equals one background
		// pixel.
		Rect rectCopy = new Rect (piece.transform.position.x - CheckerWidth/2 + width/2, piece.transform.position.y  - CheckerWidth/2 + height/2, CheckerWidth, CheckerWidth);
		Texture2D newTexture = new Texture2D ((int)CheckerWidth, (int)CheckerWidth);
		Graphics.CopyTexture (backgroundSr.sprite.texture, 0, 0, (int)rectCopy.x-0, (int)rectCopy.y-0, (int)rectCopy.width, (int)rectCopy.height, newTexture, 0, 0, 0, 0);
		// One pixel per unit makes the 140-pixel sprite 140 units wide, matching the tile spacing.
		piece.sr.sprite = Sprite.Create(newTexture, new Rect(0, 0, rectCopy.width, rectCopy.height), new Vector2(0.5f, 0.5f), 1);
		piece.sr.material = materialGray;
	}

	public void RotatePiece(JigsawCirclePiece piece){
		// Only 1–3 rotate; angle 0 is already upright.
		if (piece.angle <1 || piece.angle >3)
			return;
		for (int i = 0; i < piece.angle; i++) {
			// Each step is a clockwise quarter turn, the same as a click, so angle counts quarter
			// turns away from upright.
			piece.transform.Rotate (0, 0, -90);
		}
	}

	public void UserInput(){
		if (ConfigManager.Instance.isDebugMode || PlayerManager.Instance.IsCheatUser()) {
			if (Input.GetKeyUp (KeyCode.F2)) {
				LevelComplete ();
			}
		}
		MouseUp ();
	}

	public void MouseUp(){
		if (Input.GetMouseButtonUp (0)) {
			Vector3 v = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (v);
			// A 2D ray cast with no direction from the click point picks the tile collider under the cursor.
			RaycastHit2D hit = Physics2D.Raycast (new Vector2 (ray.origin.x, ray.origin.y), Vector2.zero);
			if (hit.collider) {
				JigsawCirclePiece script = hit.collider.GetComponent<JigsawCirclePiece> ();
				hit.collider.transform.Rotate(0,0,-90);
				script.angle++;
				// For example, angle 3 plus one click makes 4, which wraps to 0: four turns bring
				// the piece back upright and solved.
				if (script.angle > 3)
					script.angle = 0;
				if (script.angle == 0) {
					script.sr.material = materialWhite;
				}
				else{
					script.sr.material = materialGray;
				}
                SoundManager.Instance.PlayPieceRotate();
            }
		}
	}

	public bool CheckLevelComplete(){
		foreach (JigsawCirclePiece script in pieceObjectList) {
			// With an empty list the loop never runs and the level counts as complete.
			if (script.angle != 0) {
				return false;
			}
		}
		return true;
	}

	public void LevelComplete(){
		SoundManager.Instance.PlayLevelComplete();
		isCleared = true;
		UITimePanel.SetActive (false);
		UIDescription.SetActive (false);
		UIButtonContinue.SetActive (true);
		UIButtonMenu.SetActive (false);
		UIButtonSkip.SetActive (false);

    }

	/// <summary>
	/// Skip goes through the same completion path without checking the pieces.
	/// </summary>
	public void ButtonSkipClicked(){
		LevelComplete ();
	}

}
