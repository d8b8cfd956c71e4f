/*
 * Fades one card's sprite out to alpha 0 and back to 255 each time Open is called, so
 * PairGameManager can swap the face or cover at the invisible point.
 */
using UnityEngine;
using System;

public class PairItem : MonoBehaviour {
	public SpriteRenderer sr = null;
	public int id = -1;
	public int index = -1;
	public bool isOpened;
	bool isOpening = false;
	/// <summary>
	/// Alpha units per second on the 0 to 255 scale, so each fade direction takes about 0.17 s; the
	/// sign tracks the phase.
	/// </summary>
	float speed = 1500f;
	// Use this for initialization
	void Start () {
		if(sr == null)
			sr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isOpening)
		{
			ProcessOpening();
		}
	}

	public void Open()
	{
		isOpening = true;
		Color32 col = sr.color;
		col.a -= Convert.ToByte(Time.deltaTime * Mathf.Abs(speed));
		sr.color = col;
	}

	public void ProcessOpening()
	{
		Color32 col = sr.color;
		float alpha = col.a;
		if(speed > 0)
		{
			alpha -= Time.deltaTime * Mathf.Abs(speed);
			if(alpha <= 0)
			{
				alpha = 0;
				speed *= -1;
			}
		}
		else if(speed < 0)
		{
			alpha += Time.deltaTime * Mathf.Abs(speed);
			if(alpha >= 255)
			{
				alpha = 255;
				speed *= -1;
				isOpening = false;
			}
		}
		col.a = Convert.ToByte(alpha);
		sr.color = col;
	}
}
