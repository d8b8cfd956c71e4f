/*
 * Runs a drag-to-match puzzle. Each level file lists pieces by id and position. For each one, a
 * gray target is placed at that position and a color piece with the same id is scattered at random
 * over the background. Start sets up the UI, loads the prefabs and builds the level; from then on
 * Update polls mouse input, counts down the skip timer and checks for completion, unless the level
 * manager is paused or the level is cleared. Releasing a dragged color piece close enough to its
 * gray twin hides both and marks the target filled, and once every target is filled the Continue
 * button replaces the play controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class ChineseCharacterGameManager : MonoBehaviour
{
	//level status
	private bool isCleared = false;
	/// <summary>
	/// Set once the countdown reaches zero; from then on ProcessSkip returns at once and the Skip
	/// button stays shown.
	/// </summary>
	private bool isShowSkip = false;
	
	//object
	public GameObject backgroundObject;
	
	/// <summary>
	/// This and the next field are replaced by LoadPrefab with the PrefabGrayPiece and
	/// PrefabColorPiece resources, so Inspector values are not kept.
	/// </summary>
	public GameObject prefabGrayPiece;
	public GameObject prefabColorPiece;
	
	/// <summary>
	/// These five UI references, like textTimer, are looked up again by InitUI under the puzzle
	/// level panel, replacing any Inspector assignment.
	/// </summary>
	public GameObject UIDescription;
	public GameObject UIButtonMenu;
	public GameObject UIButtonSkip;
	public GameObject UIButtonContinue;
	public GameObject UITimePanel;
	//pop Menu
    public GameObject UIPopMenu;
	public GameObject UIOptions;
	
	public Text textTimer;
	
	/// <summary>
	/// Set by LoadSprite from the level's background resource and applied to backgroundObject at
	/// the end of CreateLevel.
	/// </summary>
	public Sprite SpriteBackground;
	/// <summary>
	/// Seconds left before Skip appears; InitUI replaces this default with the configured skip
	/// time.
	/// </summary>
	private float timeLeft = 30.0f;

    /// <summary>
    /// The dragged piece and its same-id gray target are both set on press and cleared on release,
    /// and MouseMove only acts while the color piece is non-null.
    /// </summary>
    private Jigsaw1ColorPiece currentColorPiece = null;
	private Jigsaw1GrayPiece currentGrayPiece = null;
	/// <summary>
	/// One slot, so the ray query in MouseDown reports at most one hit and reuses this buffer each
	/// press.
	/// </summary>
	private RaycastHit2D[] colliderCastResults = new RaycastHit2D[1];
	
	private List<Jigsaw1GrayPiece> grayPiecesList = null;
	private List<Jigsaw1ColorPiece> colorPiecesList = null;
	
	/// <summary>
	/// Offset from the pointer to the grabbed piece at press time, added back each frame so the
	/// piece does not jump onto the pointer.
	/// </summary>
	private float MouseBlockOffsetX = 0.0f;
	private float MouseBlockOffsetY = 0.0f;
	
	/// <summary>
	/// Sprites keyed "gray"+i and "color"+i for piece indexes from 1; Dictionary.Add throws on a
	/// repeated key, so the map is cleared before each fill.
	/// </summary>
	private Dictionary<string, Sprite>SpriteDict = new Dictionary<string, Sprite>();
    /// <summary>
    /// Order matters: the lists must exist before CreatePieces fills them, and the prefabs must be
    /// loaded before CreateLevel instantiates them.
    /// </summary>
    void Start ()
    {
		SpriteDict.Clear();
		grayPiecesList = new List<Jigsaw1GrayPiece>();
        colorPiecesList = new List<Jigsaw1ColorPiece>();
		
		InitUI();
		LoadPrefab();
		CreateLevel();
    }
	
	void Update ()
    {
		// While paused, input, the countdown and the completion check are all frozen.
		if(UnitySingletonPersistent<LevelManager>.Instance.bPaused)
		{
			return;
		}
		// Once cleared, nothing further is polled, so pieces cannot be dragged after completion.
		if(!isCleared)
		{
	        UserInput();
			ProcessSkip();
			if(CheckLevelComplete())
			{
				LevelComplete();
			}
		}
    }
	
    public void InitUI()
	{
		// Forces a 16:9 view; the float cast avoids integer division, which would give an aspect
		// of 1.
		Camera.main.aspect= (float)16/9;
		isShowSkip = false;
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime();
		UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive(true);
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel/TextTimer").GetComponent<Text>();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonMenu").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonContinue").gameObject;
		
		// Rounded to whole seconds for display, e.g. 29.6 shows as 30.
		textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
		UITimePanel.SetActive(true);
		UIDescription.SetActive(true);
		UIButtonContinue.SetActive(false);
		UIButtonMenu.SetActive(true);
		UIButtonSkip.SetActive(false);
		UIDescription.GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_chinesecharacter_desc");
	}
	
    public void ProcessSkip()
	{
		if(isShowSkip)
		{
			return;
		}
		
		timeLeft -= Time.deltaTime;
		
		// On expiry the timer panel is hidden and Skip is shown beside Menu while the description
		// stays visible.
		if(timeLeft <= 0.0f)
        {
			isShowSkip = true;
			UITimePanel.SetActive(false);
			UIDescription.SetActive(true);
			UIButtonContinue.SetActive(false);
			UIButtonMenu.SetActive(true);
			UIButtonSkip.SetActive(true);
		}
		
		textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
	}
	
	public void LoadPrefab()
	{
		prefabGrayPiece = Resources.Load("PrefabGrayPiece") as GameObject;
		prefabColorPiece = Resources.Load("PrefabColorPiece") as GameObject;
	}
	
	public void CreateLevel()
	{
		// Level IDs 18, 38 and 58 map to puzzle levels 1 to 3; any other ID falls back to level 1.
		int level=1;
		if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 18)
		{
			level=1;
		}
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 38)
		{
			level=2;
		}
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 58)
		{
			level=3;
		}
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		// Clears any pause left over so Update starts processing input.
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
		// Cleared here so the Add calls in LoadSprite cannot meet keys from an earlier build.
		SpriteDict.Clear();
		
		CreatePieces(level);
	    
		backgroundObject.GetComponent<SpriteRenderer>().sprite = SpriteBackground;
	}
	
	public void LoadSprite(int levelID, int count)
	{
		// Resource names are built from level and index, e.g. level 2 and i = 3 give
		// "ChineseCharacter_Level2id3_gray" and "ChineseCharacter_Level2id3_color".
		SpriteBackground = Resources.Load<Sprite>("ChineseCharacter_Level"+levelID +"Background");
		// Indexes run from 1 to the piece count, so piece ids in the level file must fall in that
		// range for the lookups in ChangPieceSprite to find a key.
		for(int i=1; i<=count; i++)
		{
			Sprite spriteGray = Resources.Load<Sprite>("ChineseCharacter_Level"+levelID +"id"+i + "_gray");
			Sprite spriteColor = Resources.Load<Sprite>("ChineseCharacter_Level"+levelID +"id" + i + "_color");
			
			SpriteDict.Add("gray"+i, spriteGray);
			SpriteDict.Add("color"+i, spriteColor);
		}
	}
	
	public void CreatePieces(int levelID)
	{
		List<PIECESTRUCE>cPiecesList = new List<PIECESTRUCE>();
		cPiecesList.Clear();
		// ReadLevel appends to the list through the ref parameter; the resulting count decides how
		// many sprite pairs LoadSprite loads.
		ReadLevel(levelID, ref cPiecesList);
		
		LoadSprite(levelID,cPiecesList.Count);
		
		grayPiecesList.Clear();
        colorPiecesList.Clear();
		GameObject newObject = null;		
		float tmpx,tmpy;
		SpriteRenderer bgSr = backgroundObject.GetComponent<SpriteRenderer>();
		foreach (PIECESTRUCE p in cPiecesList)
		{
			//create GrayPiece
			newObject = Instantiate(prefabGrayPiece);
			Jigsaw1GrayPiece grayPiece = newObject.GetComponent<Jigsaw1GrayPiece>();
			grayPiece.sr=newObject.GetComponent<SpriteRenderer>();
			grayPiece.id=p.id;
			ChangPieceSprite(grayPiece);			
			// The gray target sits exactly at the file's coordinates, at z = 0.
			tmpx = p.x;
			tmpy = p.y;
			grayPiece.transform.position = new Vector3(tmpx, tmpy, 0);
			grayPiecesList.Add(grayPiece);
			
			//create ColorPiece
			newObject = Instantiate(prefabColorPiece);
			Jigsaw1ColorPiece colorPiece = newObject.GetComponent<Jigsaw1ColorPiece>();
			colorPiece.sr=newObject.GetComponent<SpriteRenderer>();
			colorPiece.id=p.id;
			ChangPieceSprite(colorPiece);
			//random position
			tmpx =(bgSr.bounds.size.x/2)*0.65f;
			tmpy =(bgSr.bounds.size.y/2)*0.65f;
			tmpx = UnityEngine.Random.Range(-1*tmpx, tmpx);
			tmpy = UnityEngine.Random.Range(-1*tmpy, tmpy);
			colorPiece.transform.position = new Vector3(tmpx, tmpy, 0);
			colorPiecesList.Add(colorPiece);
			//Change BoxCollider 2D To PolygonCollider 2D automatically
			Destroy(newObject.GetComponent<BoxCollider2D>());
			newObject.AddComponent<PolygonCollider2D>();
		}
	}
	
	public void ChangPieceSprite(Jigsaw1GrayPiece piece)
	{
		// Throws KeyNotFoundException when no sprite was stored for this id.
		piece.sr.sprite=SpriteDict["gray"+piece.id];
	}
	
	public void ChangPieceSprite(Jigsaw1ColorPiece piece)
	{
		piece.sr.sprite=SpriteDict["color"+piece.id];
	}
	
	public void ReadLevel(int levelID, ref List<PIECESTRUCE>pieceList)
	{
		PIECESTRUCE piece;
		// E.g. level 2 reads the text resource "Level/ChineseCharacter-level2".
		string settingsPath = "Level/ChineseCharacter-level"+levelID;
        TextAsset txtAsset = (TextAsset)Resources.Load(settingsPath, typeof(TextAsset));
        string[] stringSeparators = new string[] { Environment.NewLine, "\r\n", "\r", "\n" };
		// Empty entries, including any left between the two characters of a line break, are
		// skipped by the empty check below.
		string[] lines = txtAsset.text.Split(stringSeparators, StringSplitOptions.None);
		
		foreach (string line in lines)
        {
			string pLine = line.Trim();
			if(pLine == string.Empty)
			{
				continue;
			}
			// Only lines whose key before '=' is "object" make a piece, e.g. "object = id:3,
			// x:-1.5, y:2"; all other lines are ignored.
			string[] parameter = pLine.Split('=');
			if(parameter[0].Trim()=="object")
			{
				piece = new PIECESTRUCE();
				string pieceValue = parameter[1].Trim();
				string[] piecesArray = pieceValue.Split(',');
				// Each comma-separated entry is key:value; keys other than id, x and y are
				// ignored, and a key left out keeps the value new PIECESTRUCE() gave it.
				foreach (string keyValue in piecesArray)
				{
					string[] pValue = keyValue.Split(':');
					if(pValue[0].Trim() == "id")
					{
						piece.id = Convert.ToInt32(pValue[1].Trim());
					}
					else if(pValue[0].Trim() == "x")
					{
						// The level file writes a dot for the decimal separator, whatever the culture.
						piece.x = Convert.ToSingle(pValue[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					else if(pValue[0].Trim() == "y")
					{
						piece.y = Convert.ToSingle(pValue[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						
					}
				}
				pieceList.Add(piece);
			}
        }
	}
	
	public void UserInput()
	{
		// In debug mode or for cheat users, F2 clears the level at once.
		if(UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode||UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser())
		{
			if(Input.GetKeyUp(KeyCode.F2))
			{
				LevelComplete();
			}
		}
		// Press, release and drag are checked in that order each frame, so a release in the same
		// frame ends the drag before MouseMove runs.
		MouseDown();
		MouseUp();	
		MouseMove();
	}
	
	public void MouseDown()
	{
		if(Input.GetMouseButtonDown(0))
        {  
			Vector3 mousePosition = Input.mousePosition;
			Vector3 v3 = Camera.main.ScreenToWorldPoint(mousePosition);
			Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePosition);
            // The ray starts at the pointer's world x and y at the camera's z and runs along +z,
            // so it meets 2D colliders lying under the pointer.
            mouseWorldPos.z=Camera.main.transform.position.z;
			Ray cameraRay=new Ray(mouseWorldPos, new Vector3(0,0,1));  

			int collCount = Physics2D.GetRayIntersectionNonAlloc(cameraRay, colliderCastResults);
			
			
			

			if(collCount>0)
			{	
				currentColorPiece = colliderCastResults[0].collider.GetComponent<Jigsaw1ColorPiece>();
				currentGrayPiece = FindGrayPieceByID(currentColorPiece.id);
				// E.g. a piece at x = 4 grabbed with the pointer at x = 3 gives an offset of 1,
				// keeping it 1 unit right of the pointer while dragged.
				MouseBlockOffsetX = currentColorPiece.transform.position.x - v3.x;
				MouseBlockOffsetY = currentColorPiece.transform.position.y - v3.y;
				
				// Brings the grabbed piece forward so it draws over the others while dragged.
				FetchToTop ();
			}
        }
	}
	
	/// <summary>
	/// moves the touched piece to the front and pushes the other pieces slightly back
	/// </summary>
	public void FetchToTop()
	{
		// The grabbed piece goes to z = -5.1; the loop below includes it too and lifts it to -5.0,
		// the lowest z any piece can then have.
		currentColorPiece.transform.position = new Vector3 (currentColorPiece.transform.position.x, currentColorPiece.transform.position.y, -5.1f);
		Vector3 tmpLayer = new Vector3();
		
		foreach(Jigsaw1ColorPiece piece in colorPiecesList) 
        {
			if(piece.gameObject.activeSelf)//avoid minus increment
			{
				if(piece.transform.position.z < 0) 	//zindex lower than 0 then extends its distance slightly
				{								
					tmpLayer.x = piece.transform.position.x;
			        tmpLayer.y = piece.transform.position.y;
					tmpLayer.z = piece.transform.position.z;
					// Each press moves every earlier lifted piece 0.1 back toward 0, e.g. -5.0
					// becomes -4.9, so more recently grabbed pieces keep the lower z; the clamp
					// stops at 0.
					tmpLayer.z += 0.1f;
					if(tmpLayer.z >= 0)
						tmpLayer.z = 0;
					piece.transform.position = tmpLayer;
				}
			}
        }
	}
	
	public void MouseDown_old_v1()
	{
		if(Input.GetMouseButtonDown(0))
        {  
			Vector3 mousePosition = Input.mousePosition;
            Ray cameraRay = Camera.main.ScreenPointToRay(mousePosition);   
			Vector3 v3 = new Vector3();
			v3 = Camera.main.ScreenToWorldPoint(mousePosition);
			
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(cameraRay.origin.x, cameraRay.origin.y), Vector2.down, 1.0f);
			
			if(hit.collider)
			{	
				currentColorPiece = hit.collider.GetComponent<Jigsaw1ColorPiece>();
				currentGrayPiece = FindGrayPieceByID(currentColorPiece.id);
				MouseBlockOffsetX = currentColorPiece.transform.position.x - v3.x;
				MouseBlockOffsetY = currentColorPiece.transform.position.y - v3.y;
			}
        }
	}
	
	public void MouseUp()
	{
		if(Input.GetMouseButtonUp(0))
		{	
			if(currentColorPiece!=null)
			{
				// Compared against the squared distance, so 225 means the centres must be within
				// 15 units.
				float distanceRange = 225.0f;
				float sqrDistance = (currentColorPiece.transform.position - currentGrayPiece.transform.position).sqrMagnitude;
				if(sqrDistance < distanceRange)
				{
					// A matched pair is hidden rather than destroyed; isFilled on the gray piece
					// is what CheckLevelComplete counts.
					currentGrayPiece.isFilled = true;
					currentGrayPiece.gameObject.SetActive(false);
					currentColorPiece.gameObject.SetActive(false);
					UnitySingletonPersistent<SoundManager>.Instance.PlayPutDown();
				}
				
				// The selection is cleared on every release, matched or not, so MouseMove stops
				// moving the piece.
				currentColorPiece = null;
				currentGrayPiece = null;
			}
		}
	}
	
	public void MouseMove()
	{
		if(currentColorPiece != null)
        {	
			Vector3 mousePosition = Input.mousePosition;
			mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
			mousePosition.x += MouseBlockOffsetX;
            mousePosition.y += MouseBlockOffsetY;
			// Keeps the z that FetchToTop set so the piece stays in front while dragged.
			mousePosition.z = currentColorPiece.transform.position.z;
			currentColorPiece.transform.position = mousePosition; 
		}
	}
	
	/// <summary>
	/// Linear search returning the first gray piece with the id, or null if none has it.
	/// </summary>
	public Jigsaw1GrayPiece FindGrayPieceByID(int id)
	{
		foreach(Jigsaw1GrayPiece sP in grayPiecesList)
		{	
			if(sP.id==id)
			{
				return sP;
			}
		}
		return null;
	}
	
	/// <summary>
	/// user dragged all the pieces and checking this level is cleared ?
	/// </summary>
	public bool CheckLevelComplete()
	{
		// An empty piece list counts as complete, so a level file with no object lines clears on
		// the first unpaused frame.
		foreach(Jigsaw1GrayPiece sP in grayPiecesList)
		{	
			if(!sP.isFilled)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void LevelComplete()
	{	
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();
		// Setting isCleared stops Update from polling input, the countdown and the completion
		// check again.
		isCleared = true;
		UITimePanel.SetActive(false);
		UIDescription.SetActive(false);
		UIButtonContinue.SetActive(true);
		UIButtonMenu.SetActive(false);
		UIButtonSkip.SetActive(false);
	}
	
	public void ButtonSkipClicked()
	{
		// Skip finishes the level exactly as a solved puzzle does.
		LevelComplete();
	}
}
