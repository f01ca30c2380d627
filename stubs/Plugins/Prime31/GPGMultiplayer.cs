// Stand-in for Prime31's Play Game Services real-time multiplayer: two copies of the game on this
// machine meet over TCP at ROOM_HOST:ROOM_PORT (env vars, default localhost:47031). Whoever finds
// nobody listening listens and waits, at most ROOM_WAIT seconds (default 30; then the room's
// connection fails, as an auto-match nobody joins does); the other connects. Each side then sends
// a hello (participant id, player id, name) and its messages, as frames of [int32 length][byte
// kind][payload]. Room callbacks and received messages are raised on the main thread
// (Plugins.StandIns). Leaving closes the connection; the peer's side logs that the peer left (the
// game learns it from its own packet).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugins;
using UnityEngine;

namespace Prime31
{
	public class GPGMultiplayerParticipant
	{
		public string participantId;
		public string playerId;
		public string displayName;
	}

	public class GPGRoom
	{
		public string roomId;
		public List<GPGMultiplayerParticipant> participants = new List<GPGMultiplayerParticipant>();
	}

	public static class GPGMultiplayerManager
	{
		public static event Action<bool> onWaitingRoomCompletedEvent;
		public static event Action<bool> onInvitationInboxCompletedEvent;
		public static event Action<bool> onInvitePlayersCompletedEvent;
		public static event Action<GPGRoom, GPGRoomUpdateStatus> onJoinedRoomEvent;
		public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomConnectedEvent;
		public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomCreatedEvent;
		public static event Action onConnectedToRoomEvent;
		public static event Action<string> onInvitationReceivedEvent;
		public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;

		internal static void InvitationInboxCompleted(bool success) { onInvitationInboxCompletedEvent?.Invoke(success); }
		internal static void InvitePlayersCompleted(bool success) { onInvitePlayersCompletedEvent?.Invoke(success); }
		internal static void JoinedRoom(GPGRoom room) { onJoinedRoomEvent?.Invoke(room, GPGRoomUpdateStatus.STATUS_OK); }
		internal static void RoomCreated(GPGRoom room) { onRoomCreatedEvent?.Invoke(room, GPGRoomUpdateStatus.STATUS_OK); }
		internal static void RoomConnected(GPGRoom room, GPGRoomUpdateStatus status = GPGRoomUpdateStatus.STATUS_OK)
		{
			if (status == GPGRoomUpdateStatus.STATUS_OK) onConnectedToRoomEvent?.Invoke();
			onRoomConnectedEvent?.Invoke(room, status);
		}
		internal static void MessageReceived(string senderParticipantId, byte[] message) { onRealTimeMessageReceivedEvent?.Invoke(senderParticipantId, message); }
		internal static void ResetStandIn()
		{
			onWaitingRoomCompletedEvent = null; onInvitationInboxCompletedEvent = null; onInvitePlayersCompletedEvent = null;
			onJoinedRoomEvent = null; onRoomConnectedEvent = null; onRoomCreatedEvent = null; onConnectedToRoomEvent = null;
			onInvitationReceivedEvent = null; onRealTimeMessageReceivedEvent = null;
		}
	}

	public static class GPGMultiplayer
	{
		static Room room;

		// The room this copy is in, null when none (for tests).
		public static GPGRoom CurrentRoom { get { return room == null ? null : room.info; } }

		public static void createRoomProgrammatically(int minAutoMatchPlayers, int maxAutoMatchPlayers, long exclusiveBitmask, int variant) { Open(false); }

		public static void joinRoomWithInvitation(string invitationId) { Open(true); }

		// The one other player on this machine is the friend picked: the room is the loopback one.
		public static void showPlayerSelector(int minPlayersToPick, int maxPlayersToPick, int variant)
		{
			StandIns.Post(() => GPGMultiplayerManager.InvitePlayersCompleted(true));
			Open(false);
		}

		public static void showInvitationInbox()
		{
			Debug.Log("GPGMultiplayer: no invitations");
			StandIns.Post(() => GPGMultiplayerManager.InvitationInboxCompleted(false));
		}

		public static void leaveRoom()
		{
			if (room == null) return;
			Debug.Log("GPGMultiplayer: left the room");
			room.Close();
			room = null;
		}

		public static void sendReliableRealtimeMessageToAll(byte[] message) { if (room != null) room.Send(message); }
		public static void sendUnreliableRealtimeMessageToAll(byte[] message) { if (room != null) room.Send(message); }

		static void Open(bool joined)
		{
			if (room != null) room.Close();
			Room r = room = new Room();
			StandIns.Post(() =>
			{
				if (room != r) return;
				if (joined) GPGMultiplayerManager.JoinedRoom(r.info); else GPGMultiplayerManager.RoomCreated(r.info);
			});
			r.Start();
		}

		internal static void ResetStandIn()
		{
			if (room != null) room.Close();
			room = null;
			GPGMultiplayerManager.ResetStandIn();
		}

		sealed class Room
		{
			const byte Hello = 0, Data = 1;
			internal readonly GPGRoom info = new GPGRoom();
			readonly object gate = new object();
			TcpListener listener;
			TcpClient client;
			NetworkStream stream;
			volatile bool closed;
			string peerId; // set on the main thread once the peer's hello is handled

