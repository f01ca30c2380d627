/*
 * Runs a two-player real-time motorcycle match over Google Play Game Services: sign-in, room
 * search or invitation, a ready handshake, agreeing a start time, relaying gameplay packets,
 * rematch and disconnect. Service callbacks only enqueue incoming messages, and Update dispatches
 * them by packet type, so game state changes in arrival order on the main loop. Coroutines drive
 * each phase in turn: WaitForMatchConnect exchanges ready packets and clock sync, BeginMatchHelper
 * settles the start time, and WaitForRematch waits for both players. Reset clears the per-match
 * flags and runs before each search, setup and rematch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System;

public class MultiplayerManager : SingletonScript<MultiplayerManager>
{
    /// <summary>
    /// Gates ReceivePacket and OpponentDisconnect. Reset sets it true and LeaveMatch or a
    /// disconnect clears it, so packets are acted on only between those points.
    /// </summary>
    public bool connected = false;
    /// <summary>
    /// Decided in OpponentReadyMessage from the two handshake seeds. The server schedules match
    /// times, and the other side starts clock sync.
    /// </summary>
    public bool isServer=false;
    /// <summary>
    /// Set when the opponent's OPPONENT_READY arrives. opponentReady is set only by their
    /// acknowledgement of ours, and the handshake loop needs both.
    /// </summary>
    bool opponentConnected=false;
	/// <summary>
	/// handshakeSeed is rolled again on every Reset, in the range -500 to 1000, and is sent in each
	/// OPPONENT_READY.
	/// </summary>
	private bool opponentReady=false; float handshakeSeed;
	/// <summary>
	/// matchReady becomes true when BeginMatchHelper finishes. opponentMatchReady ends that
	/// coroutine's wait once the other side has confirmed the start time.
	/// </summary>
	private bool matchReady = false;
	private bool opponentMatchReady = false;
    /// <summary>
    /// Network-clock times, with -1 meaning not yet agreed. The end time is the start time plus the
    /// game length plus one second.
    /// </summary>
    public float matchStartTime=-1f;
	public float matchEndTime=-1f;
    public string opponentName="Name_Sample";
    public string winnersName=string.Empty;
    public string endGameReason = string.Empty;
	private bool matchActive = false;
    private bool opponentInGame=false;
	bool opponentWantsRematch=false;
    private bool rematchReady = false;
    /// <summary>
    /// Opponent appearance and highway, overwritten by their OPPONENT_READY packet. These defaults
    /// apply until it arrives.
    /// </summary>
    private int opponentBodyTex = 1;
    private int opponentCharacterID = 1000;
    private int opponentBikeTex = 1;
    private int opponentEnvironment = 1;
 /// <summary>
 /// Raised at the end of OpponentDisconnect and in LeaveMatch, after the peer has been told.
 /// </summary>
 public static event Action opponentDisconnectedEvent;
 public static event Action leaveMatchEvent;
 /// <summary>
 /// Filled by the message callback and drained in Update. This keeps packet handling off the
 /// callback and in receive order.
 /// </summary>
 private Queue<byte[]> packetQueue = new Queue<byte[]>();
 /// <summary>
 /// Network time of the last applied opponent motion update. An update whose time is not later than
 /// this is dropped.
 /// </summary>
 private float lastMotorcycleUpdateTime;
 private bool signedIn = false;
 public int OpponentBodyTex{
  get {
   return opponentBodyTex;
  }
 }
 public int OpponentCharacterID{
  get {
   return opponentCharacterID;
  }
 }
 public int OpponentBikeTex{
  get {
   return opponentBikeTex;
  }
 }
 public int OpponentEnvironment{
  get {
   return opponentEnvironment;
  }
 }
 public bool MatchActive {
  get {
   return matchActive;
  }
 }
 public bool OpponentInGame{
  get {
   return opponentInGame;
  }
 }
 public bool SignedIn
 {
     get { return signedIn; }
 }

 /// <summary>
 /// Subscribes to the sign-in, room, message and alert callbacks. OnDisable removes exactly the
 /// same set, so a disabled manager reacts to none of them.
 /// </summary>
 void OnEnable()
 {
  GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
  GPGManager.authenticationFailedEvent += authenticationFailedEvent;
 
  // Multiplayer Events
  GPGMultiplayerManager.onWaitingRoomCompletedEvent += onWaitingRoomCompletedEvent;
  GPGMultiplayerManager.onInvitationInboxCompletedEvent += onInvitationInboxCompletedEvent;
  GPGMultiplayerManager.onInvitePlayersCompletedEvent += onInvitePlayersCompletedEvent;
  GPGMultiplayerManager.onJoinedRoomEvent += onJoinedRoomEvent;
  GPGMultiplayerManager.onRoomConnectedEvent += onRoomConnectedEvent;
  GPGMultiplayerManager.onRoomCreatedEvent += onRoomCreatedEvent;
  GPGMultiplayerManager.onConnectedToRoomEvent += onConnectedToRoomEvent;
  GPGMultiplayerManager.onInvitationReceivedEvent += onInvitationReceivedEvent;
  GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
 
  EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
 }
	
 void OnDisable()
 {
  GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
  GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
 
  // Multiplayer Events
  GPGMultiplayerManager.onWaitingRoomCompletedEvent -= onWaitingRoomCompletedEvent;
  GPGMultiplayerManager.onInvitationInboxCompletedEvent -= onInvitationInboxCompletedEvent;
  GPGMultiplayerManager.onInvitePlayersCompletedEvent -= onInvitePlayersCompletedEvent;
  GPGMultiplayerManager.onJoinedRoomEvent -= onJoinedRoomEvent;
  GPGMultiplayerManager.onRoomConnectedEvent -= onRoomConnectedEvent;
  GPGMultiplayerManager.onRoomCreatedEvent -= onRoomCreatedEvent;
  GPGMultiplayerManager.onConnectedToRoomEvent -= onConnectedToRoomEvent;
  GPGMultiplayerManager.onInvitationReceivedEvent -= onInvitationReceivedEvent;
  GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
  
  EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
 }
 
 void Awake() {
     connected = false;
 }

 // Use this for initialization
 void Start () {
  // Places service toasts at the top and tries a silent sign-in. Success arrives in
  // authenticationSucceededEvent.
  PlayGameServices.setWelcomeBackToastSettings( GPGToastPlacement.Top, 0 );
  PlayGameServices.setAchievementToastSettings( GPGToastPlacement.Top, 0 );
  PlayGameServices.attemptSilentAuthentication();
 }
	
 // Update is called once per frame
 void Update () {
  // make sure packets are received in correct order
  for(int i = 0; packetQueue.Count > 0 && i < 100; i++) {
   // At most 100 packets are handled per frame. The rest stay queued in order for later frames.
   byte[] packet = packetQueue.Dequeue();
   ReceivePacket(packet);
  }
 }

    /// <summary>
    /// Returns an empty string when the service has no local player info. The result is sent in the
    /// ready ack and compared with winnersName.
    /// </summary>
    public string Alias()
    {
        if (PlayGameServices.getLocalPlayerInfo() == null)
        {
            return string.Empty;
        }
        return PlayGameServices.getLocalPlayerInfo().name;
    }

 /// <summary>
 /// Clears per-match state and stops the three phase coroutines by name, which works only because
 /// they are started by name. Queued packets are discarded, and connected is set true so that new
 /// packets are processed. opponentWantsRematch is not touched.
 /// </summary>
 void Reset() {
  winnersName = string.Empty;
  matchStartTime=-1f;
  matchEndTime=-1f;
		opponentMatchReady = false;
   opponentInGame = false;
  matchReady = false;
  endGameReason = string.Empty;
  lastMotorcycleUpdateTime = 0;
  handshakeSeed = UnityEngine.Random.Range(-500.0f, 1000.0f);
  opponentConnected = false;
  opponentReady = false;
		connected=true;
		matchActive = false;
		rematchReady=false;
  StopCoroutine("WaitForMatchConnect");
  StopCoroutine("BeginMatchHelper");
  StopCoroutine("WaitForRematch");
  packetQueue.Clear();
  Debugx.Log("reseting multiplayer");
 }

	/// <summary>
	/// When not signed in, this only starts authentication and returns, so it has to be called
	/// again after sign-in succeeds.
	/// </summary>
	public void FindMatch(bool fromFriends = false) {
		if(!signedIn) {
			Debugx.Log("authing");
			PlayGameServices.authenticate();
			return;
		}

        Reset();
		NetworkTime.Reset();

        // keep searching for a match at lower skill levels until we find one
        // or give up on a skill-based match
        if (!fromFriends)
        {
            StartCoroutine(FindSkillMatchHelper());
        }
        else
        {
			// The friend path opens the selector for exactly one opponent. The resulting room
			// arrives through the room events.
			GPGMultiplayer.showPlayerSelector (1, 1, 0);
			ConnectingUI.i.Show("Waiting on Friend...");
        }
		Debugx.Log("Searching for match....");
	}

    /// <summary>
    /// Creates a room at the player's skill level and waits 5 seconds. If no opponent ready packet
    /// has arrived, it leaves the room, resets and tries one level lower. For example, skill 2
    /// tries 2, then 1, then 0, and after the level-0 wait it stops whatever the outcome.
    /// </summary>
    private IEnumerator FindSkillMatchHelper()
    {
        int skillLevel = MultiplayerSkillManager.i.PlayerSkillLevel;

        float maxWaitTime = 5f;
        float timer = 0f;

        while (true)
        {
            Debugx.Log("Searching for match with skill level: " + skillLevel);
            // The message changes once the level has dropped below the player's own.
            if (skillLevel == MultiplayerSkillManager.i.PlayerSkillLevel)
            {
                ConnectingUI.i.Show("Searching for Match...");
            }
            else
            {
                ConnectingUI.i.Show("Searching for Any Match...");
            }
            GPGMultiplayer.createRoomProgrammatically(1, 1, skillLevel, 1);
            yield return new WaitForSeconds(maxWaitTime);

            // opponentConnected is set only by OpponentReadyMessage, which needs
            // WaitForMatchConnect running after the room connects.
            if (skillLevel == 0 || opponentConnected)
            {
                yield break;
            }
            else
            {
                GPGMultiplayer.leaveRoom();
                Reset();
                skillLevel--;
            }
        }
    }

	/// <summary>
	/// The first int selects the PacketType. Each handler then reads the rest of the stream in the
	/// sender's field order, and types not listed are ignored.
	/// </summary>
	private void ReceivePacket(byte[] packet) {
  	if(SingletonScript<MultiplayerManager>.i.connected == false)
     return;

  ByteStream byteStream = new ByteStream(packet);
  int packetType = 0;
  byteStream.Deserialize(ref packetType);
  switch ((PacketType) packetType) {
   case PacketType.DISCONNECT:
    SingletonScript<MultiplayerManager>.i.OpponentDisconnect(DisconnectReason.OpponentLeft);
    break;
   case PacketType.OPPONENT_READY:
    SingletonScript<MultiplayerManager>.i.OpponentReadyMessage(byteStream);
    break;
   case PacketType.OPPONENT_READY_ACK:
    SingletonScript<MultiplayerManager>.i.OpponentReadyAckMessage(byteStream);
    break;
   case PacketType.MATCH_START_TIME:
    SingletonScript<MultiplayerManager>.i.MatchStartTime(byteStream);
    break;
   case PacketType.TIME_REQUEST:
    SingletonScript<NetworkTime>.i.recieveTimeRequest(byteStream);
    break;
   case PacketType.CLOCK_SYNC:
    SingletonScript<NetworkTime>.i.clockSyncComplete();
    break;
   case PacketType.OPPONENT_IN_GAME:
    SingletonScript<MultiplayerManager>.i.OpponentStartedGame();
    break;
   case PacketType.PRE_SPAWN_OBJECTS:
    SingletonScript<MultiplayerManager>.i.PreSpawnObjects(byteStream);
    break;
   case PacketType.INCREASE_SPEED:
    SingletonScript<MultiplayerManager>.i.IncreaseSpeed(byteStream);
    break;
   case PacketType.MOTORCYCLE_UPDATE:
    SingletonScript<MultiplayerManager>.i.MotorcycleUpdate(byteStream);
    break;
   case PacketType.SPAWN_OBJECT:
    SingletonScript<MultiplayerManager>.i.SpawnObject(byteStream);
    break;
   case PacketType.SCORE:
    SingletonScript<MultiplayerManager>.i.Score(byteStream);
    break;
   case PacketType.TAUNT:
    SingletonScript<MultiplayerManager>.i.Taunt(byteStream);
    break;
   case PacketType.CRASH:
    SingletonScript<MultiplayerManager>.i.Crash(byteStream);
    break;
   case PacketType.OPPONENT_WANTS_REMATCH:
    SingletonScript<MultiplayerManager>.i.OpponentWantsRematch();
    break;
  }
 }

 // Authenticate EVENTS
 void authenticationSucceededEvent( string userID )
 {
  // After sign-in, if the app was launched from an invitation, the matching room is joined.
  signedIn = true;
  string invitation = PlayGameServices.getLaunchInvitation();
  Debugx.Log("logged in " + invitation);
  if (invitation != null)
  {
   GPGMultiplayer.joinRoomWithInvitation(invitation);
  }
 }

 void authenticationFailedEvent( string reason )
 {
  Debugx.Log( "sign in failed: " + reason );
 }

 // Multiplayer EVENTS
 void onWaitingRoomCompletedEvent( bool success ) 
 {
  Debugx.Log("on waiting room copmleted " + success);
 }

 void onInvitationInboxCompletedEvent( bool success ) 
 {
  Debugx.Log("on invitiation inbox completed " + success);
 }

 void onInvitePlayersCompletedEvent( bool success ) 
 {
  Debugx.Log("on invite players completed " + success);
 }

 void onJoinedRoomEvent( GPGRoom room, GPGRoomUpdateStatus status ) {
  Debugx.Log("on room joined");
  // Joining a room reloads the Title scene and restarts matchmaking through SetupMatch.
  StartCoroutine("SetupMatch", true);
 }

 void onConnectedToRoomEvent() {
  Debugx.Log(" on room connected");
 }

 void onInvitationReceivedEvent( string invitationID )
 {
  // Each invitation opens the inbox so the player can choose.
  GPGMultiplayer.showInvitationInbox();
  Debugx.Log("got invitation");
 }

 void onRoomConnectedEvent( GPGRoom room, GPGRoomUpdateStatus status ) {
  Debugx.Log("on room connected");
  // A connected room starts the ready handshake.
  StartCoroutine("WaitForMatchConnect");
 }

 void onRoomCreatedEvent( GPGRoom room, GPGRoomUpdateStatus status )
 {
  Debugx.Log("on room created");
 }

 void onRealTimeMessageReceivedEvent( string senderParticipantId, byte[] message )
 {
  // Only queued here; Update does the dispatching.
  packetQueue.Enqueue(message);
 }

 void alertButtonClickedEvent( string buttonName )
 {
  // "Okay" comes from the disconnect alerts and returns to the menu only while the title screen is
  // selecting a game type. "Leave" comes from the start-timeout alert. The FindObjectOfType checks
  // skip scenes without a TitleManager.
  if (buttonName == "Okay")      
  {
   if (FindObjectOfType(typeof(TitleManager)) != null && SingletonScript<TitleManager>.i.SelectingGameType){
    SingletonScript<TitleManager>.i.ReturnToMainMenu(2.0f);
   }
  }
  else if(buttonName == "Leave")
  {
   if (FindObjectOfType(typeof(TitleManager)) != null)
   {
	SingletonScript<TitleManager>.i.ReturnToMainMenu(2.0f);
   }
  }
 }
	
	public void JumpToMultiplayer() {
		StartCoroutine("SetupMatch", true);
	}
	
 /// <summary>
 /// Sets ForceMultiplayer in prefs and loads Title. It then waits 3 seconds, and after that every
 /// frame, until TitleManager and CharacterManager exist, because the handshake reads
 /// CharacterManager. Only then does it start matchmaking.
 /// </summary>
 private IEnumerator SetupMatch(bool programatically = false) {
  Reset();
		NetworkTime.Reset();
  PlayerPrefsx.SetIntSimple("ForceMultiplayer", 1);
  Application.LoadLevel("Title");
  Debugx.Log("loading title");
		yield return new WaitForSeconds(3f);
		while(!SingletonScript<TitleManager>.Exists() || !SingletonScript<CharacterManager>.Exists()) {
			Debugx.Log(SingletonScript<TitleManager>.Exists() + " " + SingletonScript<CharacterManager>.Exists());
			yield return null;
		}

  if (programatically)
  {
      StartCoroutine(FindSkillMatchHelper());
  }
  else
  {
	GPGMultiplayer.showPlayerSelector (1, 1, 0);
	ConnectingUI.i.Show("Waiting on Friend...");
  }

  Debugx.Log("Searching for match....");
 }
	
 public void ManualConnect(){
  StartCoroutine("WaitForMatchConnect");
 }
	
 /// <summary>
 /// Sends OPPONENT_READY every 0.2 seconds until the peer's ready has arrived and ours has been
 /// acknowledged, giving up after 60 seconds (about 300 rounds). Sending stops once our ready is
 /// acknowledged, but the loop keeps waiting for theirs.
 /// </summary>
 IEnumerator WaitForMatchConnect() {
  float timer = 0f;

		while((!opponentConnected || !opponentReady) && timer < 60f) {

			if(!opponentReady) {
				ByteStream byteStream = new ByteStream();
				// The field order here must match the reads in OpponentReadyMessage.
				byteStream.Serialize((int) PacketType.OPPONENT_READY);
				byteStream.Serialize(handshakeSeed);
    byteStream.Serialize(MultiplayerSkillManager.i.PlayerSkillLevel);
				byteStream.Serialize(CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));
    byteStream.Serialize(CharacterManager.i.SelectedCharacterID);
				byteStream.Serialize(CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacterID));
				byteStream.Serialize(HighwayManager.i.CurrentHighway);
				SendPacket(byteStream.Bytes, true);
			}
   Debugx.Log("opponentConnected: " + opponentConnected + " opponentReady: " + opponentReady);
			timer += 0.2f;
			yield return new WaitForSeconds(0.2f);
		}

  if (timer >= 60f) {
   Debugx.Log("timeout trying to connect");
   OpponentDisconnect(DisconnectReason.Timeout);
   yield break;
  }
  
  Debugx.Log("waiting for match to connect");

  // Only the non-server starts clock sync. Both sides then wait for NetworkTime to report
  // completion before telling the title screen to start the game.
  if(!isServer)
  {
   NetworkTime.SyncWithPeer();
  }
		
  while(!NetworkTime.clockSyncIsComplete) {
   yield return new WaitForSeconds(0.1f);
  }

  Debugx.Log(">>>>>>>>> Handshake complete");
		TitleManager.i.gameObject.SendMessage("MultiplayerGameStart");
  yield return null;
 }
	
	/// <summary>
	/// Sends an acknowledgement for every ready received, so a lost ack is replaced on the peer's
	/// next resend.
	/// </summary>
	public void OpponentReadyMessage(ByteStream packet) {
		float theirSeed = 0;
  int skillLevel = 0;
		
		packet.Deserialize(ref theirSeed);
  packet.Deserialize(ref skillLevel);
  packet.Deserialize(ref opponentBodyTex);
  packet.Deserialize(ref opponentCharacterID);
  packet.Deserialize(ref opponentBikeTex);
  packet.Deserialize(ref opponentEnvironment);
		

  MultiplayerSkillManager.i.OpponentSkillLevel = skillLevel;

		if(!opponentConnected) {
			Debugx.Log(">>>>>>>>> Received Opponent Ready!");
			opponentConnected = true;
		}
		
		ByteStream outPacket = new ByteStream();
		outPacket.Serialize((int) PacketType.OPPONENT_READY_ACK);
		outPacket.Serialize(Alias());
		SendPacket(outPacket.Bytes, true);
		        
		// The side whose seed is strictly greater becomes server. For example, ours 700 and theirs
		// 120 makes us server.
		if(handshakeSeed > theirSeed) {
			isServer = true;
			Debugx.Log("we're the server");
		} else {
			isServer = false;
			Debugx.Log("we're not the server");
		}

  // The non-server adopts the server's highway, so both race the same one.
  if(!isServer)
  {
   HighwayManager.i.SetHighway(opponentEnvironment);
  }

	}
	
	public void OpponentReadyAckMessage(ByteStream packet) {
		opponentReady = true;
		// The opponent's display name arrives only with this acknowledgement.
		packet.Deserialize(ref opponentName);
		Debugx.Log(">>>>>>>>> Got Opponent Ack Message");
	}
	
	public bool MatchReady(){
		return matchReady;
	}
	
	public void BeginMatch() {
		StartCoroutine("BeginMatchHelper");
	}
	
	/// <summary>
	/// Clears the previous match's timing and rematch flags, then waits until the peer confirms a
	/// start time. After 12 seconds it shows an alert and leaves the match.
	/// </summary>
	IEnumerator BeginMatchHelper() {
		float waitTime = 0;
		opponentMatchReady = false;
  opponentWantsRematch=false;
		matchReady = false;
		matchStartTime=-1f;
		matchEndTime=-1f;
  opponentInGame=false;

		Debugx.Log(">>>>>>>>> Beginning match");
		
		while(!opponentMatchReady && !Application.isEditor) {
			if(waitTime > 12f) {
    EtceteraAndroid.showAlert("Timeout", "Opponent took too long to connect.", "Leave");
				Debugx.Log("waiting around too long, bailing");
				LeaveMatch();
				yield break;
			}
			
			if(isServer) {
     Debugx.Log("server waiting");
				// Schedules a start 5 seconds ahead whenever none is set or the last one has
				// passed. For example, at network time 100 with a 60-second game the start is 105
				// and the end 166.
				if(matchStartTime<0f || matchStartTime < NetworkTime.Time()) { // Every 5 seconds, start the match and set up our next start time
					ByteStream outPacket = new ByteStream();
					matchStartTime = NetworkTime.Time() + 5f;
					matchEndTime = matchStartTime + GameManager.i.multiplayerGameLength + 1f;
					outPacket.Serialize((int) PacketType.MATCH_START_TIME);
					outPacket.Serialize(matchStartTime);
					outPacket.Serialize(matchEndTime);
					SendPacket(outPacket.Bytes, true);
				}
			} else {
     Debugx.Log("client waiting");
				// The client confirms only a start time still in the future and only while the
				// tutorial is hidden. It replies with a bare MATCH_START_TIME, which the server's
				// MatchStartTime reads as confirmation.
				if(matchStartTime > NetworkTime.Time() && !MultiplayerTutorial.visible) {
					opponentMatchReady = true;
					Debugx.Log(">>>>>>>>> Opponent (server) ready to begin match " + matchStartTime);
					ByteStream packet = new ByteStream();
					packet.Serialize((int) PacketType.MATCH_START_TIME);
					SendPacket(packet.Bytes, true);
				}
			}

			yield return new WaitForSeconds(0.1f);
			waitTime += 0.1f;
		}

  // In the editor the wait loop is skipped, so the times are set locally here.
  if (Application.isEditor)
  {
      matchStartTime = NetworkTime.Time() + 5f;
      matchEndTime = matchStartTime + GameManager.i.multiplayerGameLength + 1f;
  }


  matchReady = true;
  matchActive = true;
  Debugx.Log("began match");
	}
	
	/// <summary>
	/// The same packet type travels both ways. The server treats it as confirmation and reads
	/// nothing; the client reads the start and end times.
	/// </summary>
	public void MatchStartTime(ByteStream packet) {
		if(isServer) {
			opponentMatchReady = true;
			Debugx.Log(">>>>>>>>> Opponent (client) ready to begin match " + matchStartTime);
			return;
		}
		
		packet.Deserialize(ref matchStartTime);
		packet.Deserialize(ref matchEndTime);
		Debugx.Log("match start time: " + matchStartTime);
		Debugx.Log("match end time: " + matchEndTime);
	}	
	
	/// <summary>
	/// All eight fields are read in sender order before any check. The update is applied only
	/// during an active game and only if its time is newer than the last one applied.
	/// </summary>
	public void MotorcycleUpdate(ByteStream packet) {
		float time = 0;
		float xPos = 0;
    float zPos = 0;
		Quaternion rotation = Quaternion.identity;
		float speed = 0;
		int isBraking = 0;
		int isAccelerating = 0;
		float lean = 0;

		packet.Deserialize(ref time);
		packet.Deserialize(ref xPos);
		packet.Deserialize(ref zPos);
		packet.Deserialize(ref rotation);
		packet.Deserialize(ref speed);
		packet.Deserialize(ref isBraking);
		packet.Deserialize(ref isAccelerating);
		packet.Deserialize(ref lean);

		if(connected && GameManager.i.GameActive && MotorcycleManager.i.Opponent != null &&
			time > lastMotorcycleUpdateTime) {
			var opponent = MotorcycleManager.i.Opponent;
    var networkOpponent = MotorcycleManager.i.NetworkOpponent;
			Vector3 position = opponent.transform.position;
			position.x = xPos;
    // The position starts from the opponent's current transform, so x always comes from the packet
    // but z only on the server.
    if(SingletonScript<MultiplayerManager>.i.isServer)
      position.z = zPos;
			opponent.Rigidbody.MoveRotation(rotation);
			opponent.isBraking = isBraking == 1;
			opponent.isAccelerating = isAccelerating == 1;
			opponent.SetLeanRotation(lean);
			// The interpolation span is the time since the last applied update. For example, a
			// last time of 10.0 and a new time of 10.25 gives 0.25.
			networkOpponent.MultiplayerUpdateTargets(position, rotation, speed, time - lastMotorcycleUpdateTime);
			
			lastMotorcycleUpdateTime = time;	
		}
	}
	
 /// <summary>
 /// Replies with the same packet once, when the local game and player exist. The opponentInGame
 /// guard stops the two sides from echoing it back and forth.
 /// </summary>
 public void OpponentStartedGame() {
  if(opponentInGame)
   return;
  
  opponentInGame = true;
  Debugx.Log("opponent in game");
  if(GameManager.Exists() && MotorcycleManager.i.Player != null) {
   ByteStream packet = new ByteStream();
   packet.Serialize((int) PacketType.OPPONENT_IN_GAME);
   SendPacket(packet.Bytes, true);
  }
 }

	/// <summary>
	/// Reads one int per entry of each local pool, then exactly 100 segment indices. Pool sizes
	/// must match the sender's or every later field shifts.
	/// </summary>
	public void PreSpawnObjects(ByteStream packet) {
		List<int> carPatterns = new List<int>();
		List<int> hazardPatterns = new List<int>();
		List<int> roadblockPatterns = new List<int>();
		List<int> segmentPatterns = new List<int>();


		Debugx.Log("got message to prespawn objects");
		for(int i = 0; i < SpawnManager.i.CarPoolCount; i++) {
			int newPattern = 0;
			packet.Deserialize(ref newPattern);
			carPatterns.Add(newPattern);
		}
		for(int i = 0; i < SpawnManager.i.HazardPoolCount; i++) {
			int newPattern = 0;
			packet.Deserialize(ref newPattern);
			hazardPatterns.Add(newPattern);
		}
		for(int i = 0; i < SpawnManager.i.RoadBlockPoolCount; i++) {
			int newPattern = 0;
			packet.Deserialize(ref newPattern);
			roadblockPatterns.Add(newPattern);
		}

  for(int i = 0; i < 100; i++) {
   int segmentIndex = 0;
   packet.Deserialize(ref segmentIndex);
   segmentPatterns.Add(segmentIndex);
  }
		
		SpawnManager.i.PreSpawnObjects(carPatterns, hazardPatterns, roadblockPatterns, segmentPatterns);
	}
	
	public void IncreaseSpeed(ByteStream packet) {
		float time = 0;
		packet.Deserialize(ref time);
	}
	
	/// <summary>
	/// Seven fields in sender order are forwarded to SpawnManager with its final argument true.
	/// </summary>
	public void SpawnObject(ByteStream packet) {
		int spawnType=0;
		int index = 0;
		int laneNumber = 0;
		float laneOffset = 0;
		float secondsUntilSignal = 0;
		float secondsUntilLaneChange = 0;
		float time = 0;
	
		packet.Deserialize(ref spawnType);
		packet.Deserialize(ref index);
		packet.Deserialize(ref laneNumber);	
		packet.Deserialize(ref laneOffset);
		packet.Deserialize(ref secondsUntilSignal);
		packet.Deserialize(ref secondsUntilLaneChange);
		packet.Deserialize(ref time);
	
		SpawnManager.i.SpawnObjectAtTime(spawnType, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, time, true);
	}
	
	/// <summary>
	/// Credits a score to the opponent at the sender's time and raises their speed by 2.
	/// </summary>
	public void Score(ByteStream packet) {
		float time = 0f;
		packet.Deserialize(ref time);
		GameManager.i.Score(MotorcycleManager.i.Opponent, time);
  MotorcycleManager.i.Opponent.IncreaseSpeed(2f);
	}

 public void Taunt(ByteStream packet) {
  int tauntType = 0;
  packet.Deserialize(ref tauntType);
  if(MotorcycleManager.i.Opponent)
    MotorcycleManager.i.Opponent.Taunt(tauntType);
 }
	
	/// <summary>
	/// A second call returns early. Clearing rematchReady lets Rematch run again.
	/// </summary>
	public void EndMatch(){
  if(!matchActive)
   return;
  
  Debugx.Log("end game");
  rematchReady = false;
		matchActive = false;
	}

 /// <summary>
 /// Ignored outside an active match. It is applied only when a GameManager exists and its game is
 /// active.
 /// </summary>
 public void Crash(ByteStream packet) {
  if(!matchActive)
   return;

  int crashTypeInt = -1;
  packet.Deserialize(ref crashTypeInt);
  if(FindObjectOfType(typeof(GameManager)) != null &&
   GameManager.i.GameActive) {
   MotorcycleManager.i.Opponent.Crash(null, crashTypeInt);
  }
 }
	
	/// <summary>
	/// The peer is told before the room is left, so it sees OpponentLeft. Reset sets connected
	/// true, so connected is cleared after it, and StopAllCoroutines also ends matchmaking and
	/// setup coroutines.
	/// </summary>
	public void LeaveMatch() {
  Debugx.Log("leaving match");
  ByteStream byteStream = new ByteStream();
  byteStream.Serialize((int) PacketType.DISCONNECT);
  SendPacket(byteStream.Bytes, true);
  GPGMultiplayer.leaveRoom();
  if(leaveMatchEvent!=null)
   leaveMatchEvent();
  Reset();
		NetworkTime.Reset();
		connected = false;
  StopAllCoroutines();
	}
	
	/// <summary>
	/// rematchReady turns repeated calls into no-ops until EndMatch or Reset clears it. Because
	/// Reset leaves opponentWantsRematch alone, a request that has already arrived still counts.
	/// </summary>
	public void Rematch() {
		Debugx.Log("rematch ready: " + rematchReady);
		if(rematchReady)
			return;
		Debugx.Log(">>>>>>>>>>> Player Wants Rematch");

		Reset();
		lastMotorcycleUpdateTime = 0;
		StartCoroutine("WaitForRematch");
	}
	
	/// <summary>
	/// Sends the request once, then resends about every second until the opponent's request
	/// arrives. It then starts the rematch and clears the flag for the next one.
	/// </summary>
	IEnumerator WaitForRematch() {
		rematchReady = true;

		ByteStream packet = new ByteStream();
		packet.Serialize((int) PacketType.OPPONENT_WANTS_REMATCH);
		SendPacket(packet.Bytes, true);

		Debugx.Log("waiting for rematch");
		
		float timer = 0f;
		while(!opponentWantsRematch && !Application.isEditor) {
			if(timer > 1f) {
				ByteStream resendPacket = new ByteStream();
				resendPacket.Serialize((int) PacketType.OPPONENT_WANTS_REMATCH);
				SendPacket(resendPacket.Bytes, true);
				timer = 0f;
			}
			yield return new WaitForSeconds(0.1f);
			timer += 0.1f;
		}

  Debugx.Log("waiting for rematch2");
		matchActive = true;
  GameManager.i.Rematch();
		opponentWantsRematch = false;
	}
	
	/// <summary>
	/// True while our request is pending and the opponent's has not arrived.
	/// </summary>
	public bool WaitingForRematch() {
		Debugx.Log(rematchReady + " " + opponentWantsRematch);
		return rematchReady && !opponentWantsRematch;
	}
	
	public void OpponentWantsRematch() {
		opponentWantsRematch = true;
		Debugx.Log(">>>>>>>>> Other player wants rematch");
	}
	
	/// <summary>
	/// The first call ends an active game as an opponent quit, clears the match flags and stops the
	/// phase coroutines. On the title scene it also shows the reason and returns to the menu.
	/// </summary>
	private void OpponentDisconnect(DisconnectReason reason) {
		if(!connected) { // one disconnect event should suffice
			return;
		}

  if(matchActive && GameManager.i.GameActive) {
   endGameReason = "opponent disconnected";
   GameManager.i.EndGame(EndGameType.OpponentQuit);
  }

		connected = false;
		matchReady = false;
		matchActive = false;

		Debugx.Log("opponent disconnected");
  StopCoroutine("WaitForMatchConnect");
  StopCoroutine("BeginMatchHelper");
  StopCoroutine("WaitForRematch");
  if(FindObjectOfType(typeof(TitleManager)) != null) {
    if(reason == DisconnectReason.OpponentLeft) {
     EtceteraAndroid.showAlert("Opponent Left", "Your opponent has left the match", "Okay");
    } else if(reason == DisconnectReason.Timeout) {
     EtceteraAndroid.showAlert("Timeout", "Connection timed out", "Okay");
    }
   SingletonScript<TitleManager>.i.ReturnToMainMenu(2.0f);
  }
  if(opponentDisconnectedEvent!=null)
   opponentDisconnectedEvent();
	}

 public Motorcycle WinnerMotorcycle() {
  // The local player wins when winnersName equals the local alias; any other name means the
  // opponent.
  if(winnersName == Alias())
   return CharacterManager.i.PlayerMotorcyclePrefab();
  else
   return CharacterManager.i.OpponentMotorcyclePrefab();
 }

 public int WinnerCharacterID() {
  if(winnersName == Alias())
   return CharacterManager.i.SelectedCharacterID;
  else
   return OpponentCharacterID;
 }
 
	void OnApplicationQuit() {
  // Leaving on quit sends DISCONNECT, so the peer sees OpponentLeft rather than waiting.
  if(matchActive)
   LeaveMatch();
	}
 
 /// <summary>
 /// Broadcasts to every participant. Every call in this class passes reliable as true.
 /// </summary>
 public static void SendPacket(byte[] bytes, bool reliable) {
	 if(reliable) {
		GPGMultiplayer.sendReliableRealtimeMessageToAll(bytes);
	 } else {
		 GPGMultiplayer.sendUnreliableRealtimeMessageToAll(bytes);
	 }
 }
}

/// <summary>
/// Orders by z at thousandth precision. For example, z values of 0.0014 and 0.0006 both round to 1
/// and compare as equal.
/// </summary>
public class PingSorter : IComparer<Vector3> {
 public int Compare(Vector3 x, Vector3 y) {
  return Mathf.RoundToInt(x.z*1000f) - Mathf.RoundToInt(y.z*1000f);
	}
}
