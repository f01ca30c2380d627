using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The online match between two started copies: this test drives Alice's copy through the
	/// Driver; Bob's is a second Host process on the same room port, its script fed on stdin in step
	/// with the wall clock.</summary>
	public class OnlineTests : GameTest
	{
		/// <summary>Bob's copy: `dotnet Host.dll Title` with its own data, player and port; its output kept
		/// with the second it arrived.</summary>
		sealed class Copy : IDisposable
		{
			readonly Process process;
			readonly List<(double at, string line)> output = new List<(double, string)>();
			readonly Stopwatch clock;
			double fed = -1;

			public Copy(int port, string data, Stopwatch clock)
			{
				this.clock = clock;
				var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
				start.ArgumentList.Add(typeof(Driver).Assembly.Location);
				start.ArgumentList.Add("Title");
				start.Environment["PERSISTENT_DATA_PATH"] = data;
				start.Environment["PLAYER_ID"] = "bob";
				start.Environment["PLAYER_NAME"] = "Bob";
				start.Environment["ROOM_PORT"] = port.ToString();
				process = Process.Start(start);
				process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add((clock.Elapsed.TotalSeconds, e.Data)); };
				process.BeginOutputReadLine();
			}

			public void Run(string line) { process.StandardInput.WriteLine(line); process.StandardInput.Flush(); }

			/// <summary>Once the room is open on both (Bob's script then waits on stdin), feeds waits up to the
			/// wall clock, so Bob's commands come in step with Alice's frames.</summary>
			public void KeepUp(bool inRoom)
			{
				if (fed < 0 && inRoom) fed = clock.Elapsed.TotalSeconds;
				for (; fed >= 0 && fed < clock.Elapsed.TotalSeconds; fed += 0.1) Run("wait 0.1");
			}

			/// <summary>When Bob's copy printed a line holding TEXT, or null.</summary>
			public (double at, string line)? Said(string text) { lock (output) return output.Where(o => o.line.Contains(text)).Cast<(double, string)?>().FirstOrDefault(); }

			public string Output { get { lock (output) return string.Join("\n", output.Select(o => o.line)); } }

			public void Dispose()
			{
				try { process.StandardInput.Close(); } catch (Exception) { }
				if (!process.WaitForExit(10000)) process.Kill(true);
				process.Dispose();
			}
		}

		static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		[Fact]
		public void TwoCopiesMeetRaceTheHostsTrafficAndEndWithAResult()
		{
			var clock = Stopwatch.StartNew();
			int port = FreePort();
			foreach (var (k, v) in new[] { ("PLAYER_ID", "alice"), ("PLAYER_NAME", "Alice"), ("ROOM_PORT", port.ToString()) }) Environment.SetEnvironmentVariable(k, v);
			using var bob = new Copy(port, dataPath + "-bob", clock);
			try
			{
				foreach (string line in new[] { "pref FirstRunOfSession 1", "wait 8", "tap Online", "wait 1.5", "tap Find Match" }) bob.Run(line);
				Start("Title");
				PlayerPrefs.SetInt("FirstRunOfSession", 1); // the short intro of a second run
				foreach (string line in new[] { "wait 8", "tap Online", "wait 1.5", "tap Find Match" }) driver.Run(line);
				int traffic = 0; // the most cars on the road at once: the host's timed spawns (Alice adds two of her own)
				bool Until(Func<bool> done, double seconds)
				{
					for (double end = clock.Elapsed.TotalSeconds + seconds; !done() && clock.Elapsed.TotalSeconds < end; )
					{
						driver.Frame();
						bob.KeepUp(Prime31.GPGMultiplayer.CurrentRoom?.participants.Count > 1);
						if (GameManager.i != null && GameManager.i.GameActive) traffic = Math.Max(traffic, SpawnManager.i.CarsList.Count(c => c.IsAlive()));
					}
					return done();
				}

				// Both sign in, meet, shake hands, sync clocks and load Game as ArcadeMultiplayer; the host's start time comes.
				Assert.True(Until(() => GameManager.i != null && GameManager.i.GameActive && NetworkTime.Time() > MultiplayerManager.i.matchStartTime, 60), bob.Output);
				Assert.Equal(GameType.ArcadeMultiplayer, GameManager.i.GameType);
				Assert.True(Logged("GPGMultiplayer: room connected with Bob") && NetworkTime.clockSyncIsComplete);
				Assert.Equal("Bob", MultiplayerManager.i.opponentName);
				Assert.NotNull(bob.Said("[scene] Game"));

				// Alice passes a car close (the opponent's score on Bob's side), Bob taunts, then Alice hits a car and respawns after the countdown.
				Motorcycle alice = MotorcycleManager.i.Player, opponent = MotorcycleManager.i.Opponent;
				bob.Run("key Q 1");
				Car passed = CarBeside(alice, 2f);
				bool taunted = false, countdown = false;
				// The car to hit comes 30 behind the first, so the crash leaves over 6 s of the match for the 3 s respawn.
				Assert.True(Until(() => { taunted |= opponent.DoingTrick; return passed.transform.position.z < alice.transform.position.z + 170f; }, 2));
				CarBeside(alice, 0f);
				Assert.True(Until(() => (taunted |= opponent.DoingTrick) && alice.Score > 0, 4), "taunted " + taunted + ", score " + alice.Score + "\n" + bob.Output);
				Assert.True(Until(() => !alice.IsAlive, 4));
				Assert.True(Until(() => (countdown |= MPRespawnCountdownUI.i.Visible) && alice.IsAlive, 8));
				Assert.EndsWith("s", MPClockUI.i.text.Text);

				// The clock runs out on both at the host's end time; each side shows the result against the other's score.
				Assert.True(Until(() => Logged("ending game: FinishedOnline"), 15));
				double aliceEnd = clock.Elapsed.TotalSeconds;
				Assert.True(Until(() => bob.Said("ending game: FinishedOnline") != null && EndGameScreenMP.i.Visible, 8), bob.Output);
				Assert.InRange(bob.Said("ending game: FinishedOnline").Value.at - aliceEnd, -1.0, 1.0);
				int mine = alice.Score, theirs = opponent.Score;
				Assert.NotNull(bob.Said("Your Close Calls=" + theirs + ", Their Close Calls=" + mine));
				var result = mine > theirs ? MultiplayerGameResult.Win : mine < theirs ? MultiplayerGameResult.Loss : MultiplayerGameResult.Tie;
				Assert.Equal(result == MultiplayerGameResult.Win ? "Winner" : result == MultiplayerGameResult.Loss ? "Loser" : "Tie", EndGameScreenMP.i.player1StatusText.Text);
				Assert.Equal(theirs + "pts", EndGameScreenMP.i.player2ScoreText.Text);
				Assert.Equal((int)result, PlayerPrefs.GetInt("PlayerMatch-0Result"));
				if (result != MultiplayerGameResult.Tie) // the winner's 10 caps fly in, then the caps are saved (a tie saves none)
					Assert.True(Until(() => PlayerPrefs.GetInt("GasCaps") == mine + (result == MultiplayerGameResult.Win ? 10 : 0), 6));

				// Bob goes back to the menu: Alice's end screen shows that the opponent left, and takes away her rematch button.
				UIButton rideAgain = UIButton.Find("End Game Screen MP/Ride Again Button");
				Assert.True(rideAgain.Visible);
				bob.Run("tap End Game Screen MP/Main Menu Button");
				Assert.True(Until(() => GameObject.Find("MP Opponent Left").GetComponent<Renderer>().enabled, 5), bob.Output);
				Assert.False(rideAgain.Visible);
				Assert.True(taunted && countdown && traffic > 2);
				Assert.DoesNotContain("Exception: ", bob.Output);
				AssertNoExceptions();
			}
			finally
			{
				foreach (string k in new[] { "PLAYER_ID", "PLAYER_NAME", "ROOM_PORT" }) Environment.SetEnvironmentVariable(k, null);
			}
		}
	}
}
