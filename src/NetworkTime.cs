/*
 * Estimates the clock offset between this peer and the host, then exposes it through the static
 * Time and TimeMS readings. SyncWithPeer starts a coroutine that sends timestamped TIME_REQUEST
 * packets one at a time. For each incoming TIME_REQUEST, recieveTimeRequest either has the host
 * echo the iteration with its own time, or has the client store that reply and the round-trip
 * ping. Once every reply is in, the coroutine filters the results by ping, averages the offset
 * into the static delta fields and sends CLOCK_SYNC. Reset clears the shared state before another
 * sync.
 */
using UnityEngine;
using System.Collections;

public class NetworkTime : SingletonScript<NetworkTime>
{
	public int clockSyncIterations = 9;
	public float waitTimePerIteration = 0.3f;
	private int sentTimesCount;
	public int recievedTimesCount;
	private float[] sentTimes;
	private float[] recievedTimes;
	private float[] pings;
	private float recievedLastIteration;
	public static int usedClockDelta = 0;
	public static float usedClockDeltaF;
	private bool waitingOnTimeRequest;
	public static bool clockSyncIsComplete;

	public static void SyncWithPeer()
	{
		i.StartCoroutine("SyncWithPeerHelper");
	}

	public static void Reset()
	{
		i.ResetLocal();
	}

	public void ResetLocal()
	{
		sentTimesCount = 0;
		recievedTimesCount = 0;
		sentTimes = null;
		recievedTimes = null;
		pings = null;
		recievedLastIteration = 0f;
		usedClockDelta = 0;
		usedClockDeltaF = 0f;
		waitingOnTimeRequest = false;
		clockSyncIsComplete = false;
	}

	/// <summary>
	/// Send N timestamp queries to opponent and take
	/// a consensus to form the clock offset.
	/// </summary>
	private IEnumerator SyncWithPeerHelper()
	{
		sentTimes = new float[clockSyncIterations];
		recievedTimes = new float[clockSyncIterations];
		pings = new float[clockSyncIterations];

		// Only one request is in flight at a time: the next is sent after the previous reply
		// clears waitingOnTimeRequest and waitTimePerIteration seconds have passed since that
		// reply arrived.
		while (sentTimesCount < clockSyncIterations)
		{
			// wait a bit before sending next iteration
			if (!waitingOnTimeRequest && UnityEngine.Time.realtimeSinceStartup - recievedLastIteration > waitTimePerIteration)
			{
				// Time() includes the current usedClockDeltaF, so this stays the raw local clock
				// only after Reset has zeroed the delta.
				sentTimes[sentTimesCount] = Time();

				ByteStream syncPacket = new ByteStream();
				syncPacket.Serialize((int)PacketType.TIME_REQUEST); // Serialize packet header;
				syncPacket.Serialize(sentTimesCount);
				syncPacket.Serialize(sentTimes[sentTimesCount]);

				MultiplayerManager.SendPacket(syncPacket.Bytes, true);

				sentTimesCount++;

				waitingOnTimeRequest = true;
			}

			yield return null;
		}

		// The send loop exits right after the last request goes out, so this waits for the final
		// reply.
		while (recievedTimesCount < clockSyncIterations)
		{
			yield return null;
		}

		// We have recieved all recieved times! Do calculations
		// Collect results in one list
		System.Collections.Generic.List<Vector3> timeRequestResults = new System.Collections.Generic.List<Vector3>();
		for (int i = 0; i < NetworkTime.i.clockSyncIterations; i++)
		{
			// Each entry packs the client send time as x, the host time as y and the ping as z.
			timeRequestResults.Add(new Vector3(
				NetworkTime.i.sentTimes[i],
				NetworkTime.i.recievedTimes[i],
				NetworkTime.i.pings[i]));
		}
		
		// Sort by ping
		PingSorter sorter = new PingSorter();
		timeRequestResults.Sort(sorter);

		// Remove some bad outliers based
		// on ping mean and standard deviation
		float timeRequestMean = 0f;
		for (int i = 0; i < NetworkTime.i.clockSyncIterations; i++)
		{
			timeRequestMean += timeRequestResults[i].z;
		}
		timeRequestMean /= NetworkTime.i.clockSyncIterations;

		float stdDev = 0f;
		for (int i = 0; i < NetworkTime.i.clockSyncIterations; i++)
		{
			stdDev += (timeRequestResults[i].z - timeRequestMean) * (timeRequestResults[i].z - timeRequestMean);
		}
		stdDev /= NetworkTime.i.clockSyncIterations;
		stdDev = Mathf.Sqrt(stdDev);

		// With 9 iterations this is FloorToInt(4.5) = 4, the middle entry of the sorted list.
		int medianIndex = Mathf.FloorToInt(NetworkTime.i.clockSyncIterations * 0.5f);
		float median = timeRequestResults[medianIndex].z;

		System.Collections.Generic.List<Vector3> acceptedResults = new System.Collections.Generic.List<Vector3>();
		for (int i = 0; i < NetworkTime.i.clockSyncIterations; i++)
		{
			float diff = timeRequestResults[i].z - median;
			if (diff < 0)
			{
				diff = -diff;
			}

			// Keeps only results whose ping lies within one standard deviation of the median ping.
			if (diff < stdDev)
			{
				acceptedResults.Add(timeRequestResults[i]);
			}
		}

		// Find average clock offset from remaining results
		float newClockDeltaF = 0f;
		for (int i = 0; i < acceptedResults.Count; i++)
		{
			// The host time is taken as half a ping after the send, e.g. x = 10.0, y = 15.2, z =
			// 0.4 gives 15.2 - 0.2 - 10.0 = 5.0 seconds of offset.
			newClockDeltaF += acceptedResults[i].y - acceptedResults[i].z * 0.5f - acceptedResults[i].x;
		}
		newClockDeltaF /= acceptedResults.Count;
		
		usedClockDeltaF = newClockDeltaF;
		// The millisecond copy is rounded, e.g. 5.0004 s becomes 5000, and is what TimeMS adds.
		usedClockDelta = Mathf.RoundToInt(newClockDeltaF * 1000f);
		clockSyncIsComplete = true;

		ByteStream packet = new ByteStream();
		// Serialize header
		packet.Serialize((int)PacketType.CLOCK_SYNC);
		// Send via reliable channel
		MultiplayerManager.SendPacket(packet.Bytes, true);
	}

