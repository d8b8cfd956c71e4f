using UnityEngine;
using UnityEngine.UI;

public class WordWord : MonoBehaviour
{
    public SpriteRenderer sr;
    public bool isDeleted = false;
    public string wordText = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
        // Keeps an inspector-assigned sprite; only looks up this object's SpriteRenderer when none
        // was set.
        if (sr == null)
                sr = GetComponent<SpriteRenderer>();
    }

}
