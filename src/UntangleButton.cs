using UnityEngine;
using System;

[Serializable]
public class UntangleButton : MonoBehaviour {
	/// <summary>
	/// A value of -1 means the ID has not been set.
	/// </summary>
	public int ID = -1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
