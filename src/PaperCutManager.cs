/*
 * Runs a find-the-hidden-animals level. One of three scene containers, Level1 to Level3, is shown
 * with every child sprite hidden, and each click on a hidden child's collider reveals it and
 * lowers animalLeft. Each frame, Update handles input, the skip countdown and the completion
 * check, then rewrites the description with the count still left. The hint button sends a pooled
 * fly particle toward the first animal still hidden and starts a recharge on the button, while
 * LevelManager.bHintRecharge blocks further hints. When animalLeft reaches 0, or on skip or the F2
 * key, LevelComplete replaces the UI with the continue button.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class PaperCutManager : MonoBehaviour {
	bool isCleared = false;
	bool isShowSkip = false;
	/// <summary>
	/// Container of the active level; its children are both the animals to find and the hint
	/// targets.
	/// </summary>
	GameObject levelObject;
	/// <summary>
	/// Number of animals still hidden. It starts at the container's child count and drops by one on
	/// the first click on each animal.
	/// </summary>
	int animalLeft = 0;
	public GameObject prefabMyFlyParticle;
	public GameObject UIDescription = null;
	public GameObject UIButtonMenu = null;
	public GameObject UIButtonHint = null;
	public GameObject UIButtonSkip = null;
	public GameObject UIButtonContinue = null;
	public GameObject UITimePanel = null;
	public GameObject UIPopMenu = null;
	public GameObject UIOptions = null;
	public GameObject UIVerticalBar = null;
	public Text textTimer = null;
	float timeLeft = 30f;

	// Use this for initialization
	void Start () {
		// Clears the shared ObjectManager before this level draws particles from its pool.
		UnitySingletonPersistent<ObjectManager>.Instance.Clear();
		InitUI();
		LoadPrefab();
		CreateLevel();
	}
	
	// Update is called once per frame
	void Update () {
		if(UnitySingletonPersistent<LevelManager>.Instance.bPaused)
			return;
		if(!isCleared)
		{
			UserInput();
			ProcessSkip();
			if (CheckLevelComplete())
            {
				LevelComplete();
            }
			// Refreshes the remaining count every frame until the level is cleared.
			UpdateUI();
		}
	}

	public void InitUI()
	{
		Camera.main.aspect = 16f / 9f;
		isShowSkip = false;
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime();
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.SetActive(true);
		// Each Find path must exist under the panel, because its result is used straight away.
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/TimePanel/TextTimer").GetComponent<Text>();
		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/TimePanel").gameObject;
		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/Description").gameObject;
		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonMenu").gameObject;
		UIButtonHint = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonContinue").gameObject;
		UIVerticalBar = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("VerticalBar").gameObject;
		textTimer.text = Mathf.RoundToInt(timeLeft).ToString();
		UITimePanel.SetActive(true);
		UIDescription.SetActive(true);
		UIButtonContinue.SetActive(false);
		UIButtonHint.SetActive(true);
		UIButtonMenu.SetActive(true);
		UIButtonSkip.SetActive(false);
		UIVerticalBar.SetActive(false);
	}

	public void UpdateUI()
	{
		// Fetches the description object again if the field is null, which under Unity's null
		// check includes a destroyed object.
		if(UIDescription == null)
		{
			UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/Description").gameObject;
		}
		// For example, with 3 animals left the text is the localized description followed by "
		// (3)".
		UIDescription.GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_papercut_desc") + " (" + animalLeft.ToString() + ")";
	}

	public void LoadPrefab()
	{
		prefabMyFlyParticle = Resources.Load("PrefabMyFlyParticle") as GameObject;
	}

	public void CreateLevel()
	{
		int currentLevelID = 1;
		// Player level 8 selects container 1, 28 selects container 2 and 48 selects container 3;
		// any other level falls back to container 1.
		if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 8)
			currentLevelID = 1;
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 28)
			currentLevelID = 2;
		else if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 48)
			currentLevelID = 3;
		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
		// Resets the hint: the flag is cleared, and the button is shown fully charged with any
		// recharge ended.
		UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = false;
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<Image>().fillAmount = 1f;
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().EndRecharge();
		// Close Animals
		GameObject level1Object = GameObject.Find("Level1");
		level1Object.SetActive(false);
		foreach(Transform child in level1Object.transform) {
		    child.GetComponent<SpriteRenderer>().enabled = false;
		}
		GameObject level2Object = GameObject.Find("Level2");
		level2Object.SetActive(false);
		foreach(Transform child in level2Object.transform) {
		    child.GetComponent<SpriteRenderer>().enabled = false;
		}
		GameObject level3Object = GameObject.Find("Level3");
		level3Object.SetActive(false);
		foreach(Transform child in level3Object.transform) {
		    child.GetComponent<SpriteRenderer>().enabled = false;
		}
		// Open Animals
		if(currentLevelID == 1)
		{
			level1Object.SetActive(true);
			// childCount counts only direct children, so each animal must be a direct child of its
			// container.
			animalLeft = level1Object.transform.childCount;
			levelObject = level1Object;
		}
		else if(currentLevelID == 2)
		{
			level2Object.SetActive(true);
			animalLeft = level2Object.transform.childCount;
			levelObject = level2Object;
		}
		else if(currentLevelID == 3)
		{
			level3Object.SetActive(true);
			animalLeft = level3Object.transform.childCount;
			levelObject = level3Object;
		}
	}

	public void UserInput()
	{
		if(UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser()){
			if(Input.GetKeyUp(KeyCode.F2)){
				LevelComplete();
			}else if(Input.GetKeyUp(KeyCode.F3)){
				// F3 ends the hint button's recharge.
				UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().EndRecharge();
			}
		}
		MouseUp();
	}

	public void MouseUp()
	{
        if (Input.GetMouseButtonDown(0)) 
        {
            Vector3 ScreenMousePosition = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(ScreenMousePosition);
            // Only the sprite is disabled, not the collider, so this zero-length 2D cast at the
            // click point still hits hidden animals.
            RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), Vector2.zero);
            if(hit2D.collider)
            {
				SpriteRenderer sr = hit2D.collider.GetComponent<SpriteRenderer>();
				// An animal that is already visible is ignored, so each one lowers animalLeft only
				// once.
				if(sr.enabled)
					return;
				hit2D.collider.GetComponent<SpriteRenderer>().enabled = true;
				animalLeft -= 1;
				UnitySingletonPersistent<SoundManager>.Instance.PlayItemFound();
            }
        }
	}

	public void ProcessSkip()
	{
		if(!isShowSkip)
		{
			timeLeft -= Time.deltaTime;
			// When the countdown ends, the timer is hidden and the skip button is shown;
			// isShowSkip then stops the countdown for good.
			if(timeLeft <= 0)
			{
				isShowSkip = true;
				UITimePanel.SetActive(false);
				UIDescription.SetActive(true);
				UIButtonContinue.SetActive(false);
				UIButtonHint.SetActive(true);
				UIButtonMenu.SetActive(true);
				UIButtonSkip.SetActive(true);
			}
			textTimer.text = Mathf.RoundToInt(timeLeft).ToString();
		}
	}

	public bool CheckLevelComplete()
	{
		// A count of zero or less completes the level, so a container with no children is cleared
		// on the first Update.
		if(animalLeft > 0)
		{
			return false;
		}
		return true;
	}

	/*
	 * UI
	 */

	public void ButtonSkipClicked()
	{
		LevelComplete();
	}

	public void ButtonHintClicked(Vector3 buttonHintPosition)
	{
		// A hint is refused while bHintRecharge is set; in this class it is cleared only in
		// CreateLevel.
		if(UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge)
			return;
		UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = true;
		CreateParticleSystem(buttonHintPosition, "hint");
		UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.transform.Find("LevelPanel/DifferButtonHint").GetComponent<ButtonRecharge>().StartRecharge();
	}

	/*
	 * Particle
	 */

	public void CreateParticleSystem(Vector3 startPosition, string particleSystemType)
	{
		SpriteRenderer sr = null;
		// Takes a particle from the pool whatever the type string is; only "hint" is handled
		// below.
		ExtendGameObject particleObject = UnitySingletonPersistent<ObjectManager>.Instance.GetObjectFromPool(prefabMyFlyParticle, OBJECTTYPE.MYFLYPARTICLE);
		if(particleSystemType == "hint")
		{
			// 飛到動物身上
			Vector3 targetPosition = Vector3.zero;
			// The target is the first child in hierarchy order whose sprite is still hidden. The
			// particle starts at the button position and flies there.
			foreach (Transform child in levelObject.transform)
			{
				sr = null;
				sr = child.GetComponent<SpriteRenderer>();
				if(sr != null && !sr.enabled)
				{
					targetPosition = child.position;
					particleObject.transform.position = startPosition;
					((MyFlyParticle)particleObject.mainBehaviour).StartHintSystem(targetPosition);
					break;
				}
			}
		}
	}

	public void LevelComplete()
	{
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();
		// Setting isCleared makes Update stop running input, the countdown and count updates.
		isCleared = true;
		UITimePanel.SetActive(false);
		UIDescription.SetActive(false);
		UIButtonContinue.SetActive(true);
		UIButtonHint.SetActive(false);
		UIButtonMenu.SetActive(false);
		UIButtonSkip.SetActive(false);
	}




}
