using UnityEngine;

/// <summary>
/// The gray outline that a colour piece with the same id is dropped onto.
/// </summary>
public class Jigsaw1GrayPiece : MonoBehaviour
{
	//Object
	public SpriteRenderer sr;
	/// <summary>
	/// -1 marks an outline whose id has not yet been set from level data.
	/// </summary>
	public int id = -1;
	/// <summary>
	/// Set once its colour piece has been dropped on it; the managers' level check reads only this.
	/// </summary>
	public bool isFilled = false;
	void Start()
	{
		// The manager assigns sr before Start runs; this only fills it when the outline was
		// created some other way.
		if(sr == null)
		{
			sr=GetComponent<SpriteRenderer>();
		}
	}
}
