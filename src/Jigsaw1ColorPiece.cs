/*
 * Draggable color piece with an id; fetches its SpriteRenderer if unassigned.
 */
using UnityEngine;

public class Jigsaw1ColorPiece : MonoBehaviour
{
    //Object
	public SpriteRenderer sr;
	public int id = -1;
	void Start()
	{
		if(sr == null)
		{
			sr=GetComponent<SpriteRenderer>();
		}
	}
    
}
