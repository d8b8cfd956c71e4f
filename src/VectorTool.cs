/*
 * Static helpers that drop a Vector3's z value, either setting it to zero or returning a Vector2.
 */
using UnityEngine;

public class VectorTool  {

    public static Vector3 ZeroZAxis(Vector3 _vector3)
    {
        return new Vector3(_vector3.x, _vector3.y, 0);
    }

    public static Vector2 ToVector2(Vector3 _vector3)
    {
        return new Vector2(_vector3.x, _vector3.y);
    }
}
