// Stand-in for the Everyplay gameplay-recording plug-in: recording is supported; starts, stops,
// metadata and replays are recorded and logged. No video is made.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public static bool IsRecording { get; private set; }
	public static int Recordings { get; private set; }
	public static int Replays { get; private set; }
	public static bool DisableSingleCoreDevices { get; private set; }
	public static bool LowMemoryDevice { get; private set; }
	// Metadata of the current (or last) recording.
	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

	/// <summary>
	/// Always true in this stub, unlike the real plug-in, where whether recording is supported
	/// depends on the device and platform.
	/// </summary>
	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }

	public static void StartRecording()
	{
		IsRecording = true;
		Metadata.Clear();
		Debug.Log("Everyplay: start recording");
	}

	public static void StopRecording()
	{
		if (!IsRecording) return;
		IsRecording = false;
		Recordings++;
		Debug.Log("Everyplay: stop recording");
	}

	public static void SetMetadata(string key, object value) { Metadata[key] = value; }

	public static void PlayLastRecording()
	{
		Replays++;
		Debug.Log("Everyplay: play last recording");
	}

	public static void SetDisableSingleCoreDevices(bool disable) { DisableSingleCoreDevices = disable; }
	public static void SetLowMemoryDevice(bool lowMemory) { LowMemoryDevice = lowMemory; }

	internal static void ResetStandIn()
	{
		IsRecording = false; Recordings = 0; Replays = 0;
		DisableSingleCoreDevices = false; LowMemoryDevice = false;
		Metadata.Clear();
	}
}
