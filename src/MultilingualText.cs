/*
 * On Start, sets the Text to the localized value for key, turning each literal
 * backslash-r-backslash-n sequence into the platform newline.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilingualText : MonoBehaviour
{
    public string key = string.Empty;

    void Start()
    {
        Text txt = GetComponent<Text>();
        txt.text = LanguageManager.Instance.GetValue(key).Replace("\\r\\n", System.Environment.NewLine);
    }
}
