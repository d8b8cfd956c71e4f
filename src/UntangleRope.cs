using UnityEngine;

/// <summary>
/// One rope between two nodes; UntangleGameManager sets every field and repositions it each frame.
/// </summary>
public class UntangleRope : MonoBehaviour
{

  public GameObject button1 = null;
  public GameObject button2 = null;

  public SpriteRenderer sr = null;
  public ROPECOLOR ropecolor = ROPECOLOR.RopeGreen;
  public int ID = -1;

  // Use this for initialization
  void Start()
  {
    // Fills sr again from the same object, after the manager has already set it.
    this.sr = base.gameObject.GetComponent<SpriteRenderer>();
  }

  // Update is called once per frame
  void Update()
  {

  }
}
