/*
 * Holds a character and highlight flag, falling back to this object's SpriteRenderer when none is
 * assigned.
 */
using UnityEngine;

public class WordChar : MonoBehaviour
{
  public SpriteRenderer sr = null;
  public char charText = '0';
  public bool isHighlight = false;

  // Use this for initialization
  void Start()
  {
    if (this.sr == null)
    {
      this.sr = base.GetComponent<SpriteRenderer>();
    }
  }
}
