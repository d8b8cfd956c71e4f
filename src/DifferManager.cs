/*
 * Runs a find-the-differences level. Three background objects hold the pictures for levels 1 to 3,
 * and one is shown based on the player's current level ID. Clicking an unfound DifferItem marks it
 * and its mirror object found, puts a checked marker on both and removes its id from itemList,
 * which starts with the ids 1 to 10, and the level completes when that list is empty. Each frame
 * the description shows the remaining count, an aim cursor follows the pointer shifted toward the
 * opposite side, and a skip countdown runs. A hint button sends a pooled particle toward the first
 * unfound item and then recharges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifferManager : MonoBehaviour
{
	//level status
	private bool isCleared = false;
	/// <summary>
	/// Set when the countdown runs out; ProcessSkip then stops counting and Skip stays shown.
	/// </summary>
	private bool isShowSkip = false;
	
	//object
	public GameObject prefabChecked;

	/// <summary>
	/// Loaded by LoadPrefab and drawn from the ObjectManager pool for the hint effect.
	/// </summary>
	public GameObject prefabMyFlyParticle;
	
	/// <summary>
	/// Only the background for the current level is active; CreateParticleSystem identifies the
	/// current picture by which one is active.
	/// </summary>
	public GameObject level1Background;
	
	public GameObject level2Background;
	
	public GameObject level3Background;
	
	/// <summary>
	/// Shown while the pointer is inside the play area, at the matching point on the opposite side.
	/// </summary>
	public GameObject aimCursor;
	
	/// <summary>
	/// InitUI replaces this and the UI references down to UITimePanel, plus textTimer, with objects
	/// found under the differ level panel.
	/// </summary>
	public GameObject UIVerticalBar;
	
	public GameObject UIDescription;
	
	public GameObject UIButtonMenu;

	public GameObject UIButtonHint;
	
	public GameObject UIButtonSkip;
	
	public GameObject UIButtonContinue;
	
	public GameObject UITimePanel;
    
	//pop Menu
    public GameObject UIPopMenu;
	
	public GameObject UIOptions;
	
	public Text textTimer;

	
	/// <summary>
	/// Replaced in InitUI by the configured skip time.
	/// </summary>
	private float timeLeft = 30.0f;
	

	// Item List
	public List<int> itemList = new List<int>();
	
	
    // Use this for initialization
    void Start ()
    {
		UnitySingletonPersistent<ObjectManager>.Instance.Clear();
		InitUI();
		LoadPrefab();
		CreateLevel();
    }
    
    // Update is called once per frame
    void Update ()
    {
		// While paused, input, the countdown, the completion check and the text refresh are all
		// frozen.
		if(UnitySingletonPersistent<LevelManager>.Instance.bPaused)
		{
			return;
		}
		if(!isCleared)
		{
	        UserInput();
			ProcessSkip();
			if(CheckLevelComplete())
			{
				LevelComplete();
			}
			
			// Refreshes the remaining count each frame while the level is open.
			UpdateUI();
		}
    }
	
	public void InitUI()
	{
		// The float cast avoids integer division, which would give an aspect of 1.
		Camera.main.aspect= (float)16/9;
		isShowSkip = false;
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime();
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.SetActive(true);
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/TimePanel/TextTimer").GetComponent<Text>();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonMenu").gameObject;
		UIButtonHint = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonContinue").gameObject;
		UIVerticalBar = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("VerticalBar").gameObject;
		
		
		textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
		UITimePanel.SetActive(true);
		UIDescription.SetActive(true);
		UIButtonContinue.SetActive(false);
		UIButtonHint.SetActive(true);
		UIButtonMenu.SetActive(true);
		UIButtonSkip.SetActive(false);
		UIVerticalBar.SetActive(true);
	}
	
	public void UpdateUI()
	{
		//For setup language
		if(UIDescription == null)
		{
			// Looked up again if the reference is missing, so the count text can still be written.
			UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/Description").gameObject; 
		}
		// E.g. with 3 of the 10 ids found, the text ends in " (7)".
		UIDescription.GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_differ_desc")+" ("+itemList.Count+")";
	}
	
	public void LoadPrefab()
	{
		prefabChecked = Resources.Load("PrefabChecked") as GameObject;
		prefabMyFlyParticle = Resources.Load("PrefabMyFlyParticle") as GameObject;
	}
	
	public void CreateLevel()
	{
		int level=1;
		// Level IDs 2, 22 and 42 map to pictures 1 to 3; any other ID uses picture 1.
		if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 2)
		{
			level=1;
		}
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 22)
		{
			level=2;
		}
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 42)
		{
			level=3;
		}
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
		
		// Resets the hint so each level starts with it ready and its button image fully filled.
		UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = false;
		//RefreshHintButton
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<Image>().fillAmount = 1.0f;
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().EndRecharge();
		
		//set item ids 1~10
		itemList.Clear();
		// The level completes only after an item with each of these ids has been clicked.
		for(int i=1; i<11; i++)
		{
			itemList.Add(i);
		}
		if(level==1)
		{
			level1Background.gameObject.SetActive(true);
			level2Background.gameObject.SetActive(false);
			level3Background.gameObject.SetActive(false);
		}
		else if(level==2)
		{
			level1Background.gameObject.SetActive(false);
			level2Background.gameObject.SetActive(true);
			level3Background.gameObject.SetActive(false);
		}
		else if(level==3)
		{
			level1Background.gameObject.SetActive(false);
			level2Background.gameObject.SetActive(false);
			level3Background.gameObject.SetActive(true);
		}
	}
	
	public void UserInput()
	{
		// In debug mode or for cheat users, F2 clears the level and F3 ends the hint recharge.
		if(UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode||UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser())
		{
			if(Input.GetKeyUp(KeyCode.F2))
			{
				LevelComplete();
			}
			else if(Input.GetKeyUp(KeyCode.F3))
			{
				UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().EndRecharge();
			}
		}
		MouseUp();		
		MouseMove();
	}
	
	public void MouseUp()
	{
		// Reacts on the frame the button goes down.
		if(Input.GetMouseButtonDown(0))
        {  
			Vector3 mousePosition = Input.mousePosition;
            Ray cameraRay = Camera.main.ScreenPointToRay(mousePosition);   
			// A zero direction makes this a point test at the pointer's world x and y.
			RaycastHit2D hit = Physics2D.Raycast(new Vector2(cameraRay.origin.x, cameraRay.origin.y), Vector2.zero);
			
			if(hit.collider)
			{	
				DifferItem item = hit.collider.GetComponent<DifferItem>();
				
				//if the item has been found.Nothing to do
				if(item.isFound == true)
				{
					return;
				}
				//found it
				DifferItem mirrorItem = item.mirrorObject.GetComponent<DifferItem>();
				CreateSelectedCircle(item, mirrorItem);
				item.isFound = true;
				mirrorItem.isFound = true;			
				// Only the clicked item's id is removed; the mirror is already marked found, so it
				// cannot remove a second entry.
				itemList.Remove(item.id);
				UnitySingletonPersistent<SoundManager>.Instance.PlayItemFound();
			}
        }
	}
	
	public void MouseMove()
	{
		// The play area is |x| ≤ 658 and |y| ≤ 450 in world units; inside it the cursor is moved
		// 658 units toward the other side, e.g. a pointer at x = 200 puts it at -458 and one at x
		// = -300 puts it at 358.
		float maxHeight=450.0f;
		float maxWidth=658.0f;
		if(isCleared)
		{
			aimCursor.SetActive(false);
		}
		else
		{
			Vector3 mousePosition = Input.mousePosition;
			mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
			mousePosition.z=0;
			if(Mathf.Abs(mousePosition.x) <= maxWidth && Mathf.Abs(mousePosition.y) <= maxHeight)
			{	
				aimCursor.SetActive(true);
				if(mousePosition.x>=0)
				{
					aimCursor.transform.position = new Vector3(mousePosition.x-maxWidth, mousePosition.y, 0); 
				}
				else
				{
					aimCursor.transform.position = new Vector3(mousePosition.x+maxWidth, mousePosition.y, 0); 
				}
			}
			else
			{
				aimCursor.SetActive(false);
			}
		}
	}
	
	public void ProcessSkip()
	{
		if(isShowSkip)
		{
			return;
		}
		
		timeLeft -= Time.deltaTime;
		
		if(timeLeft <= 0.0f)
        {
			isShowSkip = true;
			UITimePanel.SetActive(false);
			UIDescription.SetActive(true);
			UIButtonContinue.SetActive(false);
			// The hint stays available after the timer runs out.
			UIButtonHint.SetActive(true);
			UIButtonMenu.SetActive(true);
			UIButtonSkip.SetActive(true);
		}
		
		textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
	}
	
	public void CreateSelectedCircle(DifferItem item, DifferItem mirrorItem)
	{
		GameObject newObject = null;
		// One marker at each of the item and its mirror, using their x and y with z set to 0.
		newObject = Instantiate(prefabChecked);
		float tmpx, tmpy;
		tmpx = item.transform.position.x;
		tmpy = item.transform.position.y;
		newObject.transform.position = new Vector3(tmpx, tmpy, 0);
		
		newObject = Instantiate(prefabChecked);
		tmpx = mirrorItem.transform.position.x;
		tmpy = mirrorItem.transform.position.y;
		newObject.transform.position = new Vector3(tmpx, tmpy, 0);
	}
	
	public bool CheckLevelComplete()
	{
		// True once every id from 1 to 10 has been removed.
		if(itemList.Count > 0)
		{
			return false;
		}
		
		return true;
	}
	
	public void ButtonSkipClicked()
	{
		LevelComplete();
	}
	
	public void ButtonHintClicked(Vector3 buttonHintPosition)
	{
		// Ignored while bHintRecharge is set; CreateLevel clears it at the start of each level.
		if(UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge)
		{
			return;
		}
		UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = true;
		CreateParticleSystem(buttonHintPosition, "hint");
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().StartRecharge();
	}
	
	public void CreateParticleSystem(Vector3 startPosition, string particleSystemType)
	{
		// A particle object is taken from the pool on every call, whatever the type.
		ExtendGameObject particleObject = UnitySingletonPersistent<ObjectManager>.Instance.GetObjectFromPool(prefabMyFlyParticle, OBJECTTYPE.MYFLYPARTICLE);
		if(particleSystemType == "hint")
		{
			GameObject currentLevelBackground = null;
			// The first active background in the order 1, 2, 3 is treated as the current picture.
			if(level1Background.activeSelf)
			{
				currentLevelBackground = level1Background;
			}
			else if(level2Background.activeSelf)
			{
				currentLevelBackground = level2Background;
			}
			else if(level3Background.activeSelf)
			{
				currentLevelBackground = level3Background;
			}
			
			Vector3 destinationPosition = Vector3.zero;
			// Only direct children are scanned and the first unfound DifferItem becomes the
			// target; if all are found, the particle is neither positioned nor started.
			foreach(Transform child in currentLevelBackground.transform)
			{
				DifferItem item = null;
				item = child.GetComponent<DifferItem>();
				if(item != null)
				{
					if(!item.isFound)
					{
						destinationPosition = item.transform.position;
						particleObject.transform.position = startPosition;
						((MyFlyParticle)particleObject.mainBehaviour).StartHintSystem(destinationPosition);
						break;
					}
				}
			}
		}
	}
	
	public void LevelComplete()
	{	
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();
		isCleared = true;
		// Hides the aim cursor along with the play controls.
		aimCursor.SetActive(false);
		UITimePanel.SetActive(false);
		UIDescription.SetActive(false);
		UIButtonContinue.SetActive(true);
		UIButtonHint.SetActive(false);
		UIButtonMenu.SetActive(false);
		UIButtonSkip.SetActive(false);
	}
}
