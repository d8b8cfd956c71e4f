/*
 * Two candies trade places through SwapCandy and each frame's fade effect through Candy. SwapCandy
 * gives each candy the other's current position as its destination, clears both grid indices to -1
 * and picks opposite move directions by comparing positions. Candy holds a grid index, type, color
 * and move state. While IsFlicker is set, its Update bounces the sprite's alpha between 0.3 and 1.
 * StopFlicker ends the effect at full opacity.
 */
using UnityEngine;

public struct SwapCandy {
	public Candy candy1;
	public Candy candy2;
	public Vector3 candy1Destination;
	public Vector3 candy2Destination;
	public bool needReverse;//Current candy are not swipey, neet to reverse next time.
	public SwapCandy(Candy candyFirst, Candy candySecond)
	{
		// Every new swap starts with needReverse true, and this constructor never clears it.
		needReverse = true;
		candy1 = candyFirst;
		candy2 = candySecond;
		candy1Destination = candySecond.transform.position;
		candy2Destination = candyFirst.transform.position;
		// Both candies lose their grid cell indices (set to -1) as soon as the swap is built.
		candy1.IndexX = -1;
		candy1.IndexY = -1;
		candy2.IndexX = -1;
		candy2.IndexY = -1;
		// This is an exact float comparison: only equal x counts as vertical, and any other pair
		// is handled as horizontal.
		if (candyFirst.transform.position.x == candySecond.transform.position.x) {//vertical diection.
			if (candyFirst.transform.position.y > candySecond.transform.position.y) {//candy1 is above candy2
				candy1.CandyMove = CANDYMOVE.MoveDown;
				candy2.CandyMove = CANDYMOVE.MoveUp;
			} else {
				candy1.CandyMove = CANDYMOVE.MoveUp;
				candy2.CandyMove = CANDYMOVE.MoveDown;
			}
		} else { //horizion direction
			// For example, candy1 at x=2 and candy2 at x=1 gives candy1 MoveLeft and candy2
			// MoveRight.
			if (candyFirst.transform.position.x > candySecond.transform.position.x) {//candy1 is right to candy2
				candy1.CandyMove = CANDYMOVE.MoveLeft;
				candy2.CandyMove = CANDYMOVE.MoveRight;
			}
			else {
				candy1.CandyMove = CANDYMOVE.MoveRight;
				candy2.CandyMove = CANDYMOVE.MoveLeft;
			}
		}

	}
}

public class Candy : MonoBehaviour {

	//Sprite
	public SpriteRenderer sr;

	public bool IsReplacement = false; // This candy is created to fill drop candy.
	public int ReplacementIndexX  = -1; // Where this candy should be replaced 

	//Variable
	public bool IsFlicker = false;
	public float flickerSpeed = 2.5f;
	public int IndexX;
	public int IndexY;
	public CANDYTYPE CandyType;
	public CANDYMOVE CandyMove = CANDYMOVE.Fixed; // Candy will move to next position
	public MYCOLOR CandyColor;
	//------------------------------------
	public void StartFlicker()
	{
		SetFlicker (true);
	}
	public void StopFlicker()
	{
		SetFlicker (false);
		// Restoring alpha 1 stops a candy from keeping whatever partial alpha the last flicker
		// frame left.
		SetAlpha (1);
	}
	//------------------------------------
	public void SetFlicker(bool b)
	{
		IsFlicker = b;
		// The renderer is fetched again here, so ProcessFlicker has sr even if flicker starts
		// before Start runs.
		sr = GetComponent<SpriteRenderer>();
	}
	//------------------------------------
	public void SetAlpha(float a)
	{
		if (sr == null)
			return;
		Color c = sr.color;
		c.a = a;
		sr.color = c;
	}
	//------------------------------------
	void Start () {
		if (sr == null)
			sr = GetComponent<SpriteRenderer> ();
	}
	//------------------------------------
	// Update is called once per frame
	void Update () {
		if (IsFlicker) {
			ProcessFlicker ();
		}
	}
	//------------------------------------
	//------------------------------------
	public void ProcessFlicker(){
		// A positive flickerSpeed fades the sprite out and a negative one fades it back in. For
		// example, alpha 0.32, deltaTime 0.02 and speed 2.5 give 0.27, which clamps to 0.3 and
		// flips the speed to -2.5.
		float deltaAlpha = Time.deltaTime * flickerSpeed;
		// ProcessFlicker reads sr directly, so it relies on sr being set by Start or SetFlicker
		// first.
		float curAlpha = sr.color.a;
		curAlpha -= deltaAlpha;
		if (curAlpha < 0.3f) {
			curAlpha = 0.3f;
			flickerSpeed *= -1;
		}
		if (curAlpha > 1) {
			curAlpha = 1;
			flickerSpeed *= -1;
		}
		SetAlpha (curAlpha);
	}

}
