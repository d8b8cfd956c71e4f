/*
 * For any language other than English, replaces the Image's sprite on Start with one loaded from
 * Resources, the light or grey mode graphic as islight chooses. In English the existing sprite is
 * kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilingualModeButton : MonoBehaviour
{
    public bool islight;
    void Start()
    {
        if (UnitySingletonPersistent<ConfigManager>.Instance.Language != LANGUAGETYPE.english)
        {
            Image img = GetComponent<Image>();

            if (islight)
            {
                img.sprite = Resources.Load<Sprite>("newplayer_mode_light");
            }
            else
            {
                img.sprite = Resources.Load<Sprite>("newplayer_mode_grey");
            }
        }
    }
}
