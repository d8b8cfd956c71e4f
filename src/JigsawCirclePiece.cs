using UnityEngine;

public class JigsawCirclePiece : MonoBehaviour {

	//Sprite
	public SpriteRenderer sr;

	//Variable
	public int angle;
	// Use this for initialization
	void Start () {
		// Already set by the manager when the tile is created; this covers tiles placed another
		// way.
		if (sr == null)
			sr = GetComponent<SpriteRenderer> ();
	}

}
