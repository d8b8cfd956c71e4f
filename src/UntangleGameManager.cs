/*
 * Runs an untangle puzzle in which twelve nodes are placed at random inside a frame and joined by
 * twenty ropes in a fixed graph. Start must call InitUI, LoadPrefab, CreateButton and CreateRope
 * in that order, because the ropes take references to the nodes that were just created. While the
 * level is neither paused nor cleared, each frame lays every rope sprite between its two nodes and
 * colours each rope red if it crosses another rope. It also moves the held node with the mouse and
 * counts down until the skip button is shown. The level ends when no rope is red and no node is
 * held, or through skip or the debug key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UntangleGameManager : MonoBehaviour
{
  /// <summary>
  /// These counts size both arrays, but CreateRope hard-codes node indices 0 to 11 and rope indices
  /// 0 to 19. Changing a count therefore also needs a new edge table.
  /// </summary>
  private static int buttonNumber = 12;
  private static int ropeNumber = 20;

  private bool isCleared = false;
  private bool isShowSkip = false;
  private float timeLeft = 30f; // seconds
  private float frameOffsetX = 0f;
  /// <summary>
  /// Half-extents of the play frame in world units. The frame is centred at (frameOffsetX,
  /// frameOffsetY), which is (0, 39), so nodes can be dragged to any x from -475 to 475 and any y
  /// from -261 to 339.
  /// </summary>
  private int frameHalfWidth = 475; //950/2
  private int frameHalfHeight = 300; //600/2
  private float frameOffsetY = 39f;
  /// <summary>
  /// Margin that keeps freshly spawned nodes off the frame edge. Dragging ignores this margin.
  /// </summary>
  private int buttonHalfWidth = 13; // button 26/2

  /// <summary>
  /// The node under the pointer since the last press, or null. While it is set, the level cannot
  /// complete.
  /// </summary>
  private GameObject dragedButton = null;

  public GameObject[] ButtonArray = new GameObject[buttonNumber];
  public UntangleRope[] RopeArray = new UntangleRope[ropeNumber];

  public GameObject prefabUntangleButton = null;
  public GameObject prefabUntangleRope = null;

  public GameObject UIDescription = null;

  public GameObject UIButtonMenu = null;
  public GameObject UIButtonSkip = null;
  public GameObject UIButtonContinue = null;

  public GameObject UITimePanel = null;
  public GameObject UIPopMenu = null;
  public GameObject UIOptions = null;
  public Text textTimer = null;

  public Sprite SpriteRopeGreen;
  public Sprite SpriteRopeRed;

  // Use this for initialization
  void Start()
  {
    this.InitUI();
    this.LoadPrefab();
    this.CreateButton();
    this.CreateRope();
  }

  // Update is called once per frame
  void Update()
  {
    // While paused, the timer, the rope layout and all input are frozen.
    if (UnitySingletonPersistent<LevelManager>.Instance.bPaused)
    {
      return;
    }

    // Once cleared, nothing below runs again, so nodes can no longer be moved and LevelComplete is
    // not repeated.
    if (!this.isCleared)
    {
      this.CalcRopePosition();
      this.CalcRopeColor();
      this.UserInput();
      this.ProcessSkip();
    }
  }

  public void InitUI()
  {
    Camera.main.aspect = 16f / 9f;
    this.isShowSkip = false;
    // The configured skip time replaces the 30-second field default.
    this.timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime();
    UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive(true);

    this.textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel/TextTimer").GetComponent<Text>();
    this.UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("TimePanel").gameObject;
    this.UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("Description").gameObject;

    this.UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonMenu").gameObject;
    this.UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonSkip").gameObject;
    this.UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find("PuzzleButtonContinue").gameObject;

    // The display rounds before truncating, so 29.6 seconds shows as 30.
    this.textTimer.text = ((int)Mathf.Round(this.timeLeft)).ToString();
    this.UITimePanel.SetActive(true);
    this.UIDescription.SetActive(true);
    this.UIButtonContinue.SetActive(false);
    this.UIButtonMenu.SetActive(true);
    this.UIButtonSkip.SetActive(false);
    this.UIDescription.GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("minigame_untangle_desc");
    UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
  }

  public void ProcessSkip()
  {
    // After the skip button appears, the countdown stops for good.
    if (this.isShowSkip)
    {
      return;
    }

    timeLeft -= Time.deltaTime;
    if (timeLeft <= 0)
    {
      this.isShowSkip = true;
      this.UITimePanel.SetActive(false);
      this.UIDescription.SetActive(true);
      this.UIButtonContinue.SetActive(false);
      this.UIButtonMenu.SetActive(true);
      this.UIButtonSkip.SetActive(true);
    }

    // This still runs on the tick that expires, so a value such as -0.01 rounds to 0 and is shown
    // as 0.
    textTimer.text = ((int)Mathf.Round(timeLeft)).ToString();
  }

  public void LoadPrefab()
  {
    this.prefabUntangleButton = Resources.Load("PrefabUntangleButton") as GameObject;
    this.prefabUntangleRope = Resources.Load("PrefabUntangleRope") as GameObject;
  }

  public void CreateButton()
  {
    // The level is unpaused here, so Update starts processing once the board exists.
    UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
    int i;
    float dx, dy;
    for (i = 0; i < UntangleGameManager.buttonNumber; i++)
    {
      this.ButtonArray[i] = Instantiate(this.prefabUntangleButton);
      // Random.Range with ints excludes its upper bound, hence the +1. x falls in -462..462, and y
      // falls in -287..287 shifted by 39. Nodes may overlap.
      dx = (float)UnityEngine.Random.Range(-1 * this.frameHalfWidth + this.buttonHalfWidth, this.frameHalfWidth - this.buttonHalfWidth + 1) + this.frameOffsetX;
      dy = (float)UnityEngine.Random.Range(-1 * this.frameHalfHeight + this.buttonHalfWidth, this.frameHalfHeight - this.buttonHalfWidth + 1) + this.frameOffsetY;
      this.ButtonArray[i].transform.position = new Vector3(dx, dy, 0);
      this.ButtonArray[i].GetComponent<UntangleButton>().ID = i + 0;
    }
  }

  public void CreateRope()
  {
    GameObject ropeObject = null;
    for (int i = 0; i < UntangleGameManager.ropeNumber; i++)
    {
      ropeObject = Instantiate(prefabUntangleRope);
      UntangleRope rope = ropeObject.GetComponent<UntangleRope>();
      // The renderer is set immediately so that layout and colouring do not depend on the rope's
      // own Start having run.
      rope.sr = ropeObject.GetComponent<SpriteRenderer>();
      // ChangeRopeColor only swaps sprites on a colour change, so the prefab's sprite shows until
      // a rope first turns red.
      rope.ropecolor = ROPECOLOR.RopeGreen;
      rope.ID = i;
      this.RopeArray[i] = rope;
    }

    // This is a fixed edge list of node pairs. Node 0, for example, ends four ropes (0 to 3).
    this.RopeArray[0].button1 = this.ButtonArray[0];
    this.RopeArray[0].button2 = this.ButtonArray[9];
    this.RopeArray[1].button1 = this.ButtonArray[0];
    this.RopeArray[1].button2 = this.ButtonArray[7];
    this.RopeArray[2].button1 = this.ButtonArray[0];
    this.RopeArray[2].button2 = this.ButtonArray[6];
    this.RopeArray[3].button1 = this.ButtonArray[0];
    this.RopeArray[3].button2 = this.ButtonArray[3];
    this.RopeArray[4].button1 = this.ButtonArray[1];
    this.RopeArray[4].button2 = this.ButtonArray[9];
    this.RopeArray[5].button1 = this.ButtonArray[1];
    this.RopeArray[5].button2 = this.ButtonArray[5];
    this.RopeArray[6].button1 = this.ButtonArray[2];
    this.RopeArray[6].button2 = this.ButtonArray[11];
    this.RopeArray[7].button1 = this.ButtonArray[2];
    this.RopeArray[7].button2 = this.ButtonArray[7];
    this.RopeArray[8].button1 = this.ButtonArray[2];
    this.RopeArray[8].button2 = this.ButtonArray[3];
    this.RopeArray[9].button1 = this.ButtonArray[3];
    this.RopeArray[9].button2 = this.ButtonArray[8];
    this.RopeArray[10].button1 = this.ButtonArray[3];
    this.RopeArray[10].button2 = this.ButtonArray[7];
    this.RopeArray[11].button1 = this.ButtonArray[4];
    this.RopeArray[11].button2 = this.ButtonArray[11];
    this.RopeArray[12].button1 = this.ButtonArray[4];
    this.RopeArray[12].button2 = this.ButtonArray[10];
    this.RopeArray[13].button1 = this.ButtonArray[4];
    this.RopeArray[13].button2 = this.ButtonArray[8];
    this.RopeArray[14].button1 = this.ButtonArray[5];
    this.RopeArray[14].button2 = this.ButtonArray[10];
    this.RopeArray[15].button1 = this.ButtonArray[6];
    this.RopeArray[15].button2 = this.ButtonArray[10];
    this.RopeArray[16].button1 = this.ButtonArray[6];
    this.RopeArray[16].button2 = this.ButtonArray[9];
    this.RopeArray[17].button1 = this.ButtonArray[6];
    this.RopeArray[17].button2 = this.ButtonArray[8];
    this.RopeArray[18].button1 = this.ButtonArray[8];
    this.RopeArray[18].button2 = this.ButtonArray[11];
    this.RopeArray[19].button1 = this.ButtonArray[9];
    this.RopeArray[19].button2 = this.ButtonArray[10];
  }

  // recalc rope's position
  public void CalcRopePosition()
  {
    int i;
    GameObject button1, button2;
    for (i = 0; i < UntangleGameManager.ropeNumber; i++)
    {
      UntangleRope rope = this.RopeArray[i];
      button1 = rope.button1;
      button2 = rope.button2;
      // Each rope is centred at the midpoint of its nodes and stretched along x to their distance,
      // keeping its height. The layout uses node positions from before this frame's drag, which is
      // applied later in Update.
      rope.transform.position = new Vector3((button1.transform.position.x + button2.transform.position.x) / 2f,
                                            (button1.transform.position.y + button2.transform.position.y) / 2f, 0f);
      float length = Vector3.Distance(button1.transform.position, button2.transform.position);
      rope.sr.size = new Vector2(length, rope.sr.size.y);
      Vector3 refv = new Vector3(1, 0, 0);
      Vector3 targetv = button2.transform.position - button1.transform.position;
      // Vector3.Angle returns 0 to 180, so the sign is taken from the vertical order. For example,
      // button1 at (0,0) and button2 at (1,-1) give 45, which becomes -45.
      float degree = Vector3.Angle(refv, targetv);
      if (button2.transform.position.y < button1.transform.position.y)
      {
        degree = -1 * degree;
      }
      rope.transform.rotation = Quaternion.Euler(0, 0, degree);
    }
  }

  // from -180 to 180
  private float signedAngleBetween(Vector3 a, Vector3 b, bool clockwise)
  {
    // Vector3.Angle gives 0 to 180, and Mathf.Sign treats 0 as positive. With clockwise false the
    // result is the negated angle, so 90 becomes -90.
    float angle = Vector3.Angle(a, b);

    if (Mathf.Sign(angle) == -1 && clockwise)
    {
      angle = 360 + angle;
    }
    else if (Mathf.Sign(angle) == 1 && !clockwise)
    {
      angle = -angle;
    }
    return angle;
  }

  // recalc rope's color
  public void CalcRopeColor()
  {
    // Counts ropes with at least one crossing, not crossing pairs, because the inner loop stops at
    // the first hit.
    int totalRedLines = 0;
    int redIntersects = 0;

    for (int i = 0; i < UntangleGameManager.ropeNumber; i++)
    {
      redIntersects = 0;
      UntangleRope ropeA = this.RopeArray[i];
      for (int j = 0; j < UntangleGameManager.ropeNumber; j++)
      {
        UntangleRope ropeB = this.RopeArray[j];
        // same line
        if (ropeA == ropeB || ropeA.button1 == ropeB.button1 || ropeA.button1 == ropeB.button2
            || ropeA.button2 == ropeB.button1 || ropeA.button2 == ropeB.button2)
        {
          // Ropes that share a node always meet at that node, so only ropes with four distinct
          // ends are tested. This also skips the rope itself.
          continue;
        }

        // The Vector3 positions convert implicitly to Vector2, dropping z.
        if (FasterLineSegmentIntersection(ropeA.button1.transform.position, ropeA.button2.transform.position,
                                         ropeB.button1.transform.position, ropeB.button2.transform.position))
        {
          redIntersects++;
          totalRedLines++;
          // One crossing is enough to mark this rope red, so redIntersects never exceeds 1.
          break;
        }
      }

      if (redIntersects == 0)
      {
        ChangeRopeColor(ropeA, ROPECOLOR.RopeGreen);
      }
      else
      {
        ChangeRopeColor(ropeA, ROPECOLOR.RopeRed);
      }
    }

    // Completion waits for release, so a layout that is solved only in passing during a drag does
    // not end the level.
    if (this.dragedButton == null && totalRedLines == 0)
    {
      this.LevelComplete();
    }
  }

  public void ChangeRopeColor(UntangleRope rope, ROPECOLOR ropecolor)
  {
    // An unchanged colour skips the sprite assignment, which is otherwise repeated for every rope
    // each frame.
    if (rope.ropecolor == ropecolor)
    {
      return;
    }
    rope.ropecolor = ropecolor;
    if (rope.ropecolor == ROPECOLOR.RopeGreen)
    {
      rope.sr.sprite = SpriteRopeGreen;
    }
    else if (rope.ropecolor == ROPECOLOR.RopeRed)
    {
      rope.sr.sprite = SpriteRopeRed;
    }
  }

  // user input
  public void UserInput()
  {
    // F2 ends the level instantly, but only in debug mode or for cheat users.
    if (UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser())
    {
      if (Input.GetKeyUp(KeyCode.F2))
      {
        LevelComplete();
      }
    }

    // On the frame of a click, the press picks a node and MouseMove already moves it. A release in
    // the same frame clears the pick before the move happens.
    this.MouseDown();
    this.MouseUp();
    this.MouseMove();
  }

  public void MouseDown()
  {
    if (Input.GetMouseButtonDown(0))
    {
      Vector3 mousePosition = Input.mousePosition;
      Ray ray = Camera.main.ScreenPointToRay(mousePosition);
      // A 2D ray with no direction from the pointer's world point picks whichever collider lies
      // there; only objects tagged as untangle nodes can be grabbed.
      RaycastHit2D hitinfo = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), Vector2.zero);
      // Only objects with the TagUntangleButton tag can be grabbed.
      if (hitinfo.collider && hitinfo.collider.tag == "TagUntangleButton")
      {
        this.dragedButton = hitinfo.collider.gameObject;
      }
    }
  }

  public void MouseUp()
  {
    if (Input.GetMouseButtonUp(0))
    {
      this.dragedButton = null;
    }
  }

  public void MouseMove()
  {
    if (this.dragedButton == null)
    {
      return;
    }
    Vector3 mousePosition = Input.mousePosition;
    mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
    // z is zeroed to keep the node on the puzzle plane. The position is then clamped to the frame
    // rectangle, including its edges.
    mousePosition.z = 0;
    if (mousePosition.x < -1 * this.frameHalfWidth + this.frameOffsetX)
    {
      mousePosition.x = -1 * this.frameHalfWidth + this.frameOffsetX;
    }
    if (mousePosition.x > this.frameHalfWidth + this.frameOffsetX)
    {
      mousePosition.x = this.frameHalfWidth + this.frameOffsetX;
    }
    if (mousePosition.y < -1 * this.frameHalfHeight + this.frameOffsetY)
    {
      mousePosition.y = -1 * this.frameHalfHeight + this.frameOffsetY;
    }
    if (mousePosition.y > this.frameHalfHeight + this.frameOffsetY)
    {
      mousePosition.y = this.frameHalfHeight + this.frameOffsetY;
    }
    dragedButton.transform.position = mousePosition;
  }

  /**
  * Faster line segment intersection
  * Faster because it only checks if there is the line segment intersection
  *
  * Checks for intersection using full floating point precision.
  *
  * @access public
  * @param Vector2 p1, p2 Points which define the first line
  * @param Vector2 p3, p4 Points which define the second line
  * @return boolean  true means the line segments intersect, false they do not
  */
  public bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
  {
    // Solves p1 + alpha*(p2-p1) = p3 + beta*(p4-p3). The segments cross when both alpha and beta
    // lie in [0,1]. Each range is tested by comparing numerator with denominator according to the
    // denominator's sign, which avoids a division.
    Vector2 p21, p34, p13;
    float alphaNumer, alphaDenom, betaNumer, betaDenom;

    p21 = p2 - p1;
    p34 = p3 - p4;
    p13 = p1 - p3;

    alphaNumer = p34.y * p13.x - p34.x * p13.y;
    alphaDenom = p21.y * p34.x - p21.x * p34.y;
    betaNumer = p21.x * p13.y - p21.y * p13.x;
    betaDenom = p21.y * p34.x - p21.x * p34.y;

    bool isLineIntersect = true;

    // A zero denominator means parallel or collinear segments, which are reported as not crossing.
    if ((alphaDenom == 0) || (betaDenom == 0)){
      isLineIntersect = false;
    }else{
      if (alphaDenom > 0){
        // The bounds are inclusive, so touching at an endpoint counts as a crossing. For example,
        // (0,0)-(2,2) against (0,2)-(2,0) gives both numerators -4 over -8, so alpha and beta are
        // 0.5, and it returns true.
        if (alphaNumer < 0 || alphaNumer > alphaDenom){
          isLineIntersect = false;
        }
      }else{
        if (alphaNumer > 0 || alphaNumer < alphaDenom){
          isLineIntersect = false;
        }
      }

      if(isLineIntersect){
        if (betaDenom > 0){
          if (betaNumer < 0 || betaNumer > betaDenom){
            isLineIntersect = false;
          }
        }else{
          if (betaNumer > 0 || betaNumer < betaDenom){
            isLineIntersect = false;
          }
        }
      }
    }
    return isLineIntersect;
  }

  public void LevelComplete()
  {
    UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();

    // Setting isCleared stops Update from doing any further work. The skip, timer and menu widgets
    // give way to the continue button.
    this.isCleared = true;
    this.UITimePanel.SetActive(false);
    this.UIDescription.SetActive(false);
    this.UIButtonContinue.SetActive(true);
    this.UIButtonMenu.SetActive(false);
    this.UIButtonSkip.SetActive(false);
  }

  /// <summary>
  /// Skipping completes the level exactly as solving it does.
  /// </summary>
  public void ButtonSkipClicked()
  {
    LevelComplete();
  }
}
