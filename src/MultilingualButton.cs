/*
 * Its Start is empty, so the component does nothing at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilingualButton : MonoBehaviour {

    void Start()
    {
    }
}
