/*
 * Switches the game's music between audio mixer snapshots, each fade taking an inspector-set
 * number of seconds. One instance is kept across scene loads. The fail and restore switches read
 * the stored "playingSolo" preference to choose between the solo and regular snapshots. The
 * Restart methods stop a group of looping sources and then play them all again together.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicSoundManager : MonoBehaviour
{
	public AudioSource musicOpeningLoop;
	public AudioSource musicMainLoop;
	public AudioSource musicMainFailLoop;
	public AudioSource musicSoloLoop;
	public AudioSource musicSoloFailLoop;

	public AudioMixerSnapshot opening;
	public AudioMixerSnapshot main;
	public AudioMixerSnapshot fail;
	public AudioMixerSnapshot mainSolo;
	public AudioMixerSnapshot failSolo;
	public AudioMixerSnapshot quiet;

	public float transitionScene;
	public float transitionMainToFail;
	public float transitionFailToMain;
	public float transitionIntoPlay;
	public float transitionQuietToOpening;
	public float switchMainSolo;

	/// <summary>
	/// Holds the "opened" preference as read in Awake.
	/// </summary>
	private int opened;

	public static MusicSoundManager instance = null;

	// Use this for initialization
	void Awake () {
		// A second manager destroys its own object, leaving the first as the shared instance.
		if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        // check if the game is opening
        opened = PlayerPrefs.GetInt("opened" , 0);
        // delete the transition form quiet to opening music in case not first big opening of game
        if (opened != 0) {
        	// A stored "opened" of 1 (any launch after the first) makes the quiet-to-opening fade instant.
        	transitionQuietToOpening = 0;
        }
        // set the "game just opened" flag to regular
		PlayerPrefs.SetInt("opened" , 1);
	}
	
	/// <summary>
	/// The opening, main and fail routes to quiet all fade over transitionScene.
	/// </summary>
	public void HandleSwitchOpeningToQuiet ()
	{
		quiet.TransitionTo(transitionScene);
	}

	public void HandleSwitchQuietToMain ()
	{
		main.TransitionTo(transitionIntoPlay);
	}

	public void HandleSwitchMainToFail ()
	{
		// Any nonzero "playingSolo" value picks the solo snapshot.
		if (PlayerPrefs.GetInt("playingSolo" , 0) == 0) {
			fail.TransitionTo(transitionMainToFail);
		} else {
			failSolo.TransitionTo(transitionMainToFail);
		}
	}

	public void HandleSwitchFailToMain ()
	{
		if (PlayerPrefs.GetInt("playingSolo" , 0) == 0) {
			main.TransitionTo(transitionFailToMain);
		} else {
			mainSolo.TransitionTo(transitionFailToMain);
		}
	}

	public void HandleSwitchMainToQuiet ()
	{
		quiet.TransitionTo(transitionScene);
	}

	public void HandleSwitchFailToQuiet ()
	{
		quiet.TransitionTo(transitionScene);
	}

	public void HandleSwitchQuietToOpening ()
	{
        opening.TransitionTo(transitionQuietToOpening);
	}

	/// <summary>
	/// All four solo and regular toggles fade over switchMainSolo.
	/// </summary>
	public void HandleSwitchMainToSolo ()
	{
		mainSolo.TransitionTo(switchMainSolo);
	}

	public void HandleSwitchSoloToMain ()
	{
		main.TransitionTo(switchMainSolo);
	}

	public void HandleSwitchFailToFailSolo() {
		failSolo.TransitionTo(switchMainSolo);
	}

	public void HandleSwitchFailSoloToFail() {
		fail.TransitionTo(switchMainSolo);
	}

	/// <summary>
	/// Every loop is stopped before any is played again, so all five start over from the beginning
	/// at the same moment.
	/// </summary>
	public void RestartMusicTracks() {
		// stop tracks
        musicOpeningLoop.Stop();
		musicMainLoop.Stop();
		musicMainFailLoop.Stop();
		musicSoloLoop.Stop();
		musicSoloFailLoop.Stop();
		// restart tracks
		musicOpeningLoop.Play();
		musicMainLoop.Play();
		musicMainFailLoop.Play();
		musicSoloLoop.Play();
		musicSoloFailLoop.Play();
	}

	public void RestartMainTracks() {
		// stop tracks
		musicMainLoop.Stop();
		musicMainFailLoop.Stop();
		// restart tracks
		musicMainLoop.Play();
		musicMainFailLoop.Play();
	}

	public void RestartSoloTracks() {
		// stop tracks
		musicSoloLoop.Stop();
		musicSoloFailLoop.Stop();
		// restart tracks
		musicSoloLoop.Play();
		musicSoloFailLoop.Play();
	}
}
