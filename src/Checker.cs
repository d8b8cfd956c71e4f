/*
 * Board cell data: grid indices, occupying candy, state defaulting to Empty, color defaulting to
 * White.
 */
using UnityEngine;

public class Checker : MonoBehaviour {

	//Sprite
	public SpriteRenderer sr;

	public int IndexX;
	public int IndexY;

	public Candy candy;
	public CHECKERSTATE CheckerState = CHECKERSTATE.Empty;
	public MYCOLOR CheckerColor = MYCOLOR.White;
}
