/*
 * Records the player's motorcycle state at fixed 0.1 second steps into a snapshot buffer sized for
 * the requested duration. Record resets the counters and allocates the buffer. LateUpdate then
 * adds time and takes a snapshot whenever more than one step has accumulated, until Stop clears
 * the recording flag. Play restarts a counter that advances once per frame. LoadRecordingFromURL
 * downloads data with a ten second limit and returns to the Title scene on error or timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine.SceneManagement;

public class ReplayManager : SingletonScript<ReplayManager>
{
	private MotorcycleSnapshots motorcycleSnapshots;
	
	private bool recording;
	
	// Recording variables
	private float recordingTime;
	private int recordingPosition;
	
	private bool playing;
	
	// Playback vars
	private int playingPosition;
	
	
	// Events
	public static Action rewindStartEvent;
	public static Action rewindEndEvent;
	
	private float maxRecordingSeconds;
	private float timePassed;
	private float stepLength = 0.1f;	
	public bool IsRecording
	{
		get { return recording; }
	}
	
	public bool HasRecording
	{
		get {return recordingPosition > 0f;}
	}
	
	public bool IsPlaying
	{
		get { return playing; }
	}
	
	void Awake()
	{
	}
	
	public void Record(float recordingSeconds = 5f)
	{
		recording = true;
		
		recordingTime = 0f;
		recordingPosition = 0;
		timePassed = 0f;
		
		playing = false;
		
		maxRecordingSeconds = recordingSeconds;
		
		int maxSteps = StepsForTime(recordingSeconds);
		motorcycleSnapshots = new MotorcycleSnapshots(maxSteps);
		
		Debug.Log("Recording gameplay");
	}
	
	public void Stop()
	{
		if (!recording)
			return;
		
		recording = false;
		
		Debug.Log("Recording stopped");
	}
	
	public void Play()
	{
		playing = true;
		
		playingPosition = 0;
		
		Debug.Log("Playing recording");
	}
	
	public int StepsForTime(float t)
	{
		int steps = 0;
		// Counts steps while the remaining time still exceeds one step, e.g. t = 0.25 gives 0.25
		// and 0.15, so 2, while t = 0.1 gives 0.
		for (float time = t; time > stepLength; time -= stepLength) {
			steps++;
		}
		
		return steps;
	}
	
	void LateUpdate()
	{
		if (recording)
		{
			// Advance position :D
			if (timePassed > stepLength)
			{
				// The first snapshot lands at position 1, and once the cap from StepsForTime is
				// reached, later snapshots keep reusing the last position.
				recordingPosition = Mathfx.Clamp(recordingPosition + 1, 0, StepsForTime(maxRecordingSeconds));
				recordingTime = Mathf.Clamp(recordingTime + stepLength, 0f, maxRecordingSeconds);
				
				Motorcycle motorcycle = MotorcycleManager.i.Player;
				
				motorcycleSnapshots.Snapshot(recordingPosition, motorcycle);
				
				// Subtracting one step keeps any surplus time for the next frame, but at most one
				// snapshot is taken per frame.
				timePassed += Time.deltaTime - stepLength;
			}
			else
			{
				timePassed += Time.deltaTime;
			}
		}
		else if (playing)
		{
			playingPosition++;
		}
	}
	
	public void SaveRecording()
	{
		string fileName = "recording.txt";
		
		SerializeDataToFile(fileName);

		Debug.Log("Recording saved");
	}
	
	void SerializeDataToFile(string filename)
	{
		Stream stream = File.Open(filename, FileMode.Create);
		
		stream.Close();
	}
	
	public void LoadRecording()
	{
		string fileName = "recording.txt";
	}
	
	void DeserializeStream(Stream stream)
	{
	}
	
	public void LoadRecordingFromURL(string address)
	{
		StartCoroutine(LoadRecordingFromURLHelper(address));
	}
	
	IEnumerator LoadRecordingFromURLHelper(string address)
	{
		using (WWW www = new WWW(address))
		{
			float submitTimeout = 10.0f;
			float timer = 0f;
			
			while (timer < submitTimeout && !www.isDone)
			{			
				timer += Time.deltaTime;
				yield return null;
			}
			
			// Loading counts as successful only with no error and no timeout.
			if (www.error == null && timer < submitTimeout)
			{
				MemoryStream stream = new MemoryStream(www.bytes);
				
				DeserializeStream(stream);
				
				stream.Close();				
			}
			else
			{
				if (timer < submitTimeout)
				{
					Debug.Log("Error loading replay: " + www.error);
				}
				else
				{
					Debug.Log("Timeout loading replay");
				}
				
				SceneManager.LoadScene("Title");
			}
		}	
	}
	
	public float RecordingLength()
	{
		return 0f;
	}
	
	public void SetTime(float t)
	{
	}
	
	private float TimeForRecordingPos(int pos)
	{
		return 0f;
	}
}