			internal Room()
			{
				info.participants.Add(new GPGMultiplayerParticipant { participantId = "p_" + StandIns.PlayerId, playerId = StandIns.PlayerId, displayName = StandIns.PlayerName });
			}

			internal void Start()
			{
				string host = StandIns.Env("ROOM_HOST", "localhost");
				int port = int.Parse(StandIns.Env("ROOM_PORT", "47031"));
				info.roomId = "room_" + host + "_" + port;
				new Thread(() => Run(host, port)) { IsBackground = true, Name = "GPG room" }.Start();
			}

			void Run(string host, int port)
			{
				try
				{
					IPAddress address = Array.Find(Dns.GetHostAddresses(host), a => a.AddressFamily == AddressFamily.InterNetwork) ?? Dns.GetHostAddresses(host)[0];
					while (!closed && stream == null)
					{
						var c = new TcpClient(address.AddressFamily);
						try { c.Connect(address, port); Attach(c); continue; }
						catch (SocketException) { c.Dispose(); }
						var l = new TcpListener(address, port);
						try { l.Start(1); }
						catch (SocketException) { Thread.Sleep(100); continue; }
						lock (gate) { if (closed) { l.Stop(); return; } listener = l; }
						try
						{
							DateTime giveUp = DateTime.UtcNow.AddSeconds(float.Parse(StandIns.Env("ROOM_WAIT", "30"), System.Globalization.CultureInfo.InvariantCulture));
							while (!closed && !l.Pending() && DateTime.UtcNow < giveUp) Thread.Sleep(20);
							if (closed) return;
							if (!l.Pending()) { StandIns.PostFromThread(NoMatch); return; }
							Attach(l.AcceptTcpClient());
						}
						finally { lock (gate) listener = null; l.Stop(); }
					}
					if (stream == null) return;
					var reader = new BinaryReader(stream);
					while (true)
					{
						int length = reader.ReadInt32();
						byte kind = reader.ReadByte();
						byte[] data = reader.ReadBytes(length);
						if (data.Length < length) throw new EndOfStreamException();
						if (closed) continue; // left: drain until the peer closes too
						if (kind == Hello) { string[] p = Encoding.UTF8.GetString(data).Split('\n'); StandIns.PostFromThread(() => Connected(p)); }
						else StandIns.PostFromThread(() => Received(data));
					}
				}
				catch (Exception)
				{
					if (!closed) StandIns.PostFromThread(PeerLeft);
				}
				finally { lock (gate) if (client != null) client.Close(); }
			}

			void Attach(TcpClient c)
			{
				lock (gate)
				{
					if (closed) { c.Close(); return; }
					c.NoDelay = true;
					client = c;
					stream = c.GetStream();
					var me = info.participants[0];
					Write(Hello, Encoding.UTF8.GetBytes(me.participantId + "\n" + me.playerId + "\n" + me.displayName));
				}
			}

			void Write(byte kind, byte[] data)
			{
				var frame = new byte[5 + data.Length];
				BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), data.Length);
				if (!BitConverter.IsLittleEndian) Array.Reverse(frame, 0, 4);
				frame[4] = kind;
				Buffer.BlockCopy(data, 0, frame, 5, data.Length);
				stream.Write(frame, 0, frame.Length);
			}

			void Connected(string[] p)
			{
				if (room != this || p.Length < 3) return;
				peerId = p[0];
				info.participants.Add(new GPGMultiplayerParticipant { participantId = p[0], playerId = p[1], displayName = p[2] });
				Debug.Log("GPGMultiplayer: room connected with " + p[2]);
				GPGMultiplayerManager.RoomConnected(info);
			}

			void NoMatch()
			{
				if (room != this) return;
				Debug.Log("GPGMultiplayer: nobody joined the room");
				GPGMultiplayerManager.RoomConnected(info, GPGRoomUpdateStatus.STATUS_REAL_TIME_CONNECTION_FAILED);
			}

			void Received(byte[] data)
			{
				if (room == this && peerId != null) GPGMultiplayerManager.MessageReceived(peerId, data);
			}

			void PeerLeft()
			{
				if (room != this || peerId == null) return;
				info.participants.RemoveAll(x => x.participantId == peerId);
				peerId = null;
				Debug.Log("GPGMultiplayer: the other player left the room");
			}

			// Messages go only to a connected peer; a peer that is gone drops them.
			internal void Send(byte[] message)
			{
				if (peerId == null || message == null) return;
				lock (gate)
				{
					if (closed || stream == null) return;
					try { Write(Data, message); } catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
				}
			}

			// Sends what is written, then lets the reader drain until the peer closes (at most 2 s),
			// so the last messages are not lost to a reset.
			internal void Close()
			{
				lock (gate)
				{
					closed = true;
					if (listener != null) listener.Stop();
					if (client == null) return;
					try { client.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { client.Close(); return; }
					TcpClient c = client;
					Task.Delay(2000).ContinueWith(_ => c.Close());
				}
			}
		}
	}
}