	public void clockSyncComplete()
	{
		clockSyncIsComplete = true;
	}

	public void recieveTimeRequest(ByteStream packet)
	{
		int iteration = 0;
		float timeSent = 0f;

		packet.Deserialize(ref iteration);
		packet.Deserialize(ref timeSent);

		if (SingletonScript<MultiplayerManager>.i.isServer)
		{
			// Host received message, return timestamp
			recievedTimesCount++;
			ByteStream syncPacket = new ByteStream();
			syncPacket.Serialize((int)PacketType.TIME_REQUEST); // Serialize packet header;
			syncPacket.Serialize(iteration);
			syncPacket.Serialize(Time());
			
			MultiplayerManager.SendPacket(syncPacket.Bytes, true);
		}
		else
		{
			// Client received message
			if (recievedTimes == null || iteration < 0 || iteration >= recievedTimes.Length
				|| iteration >= sentTimes.Length || iteration >= pings.Length)
			{
				return;
			}

			waitingOnTimeRequest = false;
			recievedLastIteration = UnityEngine.Time.realtimeSinceStartup;
			recievedTimesCount++;
			recievedTimes[iteration] = timeSent;
			// The ping is the full round trip, measured on the same offset clock as the send time.
			pings[iteration] = Time() - sentTimes[iteration];
		}
	}

	/// <summary>
	/// Returns network time in ms
	/// </summary>
	public static int TimeMS()
	{
		// The local clock is truncated to whole milliseconds before the rounded delta is added.
		return (int)(UnityEngine.Time.realtimeSinceStartup * 1000f) + usedClockDelta;
	}

	/// <summary>
	/// Returns network time in seconds
	/// </summary>
	public static float Time()
	{
		return UnityEngine.Time.realtimeSinceStartup + usedClockDeltaF;
	}
}
