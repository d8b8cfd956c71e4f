/*
 * Keeps the tagged UI canvas alive across scene loads, destroying this object when more than one
 * object carries the canvas tag.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

    void Awake()
    {
        // only one dialog object to singleton
        GameObject[] canvases = GameObject.FindGameObjectsWithTag("TagUICanvas");

        if (canvases.Length > 1)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
}
