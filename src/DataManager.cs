/*
 * Keeps the best score, the round state and the music, sound and recording toggles in one lazily
 * created shared instance. It loads persisted values from PlayerPrefs on first access and writes
 * each change straight back with Save. Game code writes scoreFromLastGame directly, calling
 * StartRound before a round and FinishRound after it.
 */
using UnityEngine;

public class DataManager {

    private static string MUSIC_MUTE_KEY = "OSMusicMute";
    private static string SOUND_MUTE_KEY = "OSSoundMute";
    private static string RECORD_ENABLED_KEY = "OSRecordingEnabled";
    private static string SCORES_RECORD_KEY = "OSScoresRecord";

    public int scoreFromLastGame;
    public int gamesAll;

    private int scoreRecord;
    private bool isNewRecord;

    private int soundMute;
    private int musicMute;
    private int recordingEnabled;

    private static DataManager sharedInstance;

    private DataManager() {
        gamesAll = 0;
        // Flags are stored as ints, with 1 meaning on. A missing key reads as 0, so every toggle
        // starts off and the record starts at 0.
        scoreRecord = PlayerPrefs.HasKey( SCORES_RECORD_KEY ) ? PlayerPrefs.GetInt( SCORES_RECORD_KEY ) : 0;
        soundMute = PlayerPrefs.HasKey( SOUND_MUTE_KEY ) ? PlayerPrefs.GetInt( SOUND_MUTE_KEY ) : 0;
        musicMute = PlayerPrefs.HasKey( MUSIC_MUTE_KEY ) ? PlayerPrefs.GetInt( MUSIC_MUTE_KEY ) : 0;
        recordingEnabled = PlayerPrefs.HasKey( RECORD_ENABLED_KEY ) ? PlayerPrefs.GetInt( RECORD_ENABLED_KEY ) : 0;
        
        // A stored enabled flag is kept only if Everyplay reports support on this device.
        if( recordingEnabled == 1 ) {
            recordingEnabled = Everyplay.IsSupported() ? 1 : 0;
        }
    }

    public static DataManager SharedDataManager() {
        
        if( sharedInstance == null ) {
            sharedInstance = new DataManager();
        }

        return sharedInstance;
    }

    public bool MusicMute() {
        return musicMute == 1;
    }

    public void SetMusicMute( bool mute ) {
        musicMute = mute == true ? 1 : 0;
        PlayerPrefs.SetInt( MUSIC_MUTE_KEY, musicMute );
        PlayerPrefs.Save();
    }

    public bool SoundMute() {
        return soundMute == 1;
    }

    public void SetSoundMute( bool mute ) {
        soundMute = mute== true ? 1 : 0;
        PlayerPrefs.SetInt( SOUND_MUTE_KEY, soundMute );
        PlayerPrefs.Save();
    }

    public bool RecordingEnabled() {
        return recordingEnabled == 1;
    }

    public void SetRecordingEnabled( bool enabled ) {

        if( enabled ) {
            recordingEnabled = Everyplay.IsRecordingSupported() ? 1 : 0;
        }
        else {
            recordingEnabled = 0;
        }

        PlayerPrefs.SetInt( RECORD_ENABLED_KEY, recordingEnabled );
        PlayerPrefs.Save();
    }

    public int ScoresRecord() {
        return scoreRecord;
    }

    public bool RecordBeaten() {
        // A record of 0 counts as none, so a first game never reports beating it. Once FinishRound
        // copies a higher score into the record, this returns false, so read it before
        // FinishRound.
        return scoreRecord > 0 && scoreRecord < scoreFromLastGame;
    }

    public bool IsNewRecord() {
        return isNewRecord;
    }

    public void StartRound() {
        scoreFromLastGame = 0;
        isNewRecord = false;
    }

    public void FinishRound() {

        if( scoreFromLastGame > scoreRecord ) {
            scoreRecord = scoreFromLastGame;
            isNewRecord = true;
        }

        // gamesAll is never persisted and counts only the rounds finished since this instance was
        // created.
        ++gamesAll;

        PlayerPrefs.SetInt( SCORES_RECORD_KEY, scoreRecord );
        PlayerPrefs.Save();
    }
}
