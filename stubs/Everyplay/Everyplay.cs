// Stand-in for the Everyplay gameplay-recording SDK: it captures no video, but it keeps the
// recording state, prints every change, and remembers the last finished recording.
using UnityEngine;

public static class Everyplay
{
	static bool recording;
	static bool paused;
	static float startTime;
	static int recordingCount;
	static string lastRecording;
	
	public static bool IsSupported()
	{
		return true;
	}
	
	public static bool IsRecordingSupported()
	{
		return true;
	}
	
	public static void StartRecording()
	{
		recording = true;
		paused = false;
		startTime = Time.time;
		Debug.Log("Everyplay: recording");
	}
	
	public static void StopRecording()
	{
		if (recording)
		{
			recordingCount++;
			lastRecording = "recording " + recordingCount + " (" + (Time.time - startTime).ToString("0.0") + " s of play)";
			Debug.Log("Everyplay: stopped, saved " + lastRecording);
		}
		else
		{
			Debug.Log("Everyplay: stopped (was not recording)");
		}
		recording = false;
		paused = false;
	}
	
	public static void PauseRecording()
	{
		if (recording)
		{
			paused = true;
		}
		Debug.Log("Everyplay: " + State());
	}
	
	public static void ResumeRecording()
	{
		paused = false;
		Debug.Log("Everyplay: " + State());
	}
	
	/// <summary>
	/// True from StartRecording to StopRecording, paused or not.
	/// </summary>
	public static bool IsRecording()
	{
		return recording;
	}
	
	public static bool IsPaused()
	{
		return paused;
	}
	
	public static void Show()
	{
		Debug.Log("Everyplay: recordings page https://everyplay.example/my-videos (" + recordingCount + " recordings)");
	}
	
	public static void PlayLastRecording()
	{
		if (lastRecording != null)
		{
			Debug.Log("Everyplay: playing " + lastRecording);
		}
		else
		{
			Debug.Log("Everyplay: no recording to play");
		}
	}
	
	static string State()
	{
		return recording ? (paused ? "recording paused" : "recording") : "not recording";
	}
}
