using UnityEngine;

/// <summary>
/// One music track of SoundManager with the flags of the fade running on it.
/// </summary>
public class MusicExt
{
	public AudioSource music;
	public bool isFadeIn = false;
	public bool isFadeOut = false;
}
