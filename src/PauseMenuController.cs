/*
 * Runs the pause/settings overlay, whose three modes show or hide the settings toggles (music,
 * sound, recording, credits) and the quit/resume/restart controls. While it is enabled, it
 * registers itself as the delegate of the music, sound and recording buttons and sets their on/off
 * textures from the DataManager's stored flags. When it is disabled, it clears those delegates. A
 * release reported by one of those buttons flips the matching stored flag and redraws that button,
 * then PlayerPrefs.Save runs.
 */
using UnityEngine;

public class PauseMenuController : MonoBehaviour, TouchButtonDelegate
{
	public GameObject musicLabel;
	public GameObject soundLabel;
	public GameObject recordingLabel;
	public GameObject creditsLabel;
	
	public GameObject musicButton;
	public GameObject soundButton;
	public GameObject recordingButton;
	public GameObject creditsButton;
	
	public GameObject quitLabel;
	public GameObject resumeLabel;
	public GameObject restartLabel;
	
	public GameObject quitButton;
	public GameObject resumeButton;
	public GameObject restartButton;
	
	/// <summary>
	/// Its audio source is muted or unmuted whenever the music toggle is released.
	/// </summary>
	public GameController rootMenu;
	
	void OnEnable() {
		SpriteTouchButtonHandler handler;
		
		handler = musicButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = this;
		// The button is drawn "on" when music is not muted, so the mute flag is negated here.
		handler.SetOn(!DataManager.SharedDataManager().MusicMute());
		
		handler = soundButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = this;
		handler.SetOn(!DataManager.SharedDataManager().SoundMute());
		
		handler = recordingButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = this;
		// Recording reads as on only if the stored flag is set and Everyplay reports support, so
		// it shows off on unsupported devices even when the stored flag is true.
		handler.SetOn(DataManager.SharedDataManager().RecordingEnabled() && Everyplay.IsSupported());
	}
	
	/// <summary>
	/// With the delegate null, the handlers' PrePerformAction and PerformAction skip their
	/// callbacks, so the toggles change no settings while this menu is disabled.
	/// </summary>
	void OnDisable() {
		SpriteTouchButtonHandler handler;
		
		handler = musicButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = null;
		
		handler = soundButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = null;
		
		handler = recordingButton.GetComponent<SpriteTouchButtonHandler>();
		handler.buttonDelegate = null;
	}
	
	public void SetPauseMode()
	{
		musicButton.SetActive(true);
		soundButton.SetActive(true);
		recordingButton.SetActive(true);
		creditsButton.SetActive(true);
		
		musicLabel.SetActive(true);
		soundLabel.SetActive(true);
		recordingLabel.SetActive(true);
		creditsLabel.SetActive(true);
		
		quitLabel.SetActive(true);
		resumeLabel.SetActive(true);
		restartLabel.SetActive(true);
		
		quitButton.SetActive(true);
		resumeButton.SetActive(true);
		restartButton.SetActive(true);
	}
	
	/// <summary>
	/// Every one of the fourteen referenced buttons and labels is hidden in this mode.
	/// </summary>
	public void SetHowToPlayMode()
	{
		musicButton.SetActive(false);
		soundButton.SetActive(false);
		recordingButton.SetActive(false);
		creditsButton.SetActive(false);
		
		musicLabel.SetActive(false);
		soundLabel.SetActive(false);
		recordingLabel.SetActive(false);
		creditsLabel.SetActive(false);
		
		quitLabel.SetActive(false);
		resumeLabel.SetActive(false);
		restartLabel.SetActive(false);
		
		quitButton.SetActive(false);
		resumeButton.SetActive(false);
		restartButton.SetActive(false);
	}
	
	/// <summary>
	/// Toggles and their labels are shown, while quit, resume and restart are hidden.
	/// </summary>
	public void SetSettingsMode()
	{
		musicButton.SetActive(true);
		soundButton.SetActive(true);
		recordingButton.SetActive(true);
		creditsButton.SetActive(true);
		
		musicLabel.SetActive(true);
		soundLabel.SetActive(true);
		recordingLabel.SetActive(true);
		creditsLabel.SetActive(true);
		
		quitLabel.SetActive(false);
		resumeLabel.SetActive(false);
		restartLabel.SetActive(false);
		
		quitButton.SetActive(false);
		resumeButton.SetActive(false);
		restartButton.SetActive(false);
	}
	
	/// <summary>
	/// A press changes nothing; settings change only on release, which the handler reports only
	/// when the touch ends inside the button.
	/// </summary>
	public void TouchButtonPressed(string name)
	{
		
	}
	
	public void TouchButtonReleased(string name)
	{
		// The handler passes its GameObject's name, so these strings must match the scene object
		// names exactly; an unmatched name falls through to the save alone.
		if (name == "Music Button")
		{
			// The mute flag is flipped, where true means muted. The button therefore gets its
			// negation, and the root audio source is muted to match.
			bool musicMute = !DataManager.SharedDataManager().MusicMute();
			DataManager.SharedDataManager().SetMusicMute(musicMute);
			musicButton.GetComponent<SpriteTouchButtonHandler>().SetOn(!musicMute);
			rootMenu.audio.mute = musicMute;
			Debug.Log("Music On " + musicMute);
		}
		else if (name == "Sound Button")
		{
			// This flips the flag the same way as music but mutes no audio source; other code,
			// such as TouchButtonHandler.PerformAction, checks SoundMute before playing clips.
			bool soundMute = !DataManager.SharedDataManager().SoundMute();
			DataManager.SharedDataManager().SetSoundMute(soundMute);
			soundButton.GetComponent<SpriteTouchButtonHandler>().SetOn(!soundMute);
			Debug.Log("Sound On " + soundMute);
		}
		else if (name == "Recording Button")
		{
			// On unsupported devices a release changes nothing, so the button keeps the off state
			// set in OnEnable.
			if (Everyplay.IsSupported())
			{
				bool isRecordingEnabled = !DataManager.SharedDataManager().RecordingEnabled();
				DataManager.SharedDataManager().SetRecordingEnabled(isRecordingEnabled);
				recordingButton.GetComponent<SpriteTouchButtonHandler>().SetOn(isRecordingEnabled);
				Debug.Log("Record On " + isRecordingEnabled);
			}
		}
		// This writes pending PlayerPrefs changes to disk after every release, even one whose name
		// matched no branch.
		PlayerPrefs.Save();
	}
}
