/*
 * Value type holding an integer id and two floats, x and y.
 */
using UnityEngine;

public struct PIECESTRUCE
{
    public int id;
    public float x;
    public float y;
}
