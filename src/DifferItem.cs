/*
 * Holds one clickable difference: its id, found flag and paired mirror object.
 */
using UnityEngine;

public class DifferItem : MonoBehaviour
{
	//object
	public int id = -1;
	public bool isFound = false;
	public GameObject mirrorObject = null;
}
