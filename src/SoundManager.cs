/*
 * Plays every sound in the game from AudioSources assigned in the inspector: UI effects, thirty
 * per-level animal sounds, one ambience source and ten music tracks, each track wrapped in a
 * MusicExt that carries fade flags. Start applies the saved volumes from ConfigManager and links
 * each MusicExt to its source. Music and ambience ignore the listener volume, so
 * AudioListener.volume works as the effects volume only. Effects go through PlayAudio, which
 * clones a source that is already playing. Music changes run as one-second fade coroutines, and
 * their isFadeIn and isFadeOut flags let a newer fade on the same track end an older one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : UnitySingletonPersistent<SoundManager>
{
	/// <summary>
	/// Game time of the last Match3 pop that was played; PlayMatch3Pop uses it to throttle rapid
	/// calls.
	/// </summary>
	float popLastTime;

	public AudioSource uiButtonClick;
	public AudioSource uiButtonHover;
	public AudioSource uiItemFound;
	public AudioSource uiCatFound;
	public AudioSource uiLevelComplete;

	public AudioSource uiPieceRotate;
	public AudioSource uiPutDown;

	public AudioSource uiOpenPair;
	public AudioSource uiMatch3Pop;

	public AudioSource Level1_AnimalBoard;
	public AudioSource Level2_AnimalBoard;
	public AudioSource Level3_AnimalBoard;
	public AudioSource Level4_AnimalBoard;
	public AudioSource Level5_AnimalBoard;
	public AudioSource Level6_AnimalBoard;
	public AudioSource Level7_AnimalBoard;
	public AudioSource Level8_AnimalBoard;
	public AudioSource Level9_AnimalBoard;
	public AudioSource Level10_AnimalBoard;
	public AudioSource Level11_AnimalBoard;
	public AudioSource Level12_AnimalBoard;
	public AudioSource Level13_AnimalBoard;
	public AudioSource Level14_AnimalBoard;
	public AudioSource Level15_AnimalBoard;
	public AudioSource Level16_AnimalBoard;
	public AudioSource Level17_AnimalBoard;
	public AudioSource Level18_AnimalBoard;
	public AudioSource Level19_AnimalBoard;
	public AudioSource Level20_AnimalBoard;
	public AudioSource Level21_AnimalBoard;
	public AudioSource Level22_AnimalBoard;
	public AudioSource Level23_AnimalBoard;
	public AudioSource Level24_AnimalBoard;
	public AudioSource Level25_AnimalBoard;
	public AudioSource Level26_AnimalBoard;
	public AudioSource Level27_AnimalBoard;
	public AudioSource Level28_AnimalBoard;
	public AudioSource Level29_AnimalBoard;
	public AudioSource Level30_AnimalBoard;

	public AudioSource ambience;

	public AudioSource musicTitle;
	public AudioSource musicDesertSunset;
	public AudioSource musicPacific;
	public AudioSource musicKids;
	public AudioSource musicAutumnNostalgia;
	public AudioSource musicChinatown;
	public AudioSource musicChineseBeauty;
	public AudioSource musicSpiritualForest;
	public AudioSource musicSweetAndTender;
	public AudioSource musicTimeToTravel;


	/// <summary>
	/// These wrappers exist from construction, but their music references stay unset until Start
	/// links them.
	/// </summary>
	public MusicExt musicExtTitle = new MusicExt();
	public MusicExt musicExtDesertSunset = new MusicExt();
	public MusicExt musicExtPacific = new MusicExt();
	public MusicExt musicExtKids = new MusicExt();
	public MusicExt musicExtAutumnNostalgia = new MusicExt();
	public MusicExt musicExtChinatown = new MusicExt();
	public MusicExt musicExtChineseBeauty = new MusicExt();
	public MusicExt musicExtSpiritualForest = new MusicExt();
	public MusicExt musicExtSweetAndTender = new MusicExt();
	public MusicExt musicExtTimeToTravel = new MusicExt();

	/// <summary>
	/// The track last passed to a fade-in; it stays null until MusicFadeIn is first called.
	/// </summary>
	MusicExt currentMusic;


	void Start()
	{
		// The setters act on the AudioSource fields directly, so running them before the MusicExt
		// links are made is harmless.
		SetMusicVolume(UnitySingletonPersistent<ConfigManager>.Instance.musicVolume);
		SetAmbienceVolume(UnitySingletonPersistent<ConfigManager>.Instance.ambienceVolume);
		SetSoundVolume(UnitySingletonPersistent<ConfigManager>.Instance.soundVolume);

		musicExtTitle.music = musicTitle;
		musicExtDesertSunset.music = musicDesertSunset;
		musicExtPacific.music = musicPacific;
		musicExtKids.music = musicKids;
		musicExtAutumnNostalgia.music = musicAutumnNostalgia;
		musicExtChinatown.music = musicChinatown;
		musicExtChineseBeauty.music = musicChineseBeauty;
		musicExtSpiritualForest.music = musicSpiritualForest;
		musicExtSweetAndTender.music = musicSweetAndTender;
		musicExtTimeToTravel.music = musicTimeToTravel;
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Each music source gets the same volume and ignores the listener volume, so SetSoundVolume
	/// never scales music.
	/// </summary>
	public void SetMusicVolume(float _volume)
	{
		musicTitle.ignoreListenerVolume = true;
		musicTitle.volume = _volume;
		musicDesertSunset.ignoreListenerVolume = true;
		musicDesertSunset.volume = _volume;
		musicPacific.ignoreListenerVolume = true;
		musicPacific.volume = _volume;
		musicKids.ignoreListenerVolume = true;
		musicKids.volume = _volume;
		musicAutumnNostalgia.ignoreListenerVolume = true;
		musicAutumnNostalgia.volume = _volume;
		musicChinatown.ignoreListenerVolume = true;
		musicChinatown.volume = _volume;
		musicChineseBeauty.ignoreListenerVolume = true;
		musicChineseBeauty.volume = _volume;
		musicSpiritualForest.ignoreListenerVolume = true;
		musicSpiritualForest.volume = _volume;
		musicSweetAndTender.ignoreListenerVolume = true;
		musicSweetAndTender.volume = _volume;
		musicTimeToTravel.ignoreListenerVolume = true;
		musicTimeToTravel.volume = _volume;
	}

	public void SetAmbienceVolume(float _volume)
	{
		ambience.ignoreListenerVolume = true;
		ambience.volume = _volume;
	}

	public void SetSoundVolume(float _volume)
	{
		// AudioListener.volume is global, but the music and ambience sources ignore it, so in
		// effect this sets only the volume of the sound effects.
		AudioListener.volume = _volume;
	}

	public void PlayAmbience(int levelID)
	{
        
		// The clip name is built from the level ID, so level 7 loads "ambience7" from Resources.
		// If no such asset exists, Load returns null and the clip is cleared.
		AudioClip clip = (AudioClip)Resources.Load("ambience" + levelID.ToString());
        
		ambience.clip = clip;
		ambience.Play();

	}

	public void StopAllAmbience()
	{
		ambience.Stop();
	}

	/// <summary>
	/// Only IDs 1 to 30 map to a source; any other ID plays nothing.
	/// </summary>
	public void PlayAnimalBoard(int levelID)
	{
		if (levelID == 1) {
			PlayAudio(Level1_AnimalBoard);
		} else if (levelID == 2) {
			PlayAudio(Level2_AnimalBoard);
		} else if (levelID == 3) {
			PlayAudio(Level3_AnimalBoard);
		} else if (levelID == 4) {
			PlayAudio(Level4_AnimalBoard);
		} else if (levelID == 5) {
			PlayAudio(Level5_AnimalBoard);
		} else if (levelID == 6) {
			PlayAudio(Level6_AnimalBoard);
		} else if (levelID == 7) {
			PlayAudio(Level7_AnimalBoard);
		} else if (levelID == 8) {
			PlayAudio(Level8_AnimalBoard);
		} else if (levelID == 9) {
			PlayAudio(Level9_AnimalBoard);
		} else if (levelID == 10) {
			PlayAudio(Level10_AnimalBoard);
		} else if (levelID == 11) {
			PlayAudio(Level11_AnimalBoard);
		} else if (levelID == 12) {
			PlayAudio(Level12_AnimalBoard);
		} else if (levelID == 13) {
			PlayAudio(Level13_AnimalBoard);
		} else if (levelID == 14) {
			PlayAudio(Level14_AnimalBoard);
		} else if (levelID == 15) {
			PlayAudio(Level15_AnimalBoard);
		} else if (levelID == 16) {
			PlayAudio(Level16_AnimalBoard);
		} else if (levelID == 17) {
			PlayAudio(Level17_AnimalBoard);
		} else if (levelID == 18) {
			PlayAudio(Level18_AnimalBoard);
		} else if (levelID == 19) {
			PlayAudio(Level19_AnimalBoard);
		} else if (levelID == 20) {
			PlayAudio(Level20_AnimalBoard);
		} else if (levelID == 21) {
			PlayAudio(Level21_AnimalBoard);
		} else if (levelID == 22) {
			PlayAudio(Level22_AnimalBoard);
		} else if (levelID == 23) {
			PlayAudio(Level23_AnimalBoard);
		} else if (levelID == 24) {
			PlayAudio(Level24_AnimalBoard);
		} else if (levelID == 25) {
			PlayAudio(Level25_AnimalBoard);
		} else if (levelID == 26) {
			PlayAudio(Level26_AnimalBoard);
		} else if (levelID == 27) {
			PlayAudio(Level27_AnimalBoard);
		} else if (levelID == 28) {
			PlayAudio(Level28_AnimalBoard);
		} else if (levelID == 29) {
			PlayAudio(Level29_AnimalBoard);
		} else if (levelID == 30) {
			PlayAudio(Level30_AnimalBoard);
		}

	}

	public void PlayButtonClick()
	{
		PlayAudio(uiButtonClick);
	}

	public void PlayButtonHover()
	{
		PlayAudio(uiButtonHover);
	}

	public void PlayItemFound()
	{
		PlayAudio(uiItemFound);
	}


	public void PlayCatFound()
	{
		PlayAudio(uiCatFound);
	}

	public void PlayLevelComplete()
	{
		PlayAudio(uiLevelComplete);
	}

	public void PlayPieceRotate()
	{
		PlayAudio(uiPieceRotate);
	}

	public void PlayPutDown()
	{
		PlayAudio(uiPutDown);
	}

	public void PlayOpenPair()
	{
		PlayAudio(uiOpenPair);
	}

	public void PlayMatch3Pop()
	{
		// A pop within 0.2 s of the last played pop is dropped. For example, calls at 1.0 and 1.15
		// play only once, and a call at 1.25 plays again. Because popLastTime starts at 0, calls
		// in the first 0.2 s of game time are also dropped.
		if (Time.time - popLastTime > 0.2f) {
			popLastTime = Time.time;
			PlayAudio(uiMatch3Pop);
		}
	}


	/// <summary>
	/// A null source is ignored. If the source is already playing, Instantiate copies its
	/// GameObject so the sounds can overlap, and waitToDestroy, started by name, removes the copy
	/// after its clip length.
	/// </summary>
	void PlayAudio(AudioSource _as)
	{
		if (_as == null){
			return;
		}
		if (_as.isPlaying) {
			AudioSource audioClone = Instantiate(_as);
			audioClone.Play();
			StartCoroutine("waitToDestroy", audioClone);
		} else {
			_as.Play();
		}
	}

	/// <summary>
	/// Behaves like PlayAudio, but moves the playing object to the given position under the main
	/// camera. When the source is idle, the original object itself is moved and reparented.
	/// </summary>
	void PlayAudioAtPosition(AudioSource _as, Vector3 _position)
	{
		if (_as == null){
			return;
		}
        
		if (_as.isPlaying) {
			AudioSource audioClone = Instantiate(_as);
			audioClone.transform.position = _position;
			audioClone.transform.SetParent(Camera.main.transform);
			audioClone.Play();
			StartCoroutine("waitToDestroy", audioClone);
		} else {
			_as.transform.position = _position;
			_as.transform.SetParent(Camera.main.transform);
			_as.Play();
		}

	}


	/// <summary>
	/// Waits one full clip length before destroying the clone's whole GameObject.
	/// </summary>
	IEnumerator waitToDestroy(AudioSource _audioClone)
	{
		yield return new WaitForSeconds(_audioClone.clip.length);
		Destroy(_audioClone.gameObject);
	}

	/// <summary>
	/// Maps a level ID to a track: listed even IDs pick a theme, and any other ID, odd or unlisted,
	/// gets the title music. For example, 24 gives Pacific, 52 gives Time To Travel and 3 gives
	/// Title.
	/// </summary>
	public void MusicFadeIn(int levelID)
	{
        
		MusicExt newMusic = null;
		if (levelID == 0) { // Title
			newMusic = musicExtTitle;
		} else if (levelID == 2 || levelID == 22 || levelID == 42) { // Desert Sunset
			newMusic = musicExtDesertSunset;
		} else if (levelID == 4 || levelID == 24 || levelID == 44) { // Pacific
			newMusic = musicExtPacific;
		} else if (levelID == 6 || levelID == 26 || levelID == 46) { // Sweet n Tender
			newMusic = musicExtSweetAndTender;
		} else if (levelID == 8 || levelID == 28 || levelID == 48) { // Chinatown
			newMusic = musicExtChinatown;
		} else if (levelID == 10 || levelID == 30 || levelID == 50) { // Time To Travel
			newMusic = musicExtTimeToTravel;
		} else if (levelID == 12 || levelID == 32) { // Pacific
			newMusic = musicExtPacific;
		} else if (levelID == 52) { // Time To Travel
			newMusic = musicExtTimeToTravel;
		} else if (levelID == 14 || levelID == 34 || levelID == 54) { // Autumn Nostalgia
			newMusic = musicExtAutumnNostalgia;
		} else if (levelID == 16 || levelID == 36 || levelID == 56) { // Spiritual Forest
			newMusic = musicExtSpiritualForest;
		} else if (levelID == 18 || levelID == 38 || levelID == 58) { // Chinese Beauty
			newMusic = musicExtChineseBeauty;
		} else if (levelID == 20 || levelID == 40 || levelID == 60) { // Pacific
			newMusic = musicExtPacific;
		} else {
			newMusic = musicExtTitle;
		}
       
		// same music, not fading out -> do nothing
		if (newMusic == currentMusic && currentMusic.music.isPlaying && !currentMusic.isFadeOut) {
			return;
		}
       
		// different music -> FadeOut old
		if (newMusic != currentMusic && currentMusic != null && currentMusic.music.isPlaying) {
			StartCoroutine(_FadeOut(currentMusic, 1f));
		}
       
		// FadeIn new
		StartCoroutine(_FadeIn(newMusic, 1f));
        
		// Recorded after the fades start, so the next call compares against this track.
		currentMusic = newMusic;
	}

	/// <summary>
	/// Does nothing before any music has been faded in, or when the current track is already
	/// stopped.
	/// </summary>
	public void MusicFadeOut()
	{
		if (currentMusic != null && currentMusic.music.isPlaying) {
			StartCoroutine(_FadeOut(currentMusic, 1f));
		}
	}

	public void AudioListenerFadeOut(float _fadeTime)
	{
		StartCoroutine(_SoundVolumeFadeOut(_fadeTime));
	}

	/// <summary>
	/// Lowers the listener volume by soundVolume / _fadeTime per second. For example, with a saved
	/// volume of 0.8 and _fadeTime 2 it drops by 0.4 per second and reaches 0 in about 2 s. The
	/// last step can overshoot below 0, which the final check clamps, and nothing here restores the
	/// volume afterwards.
	/// </summary>
	IEnumerator _SoundVolumeFadeOut(float _fadeTime)
	{
		float startVolume = UnitySingletonPersistent<ConfigManager>.Instance.soundVolume;
        
		while (AudioListener.volume > 0) {
			AudioListener.volume -= startVolume * Time.deltaTime / _fadeTime;
            
			yield return 0;
		}
       
		if (AudioListener.volume <= 0) {
			AudioListener.volume = 0;
		}
	}

	IEnumerator _FadeOut(MusicExt _music, float _fadeTime)
	{
		// The starting volume is captured so it can be restored after Stop.
		float startVolume = _music.music.volume;
        
		_music.isFadeIn = false;
		_music.isFadeOut = true;
       
		// The loop also ends early when _FadeIn on the same track clears isFadeOut. The volume
		// then stays above 0, so the track is not stopped.
		while (_music.music.volume > 0 && _music.isFadeOut) {
			_music.music.volume -= startVolume * Time.deltaTime / _fadeTime;
            
			yield return 0;
		}
        
		_music.isFadeOut = false;
       
		if (_music.music.volume <= 0) {
			_music.music.Stop();
			_music.music.volume = startVolume;
		}
	}

	IEnumerator _FadeIn(MusicExt _music, float _fadeTime)
	{
		// Clearing isFadeOut ends any fade-out running on this track, and setting isFadeIn lets a
		// later _FadeOut end this loop.
		_music.isFadeOut = false;
		_music.isFadeIn = true;
       
		// The track restarts from silence before it ramps up.
		_music.music.volume = 0;
		_music.music.Play();
        
		// The target is read from ConfigManager on each frame. For example, with a music volume of
		// 0.6 and a fade time of 1, the volume rises by 0.6 per second.
		while (_music.music.volume < UnitySingletonPersistent<ConfigManager>.Instance.musicVolume && _music.isFadeIn) {
			_music.music.volume += UnitySingletonPersistent<ConfigManager>.Instance.musicVolume * Time.deltaTime / _fadeTime;
            
			yield return 0;
		}
       
		_music.isFadeIn = false;
       
		// Clamps the overshoot from the last frame's step.
		if (_music.music.volume >= UnitySingletonPersistent<ConfigManager>.Instance.musicVolume) {
			_music.music.volume = UnitySingletonPersistent<ConfigManager>.Instance.musicVolume;
		}
	}
}
