/*
 * Builds the highway, keeps it growing ahead of the player, and recycles pooled cars, hazards and
 * road blocks by showing them a set distance ahead of the leading motorcycle. CreateHighway runs
 * first. NewGameHelper then picks index pools on a singleplayer game or server, and
 * PreSpawnObjects instantiates them and starts the spawn coroutines for the current game type.
 * Those coroutines take a free, unreserved slot and call SpawnObject directly in singleplayer, or
 * SpawnObjectAtTime in multiplayer, which sends the request and delays it to a shared network
 * time. FixedUpdate appends segments as the player nears the highway end, and EndGame destroys the
 * pools and stops every coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SpawnManager : SingletonScript<SpawnManager> {

	/// <summary>
	/// Raised at the end of CreateHighway with the new instance, after its first segment has been
	/// shown.
	/// </summary>
	public static System.Action<Highway> highwaySpawnedEvent;

	// highway
	private Highway highway;

	// vehicles
	public Car[] botPrefabs;

	// hazards
	public Hazard[] hazardPrefabs;

	// police
	public PoliceCar policePrefab;

	// roadblocks
	public RoadBlock[] roadBlockPrefabs;
	/// <summary>
	/// One clip is picked at random each time a road block is shown by SpawnObject.
	/// </summary>
	public AudioClip[] roadblockClips;

	// helicopter
	public Helicopter helicopterPrefab;
	/// <summary>
	/// Only created in Fugitive games by NewGameHelper; EndGame destroys its GameObject.
	/// </summary>
	private Helicopter helicopter;


	/// <summary>
	/// Index of the segment last placed; SpawnNextSegment increments it before reading, so index 0
	/// is the segment shown by CreateHighway.
	/// </summary>
	private int segmentNum = 0;
	
	/// <summary>
	/// Lanes 1..laneCount are driving lanes; 0 and laneCount + 1 are the shoulders (see
	/// LaneIsShoulder). Spawn intervals are divided by laneCount * 0.5, so 2 lanes leaves them
	/// unchanged.
	/// </summary>
	public int laneCount = 2;

	// highway
	private Vector3 initialHighwayPos;
	/// <summary>
	/// CreateHighway places every new highway at this origin pose.
	/// </summary>
	private Quaternion initialHighwayRot;
	
	// transforms
	private Transform vehiclesTransform;
	private Transform backgroundTransform;
	private Transform hazardTransform;
	private Transform roadBlocksTransform;

	// spawn checks
	private List<Car> carsList = new List<Car>();
	private List<Hazard> hazardsList = new List<Hazard>();
	private List<RoadBlock> roadBlocksList = new List<RoadBlock>();
	/// <summary>
	/// Shared segment pool; the same list is used by reference in SpawnNextSegment for multiplayer
	/// arcade games.
	/// </summary>
	private List<int> segmentNumIndexList = new List<int>();
	/// <summary>
	/// FixedUpdate compares squared distances, so this is squared (525 * 525 = 275625) before the
	/// test.
	/// </summary>
	private float createSegmentDistance = 525f;
	/// <summary>
	/// Cars and road blocks appear this far ahead of the player on z; level objects also use it as
	/// the trigger radius.
	/// </summary>
	private float createCarDistance = 200f;
	/// <summary>
	/// Hazards appear this far ahead, farther than cars.
	/// </summary>
	private float createHazardDistance = 300f;



	/// <summary>
	/// X offsets indexed by lane number 0..3 when laneCount is 2, shoulders at both ends.
	/// </summary>
	private float[] positions2 = { -11f, -4f, 4f, 11f, };
	/// <summary>
	/// X offsets indexed by lane number 0..4 when laneCount is 3.
	/// </summary>
	private float[] positions3 = { -17f, -10f, 0f, 10f, 17f, };

	
	/*
	 *  SETUP
	 * 
	 */
	private void Awake() {
		// set highway regardless of whether game is active
		initialHighwayPos = Vector3.zero;
		initialHighwayRot = Quaternion.Euler(0, 0, 0);

		// setup transforms
		if (vehiclesTransform == null) {
			// Parents are created once; pooled objects are parented under them in PreSpawnObjects.
			GameObject go = new GameObject("Cars");
			vehiclesTransform = go.transform;
		}
		if (backgroundTransform == null) {
			// Backgrounds is taken from its singleton; LateUpdate moves this transform every
			// frame.
			backgroundTransform = Backgrounds.i.transform;
		}
		if (hazardTransform == null) {
			GameObject go = new GameObject("Hazards");
			hazardTransform = go.transform;
		}
		if (roadBlocksTransform == null) {
			GameObject go = new GameObject("Road Blocks");
			roadBlocksTransform = go.transform;
		}
	}



	/// <summary>
	/// True when the highway was built for a game; false for the title screen, where FixedUpdate
	/// follows the title motorcycle.
	/// </summary>
	bool gameRunning;

	/// <summary>
	/// Resets pursuit, the game flag and the segment counter, then replaces any existing highway.
	/// </summary>
	public void CreateHighway(bool forGame) {
		inPursuit = false;
		gameRunning = forGame;
		segmentNum = 0;

		// The old highway is destroyed before a new one is made, so only one exists at a time.
		if (highway != null) Destroy(highway.gameObject);
		highway = Instantiate(HighwayManager.i.CurrentHighwayPrefab, initialHighwayPos, initialHighwayRot) as Highway;

		// show highway
		if(LevelManager.i.running){
			// In a saved level the first segment comes from its name list; otherwise a straight
			// segment starts the road.
			highway.Show(LevelManager.i.savedHighway.segmentNames[0]);
		} else {
			highway.Show("Straight");
		}

		// Null check because no listener may be subscribed.
		if (highwaySpawnedEvent != null) {
			highwaySpawnedEvent(highway);
		}
	}

	/// <summary>
	/// Chooses which prefab each pool slot uses and a 100-entry segment sequence; only singleplayer
	/// or the server chooses, and in a multiplayer game the server also sends its choice.
	/// </summary>
	public void NewGameHelper() {
		// A multiplayer client skips this block, so only the helicopter part below runs there.
		if (!GameManager.i.MultiplayerGame || MultiplayerManager.i.isServer) { // server decides pool of objects to create for multiplayer, client uses for singleplayer
			List<int> carPool = new List<int>();
			List<int> hazardPool = new List<int>();
			List<int> roadBlockPool = new List<int>();
			List<int> segmentPool = new List<int>();
			// create car pool
			for (int i = 0; i < CarPoolCount; ++i) {
				// Slots cycle through the prefabs: with 4 bot prefabs, the 30 slots get
				// 0,1,2,3,0,1,...
				int carNum = i % botPrefabs.Length;
				carPool.Add(carNum);
			}
			for (int i = 0; i < HazardPoolCount; ++i) {
				int hazardNum = i % hazardPrefabs.Length;
				hazardPool.Add(hazardNum);
			}
			for (int i = 0; i < RoadBlockPoolCount; ++i) {
				int roadBlockNum = i % roadBlockPrefabs.Length;
				roadBlockPool.Add(roadBlockNum);
			}
			// create segment pool
			segmentPool.Add(0);
			// Entry 0 is always segment 0; each later entry is 0 on a coin flip, else any index
			// below SegmentCount, which can also be 0, so segment 0 comes up more than half the
			// time.
			for (int i = 1; i < 100; ++i) {
				if (Random.Range(0, 2) == 1) {
					segmentPool.Add(0);
				} else {
					segmentPool.Add(Random.Range(0, highway.SegmentCount));
				}
			}

			// pass pool to other clients
			if (GameManager.i.MultiplayerGame && MultiplayerManager.i.isServer) {
				// The packet holds the type, then 30 car, 60 hazard, 12 road block and 100 segment
				// ints in that order, with no counts, so the lengths are implied by the pool-count
				// properties and the segment loop.
				ByteStream stream = new ByteStream();
				stream.Serialize((int)PacketType.PRE_SPAWN_OBJECTS);
				foreach (var type in carPool) {
					stream.Serialize(type);
				}
				foreach (var type in hazardPool) {
					stream.Serialize(type);
				}
				foreach (var type in roadBlockPool) {
					stream.Serialize(type);
				}
				foreach (var type in segmentPool) {
					stream.Serialize(type);
				}
				Debugx.Log("sending prespawn message");
				MultiplayerManager.SendPacket(stream.Bytes, true);
			}
			// The sender builds its own pools from the same lists it sent.
			PreSpawnObjects(carPool, hazardPool, roadBlockPool, segmentPool);
		}

		// helicopter
		if (GameManager.i.GameType == GameType.Fugitive) {
			// Created on every peer, outside the server-only block.
			helicopter = Instantiate(helicopterPrefab) as Helicopter;
		}
	}

	// set up pool of objects, spawn these objects when necessary
	public void PreSpawnObjects(List<int> carIndexList, List<int> hazardIndexList, List<int> roadBlockIndexList, List<int> segmentIndexList) {
		// Clears the lists without destroying earlier objects; the new instances are added after.
		carsList.Clear();
		hazardsList.Clear();
		roadBlocksList.Clear();
		// The list is kept by reference and segmentNum restarts, so segment picks begin at entry
		// 1.
		segmentNumIndexList = segmentIndexList;
		segmentNum = 0;

		for (int i = 0; i < CarPoolCount; i++) {
			int prefabIndex = carIndexList[i];
			Car car;
			// In Fugitive, slots 0, 9, 18 and 27 become police cars and ignore their prefab index.
			if (GameManager.i.GameType == GameType.Fugitive && i % 9 == 0) {
				car = Instantiate(policePrefab) as PoliceCar;
			} else {
				car = Instantiate(botPrefabs[prefabIndex]) as Car;
			}
			// Clone names get the 7-character "(Clone)" suffix removed, so CarNumForName and
			// HazardNumForName can match them to saved prefab names.
			if (car.name.Contains("(Clone)")) {
				car.name = car.name.Remove(car.name.Length - 7);
			}
			car.transform.parent = vehiclesTransform;
			car.Setup();
			carsList.Add(car);
		}
		for (int i = 0; i < HazardPoolCount; i++) {
			int prefabIndex = hazardIndexList[i];
			Hazard hazard = Instantiate(hazardPrefabs[prefabIndex]) as Hazard;
			if (hazard.name.Contains("(Clone)")) {
				hazard.name = hazard.name.Remove(hazard.name.Length - 7);
			}
			hazard.transform.parent = hazardTransform;
			hazard.Setup();
			hazardsList.Add(hazard);
		}
		for (int i = 0; i < RoadBlockPoolCount; i++) {
			int prefabIndex = roadBlockIndexList[i];
			RoadBlock roadBlock = Instantiate(roadBlockPrefabs[prefabIndex]) as RoadBlock;
			if (roadBlock.name.Contains("(Clone)")) {
				roadBlock.name = roadBlock.name.Remove(roadBlock.name.Length - 7);
			}
			roadBlock.transform.parent = roadBlocksTransform;
			roadBlock.Setup();
			roadBlocksList.Add(roadBlock);
		}
		// Only singleplayer or the server runs spawn loops; others only spawn what
		// SpawnObjectAtTime delivers. Coroutines are started by name, and EndGame's
		// StopAllCoroutines ends them.
		if (!GameManager.i.MultiplayerGame || MultiplayerManager.i.isServer) { // singleplayer or server
			if (GameManager.i.GameType == GameType.Fugitive) {
				StartCoroutine("SpawnCarHelper");
				StartCoroutine("SpawnHazardHelper");
				StartCoroutine("SpawnRoadBlockHelper");
			} else if (GameManager.i.GameType == GameType.Arcade || GameManager.i.GameType == GameType.ArcadeMultiplayer) {
				StartCoroutine("SpawnCarHelper");
				StartCoroutine("SpawnHazardHelper");
			} else if (GameManager.i.GameType == GameType.Levels) {
				StartCoroutine("SpawnLevelObjectHelper");
			}
		}
		Debugx.Log("prespawning objects");
	}



	/// <summary>
	/// Loops forever, showing one car per pass and then waiting a speed-based interval.
	/// </summary>
	private IEnumerator SpawnCarHelper() {
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) yield return null;

		// A first singleplayer run waits 9 s, plus the 1 s below, before the first car.
		if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
			yield return new WaitForSeconds(9f);
		}
		if (GameManager.i.SingleplayerGame) {
			yield return new WaitForSeconds(1f);
		}
		for (; ; ) {
			int carNum = -1;
			int backCar = -1; // last car in HighwayScript.cars array (back of pack)
			int randomCar = 0;
			int iterations = 0;
			// Up to 200 random picks look for a free, unreserved slot. Picks that are busy are
			// tracked to remember the one furthest back on z.
			for (; iterations < 200; ++iterations) {
				// grab a random car
				randomCar = Random.Range(0, carsList.Count);
				if (!carsList[randomCar].IsAlive() && !carsList[randomCar].IsReserved()) {
					carNum = randomCar;
					break;
				}

				// backCar is only set from busy picks, so when no free slot was found it is the
				// rearmost car sampled.
				if (backCar == -1) backCar = randomCar;
				else if (carsList[randomCar].transform.position.z < carsList[backCar].transform.position.z) {
					backCar = randomCar;
				}
			}

			// no cars available
			if (carNum == -1 && GameManager.i.GameState == GameState.Playing) {
				// Only while playing is the rearmost busy car reused; otherwise this pass spawns
				// nothing.
				carNum = backCar;
				Debugx.Log("no cars available");
			}
			
			// we found a car to spawn
			if (carNum != -1) {

				// get info
				int laneNumber = GetRandomLane(true);
				float laneOffset = Car.LaneOffset();
				float secondsUntilSignal = Random.Range(0f, 5f);
				float secondsUntilLaneChange = Random.Range(0f, 1.5f);
				if (Random.Range(0, 3) == 0) { // spawn car without a signal
					// dumb to sometimes not use signal, but the way signal works with lane changes should be changed anyways
					secondsUntilSignal = 30f;
					secondsUntilLaneChange = 30f;
				}

				// Outside Fugitive, one car in six goes onto a shoulder lane instead of a driving
				// lane.
				if (GameManager.i.GameType != GameType.Fugitive && Random.Range(0, 6) == 0) {
					laneNumber = Random.Range(0, 2) == 0 ? 0 : laneCount + 1;
				}
				// spawn
				if (!GameManager.i.MultiplayerGame) {
					SpawnObject((int)SpawnType.Car, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
				} else {
					// Multiplayer spawns are scheduled 2 s ahead on network time so both peers
					// show them together.
					SpawnObjectAtTime((int)SpawnType.Car, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, NetworkTime.Time() + 2f);
				}
			}

			// wait until not spawning road block anymore
			while (spawningRoadBlock) {
				yield return null;
			}

			// wait some seconds until creating another car
			float playerSpeed = MotorcycleManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame) {
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed; // sometimes maybe herky jerky, but fine for now
			}
			// Interval falls as speed rises: at speed 142.5 InverseLerp gives 0.5, so 4.5 to 0.4
			// gives 2.45 s, randomised to 2.45–2.94 s. Below 85 it stays 4.5 s; above 200 it is
			// 0.4 s.
			float createCarsSpeed = Mathf.Lerp(4.5f, 0.4f, Mathf.InverseLerp(85, 200, playerSpeed));
			if (GameManager.i.GameType == GameType.Fugitive) {
				createCarsSpeed = Mathf.Lerp(4.5f, 0.45f, Mathf.InverseLerp(85, 200, playerSpeed));
			}
			if (GameManager.i.GameType == GameType.ArcadeMultiplayer) {
				createCarsSpeed = Mathf.Lerp(3f, 0.40f, Mathf.InverseLerp(110f, 170f, playerSpeed));
			}
			// The delay is random, up to 20% above the base.
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);

			// if there's multiple lanes, create multiple cars to each lane at a time
			createInSeconds /= (laneCount * 0.5f);
			
			yield return new WaitForSeconds(createInSeconds);
		}
	}

	/// <summary>
	/// Loops forever; each pass has a one-in-three chance of showing a hazard, then waits a
	/// speed-based interval.
	/// </summary>
	private IEnumerator SpawnHazardHelper() {
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) yield return null;

		if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
			yield return new WaitForSeconds(9f);
		}
		if (GameManager.i.SingleplayerGame) {
			yield return new WaitForSeconds(3f);
		}

		for (; ; ) {
			if (Random.Range(0, 3) == 0) {
				int iterations = 0;
				// Gives up after 200 random picks without a free, unreserved slot, and this pass
				// shows no hazard.
				while (iterations < 200) {
					// grab a random hazard
					int randomHazard = Random.Range(0, hazardsList.Count);
					if (!hazardsList[randomHazard].IsAlive() && !hazardsList[randomHazard].IsReserved()) {
						// get info
						int laneNumber = GetRandomLane(false);
						float laneOffset = 0f;

						// spawn
						if (!GameManager.i.MultiplayerGame) {
							SpawnObject((int)SpawnType.Hazard, randomHazard, laneNumber, laneOffset, 0f, 0f);
						} else {
							SpawnObjectAtTime((int)SpawnType.Hazard, randomHazard, laneNumber, laneOffset, 0f, 0f, NetworkTime.Time() + 2f);
						}
						break;
					}
					iterations++;
				}

				// else, we couldn't find a hazard, skip it
			}

			// wait until not spawning road block anymore
			while (spawningRoadBlock) {
				yield return null;
			}

			// wait some seconds until creating another hazard
			float playerSpeed = MotorcycleManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame) {
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed; // sometimes maybe herky jerky, but fine for now
			}
			// At speed 85 or less the base is 2 s; at 200 or more it is 0.8 s. In multiplayer
			// arcade the top speed bound is 160 and the floor is 0.7 s.
			float createHazardsSpeed = Mathf.Lerp(2f, 0.8f, Mathf.InverseLerp(85, 200, playerSpeed));
			if (GameManager.i.GameType == GameType.ArcadeMultiplayer) {
				createHazardsSpeed = Mathf.Lerp(2.0f, 0.7f, Mathf.InverseLerp(85, 160f, playerSpeed));
			}
			float createInSeconds = Random.Range(createHazardsSpeed, createHazardsSpeed * 1.2f);

			// if there's multiple lanes, create multiple cars to each lane at a time
			createInSeconds /= (laneCount * 0.5f);

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	/// <summary>
	/// Same car selection as SpawnCarHelper, with a fixed 3 s start delay, longer signal times,
	/// shorter lane-change times and a shorter 2 s to 0.4 s interval.
	/// </summary>
	private IEnumerator SpawnPoliceHelper() {
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) yield return null;

		if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
			yield return new WaitForSeconds(9f);
		}
		// Applies in every mode, after the optional 9 s first-run wait.
		yield return new WaitForSeconds(3f);

		for (; ; ) {
			int carNum = -1;
			int backCar = -1; // last car in HighwayScript.cars array (back of pack)
			int iterations = 0;
			// If every pick is busy, backCar ends as the rearmost sampled car, reused below only
			// while playing.
			for (; iterations < 200; ++iterations) {
				// grab a random car
				int randomCar = Random.Range(0, carsList.Count);
				if (!carsList[randomCar].IsAlive() && !carsList[randomCar].IsReserved()) {
					carNum = randomCar;
					break;
				}

				if (backCar == -1) backCar = randomCar;
				else if (carsList[randomCar].transform.position.z < carsList[backCar].transform.position.z) {
					backCar = randomCar;
				}
			}

			// no cars available
			if (carNum == -1 && GameManager.i.GameState == GameState.Playing) {
				carNum = backCar;
				Debugx.Log("no cars available");
			}

			// we found a car to spawn
			if (carNum != -1) {
				
				// get info
				int laneNumber = GetRandomLane(true);
				float laneOffset = Car.LaneOffset();
				float secondsUntilSignal = Random.Range(0f, 8f);
				float secondsUntilLaneChange = Random.Range(0f, 0.6f);

				// spawn
				if (!GameManager.i.MultiplayerGame) {
					SpawnObject((int)SpawnType.Car, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
				} else {
					SpawnObjectAtTime((int)SpawnType.Car, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, NetworkTime.Time() + 2f);
				}
			}
			
			// wait until not spawning road block anymore
			while (spawningRoadBlock) {
				yield return null;
			}

			// wait some seconds until creating another car
			float playerSpeed = MotorcycleManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame) {
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed; // sometimes maybe herky jerky, but fine for now
			}
			float createCarsSpeed = Mathf.Lerp(2f, 0.4f, Mathf.InverseLerp(85, 200, playerSpeed));
			float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed * 1.2f);

			// if there's multiple lanes, create multiple cars to each lane at a time
			createInSeconds /= (laneCount * 0.5f);

			yield return new WaitForSeconds(createInSeconds);
		}
	}


	/// <summary>
	/// Set by SpawnRoadBlockHelper while it waits to place a road block; the car, hazard and police
	/// loops hold their next wait until it clears.
	/// </summary>
	bool spawningRoadBlock = false;
	/// <summary>
	/// Recounted each FixedUpdate from enabled road blocks; DistanceToNextRoadBlock returns -100
	/// when it is zero.
	/// </summary>
	int roadblocksActive = 0;

	/// <summary>
	/// Cleared by CreateHighway and set by EmergencyVehicleIncoming.
	/// </summary>
	public bool inPursuit = false;

	/// <summary>
	/// Each pass holds other spawns during a speed-based warning window, places a road block, then
	/// waits a long interval.
	/// </summary>
	private IEnumerator SpawnRoadBlockHelper() {
		while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) yield return null;

		if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
			yield return new WaitForSeconds(5f);
		}
		yield return new WaitForSeconds(10f);

		for (; ; ) {

			// wait some seconds until creating another road block
			float playerSpeed = MotorcycleManager.i.Player.Speed;
			if (GameManager.i.MultiplayerGame) {
				playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed; // sometimes maybe herky jerky, but fine for now
			}
			// While this is true the other loops stop after their current spawn: at speed 85 the
			// window is 8 s, at 200 it is 1.5 s.
			spawningRoadBlock = true;
			float waitTime = Mathf.Lerp(8.0f, 1.5f, Mathf.InverseLerp(85, 200, playerSpeed));
			
			yield return new WaitForSeconds(waitTime);
			spawningRoadBlock = false;


			int iterations = 0;
			// Tries up to 200 random slots; if none is free and unreserved, no road block is
			// placed this pass.
			while (iterations < 200) {
				// grab a random road block
				int randomRoadblock = Random.Range(0, roadBlocksList.Count);
				if (!roadBlocksList[randomRoadblock].IsAlive() && !roadBlocksList[randomRoadblock].IsReserved()) {
					
					// get info
					int laneNumber = GetRandomLane(false);
					float laneOffset = 0f;
					
					// spawn
					if (!GameManager.i.MultiplayerGame) {
						SpawnObject((int)SpawnType.RoadBlock, randomRoadblock, laneNumber, laneOffset, 0f, 0f);
					} else {
						SpawnObjectAtTime((int)SpawnType.RoadBlock, randomRoadblock, laneNumber, laneOffset, 0f, 0f, NetworkTime.Time() + 2f);
					}
					break;
				}

				// else, we couldn't find a road block, run loop again

				iterations++;
			}

			
			// wait some seconds until creating another road block
			float createRoadBlocksSpeed = Mathf.Lerp(30f, 20f, Mathf.InverseLerp(85, 200, playerSpeed));
			// The gap shrinks from 30 s at speed 85 to 20 s at 200; at 200 with two lanes the
			// delay is 20–24 s.
			float createInSeconds = Random.Range(createRoadBlocksSpeed, createRoadBlocksSpeed * 1.2f);

			// if there's multiple lanes, create multiple cars to each lane at a time
			createInSeconds /= (laneCount * 0.5f);

			yield return new WaitForSeconds(createInSeconds);
		}
	}

	/// <summary>
	/// Level mode: every frame, shows saved cars and hazards once the player comes near their
	/// stored positions, and removes each from its list so it is handled only once.
	/// </summary>
	private IEnumerator SpawnLevelObjectHelper() {
		while (MotorcycleManager.i.Player == null) yield return null;

		Motorcycle baseMotorcycle = MotorcycleManager.i.Player;

		// The saved lists are copied, so removals here don't change LevelManager's data.
		List<SerCar> carSpawnList = new List<SerCar>(LevelManager.i.savedCars);
		List<SerHazard> hazardSpawnList = new List<SerHazard>(LevelManager.i.savedHazards);

		while (true) {
			Vector3 playerPos = baseMotorcycle.transform.position;
			if (GameManager.i.GameState == GameState.Crashing && baseMotorcycle.RiderRagdoll != null) {
				// in level, if we crash, go off the rider's position
				playerPos = baseMotorcycle.RiderRagdoll.body.transform.position;
			}

			// object in range, spawn and remove from list
			List<SerCar> carsInRange = carSpawnList.FindAll(c => (c.startPos.getVector3() - playerPos).sqrMagnitude < createCarDistance * createCarDistance);
			// The range test uses squared distance: a car triggers when its start point is within
			// 200 units of the player.
			foreach (var car in carsInRange) {
				int carNum = CarNumForName(car.prefabName);
				if (carNum != -1) {
					// The car appears 200 units ahead of the player at x 0; lane and offset come
					// from the saved data, not from startPos.
					Vector3 position = new Vector3(0f, highway.RoadHeight(), playerPos.z + createCarDistance);
					carsList[carNum].Show(position, car.laneNumber, car.laneOffset, car.secondsUntilSignal, car.secondsUntilLaneChange);
				}
				// Removed even when no matching free slot was found, so that car is skipped for
				// the rest of the level.
				carSpawnList.Remove(car);
			}


			// Hazards trigger within 300 units and keep their saved x, placed 300 ahead of the
			// player on z.
			List<SerHazard> hazardInRange = hazardSpawnList.FindAll(c => (c.position.getVector3() - playerPos).sqrMagnitude < createHazardDistance * createHazardDistance);
			foreach (var hazard in hazardInRange) {
				int hazardNum = HazardNumForName(hazard.prefabName);
				if (hazardNum != -1) {
					Vector3 position = new Vector3(hazard.position.getVector3().x, highway.RoadHeight(), playerPos.z + createHazardDistance);
					hazardsList[hazardNum].Show(position);
				}
				hazardSpawnList.Remove(hazard);
			}
			yield return null;
		}

	}

	/// <summary>
	/// Shows pooled object index of the given type ahead of the player. Out-of-range indices, or a
	/// multiplayer game that isn't active, return without showing anything.
	/// </summary>
	public void SpawnObject(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange) {
		if (GameManager.i.MultiplayerGame && !GameManager.i.GameActive) return;

		if (type == (int)SpawnType.Car && index >= carsList.Count) return;
		else if (type == (int)SpawnType.Hazard && index >= hazardsList.Count) return;
		else if (type == (int)SpawnType.RoadBlock && index >= roadBlocksList.Count) return;
		
		// In multiplayer, objects are placed ahead of whichever motorcycle is further along z, so
		// the leader doesn't outrun them.
		Motorcycle playerMotorcycle = MotorcycleManager.i.Player;
		if (GameManager.i.MultiplayerGame) {
			if (MotorcycleManager.i.Opponent.transform.position.z > MotorcycleManager.i.Player.transform.position.z) {
				playerMotorcycle = MotorcycleManager.i.Opponent;
			}
		}
		// While crashing, the ragdoll's z is used so objects keep appearing ahead of the rider's
		// body.
		float playerZ = playerMotorcycle.transform.position.z;
		if (GameManager.i.GameState == GameState.Crashing && playerMotorcycle.RiderRagdoll != null) {
			playerZ = playerMotorcycle.RiderRagdoll.body.transform.position.z;
		}

		if (type == (int)SpawnType.Car) {
			// Car x stays 0; its lane number and offset are passed to Show.
			Vector3 position = new Vector3(0f, highway.RoadHeight(), playerZ + createCarDistance);
			carsList[index].Show(position, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
		} else if (type == (int)SpawnType.Hazard) {
			// Hazard x comes from the lane table, so laneCount must be 2 or 3 for a real position.
			Vector3 position = new Vector3(LaneNumberToPosition(laneNumber), highway.RoadHeight(), playerZ + createHazardDistance);
			hazardsList[index].Show(position);
		} else if (type == (int)SpawnType.RoadBlock) {
			// Road blocks use y 0 and the car distance, so they appear 200 ahead, nearer than
			// hazards.
			Vector3 position = new Vector3(0f, 0f, playerZ + createCarDistance);
			roadBlocksList[index].Show(position);

			// Play roadblock warning
			SingletonScript<AudioManager>.i.PlayClip(roadblockClips[Random.Range(0,roadblockClips.Length)], 1f, 1f);
		}
	}

	// time is when we should spawn the object
	public void SpawnObjectAtTime(int type,	int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time, bool remote = false) {
		// Local calls send the spawn to the other peer, whose handling passes remote true so it
		// isn't sent back; fields are written in parameter order after the packet type.
		if (!remote) {
			ByteStream stream = new ByteStream();
			stream.Serialize((int)PacketType.SPAWN_OBJECT);
			stream.Serialize(type);
			stream.Serialize(index);
			stream.Serialize(laneNumber);
			stream.Serialize(laneOffset);
			stream.Serialize(secondsUntilSignal);
			stream.Serialize(secondsUntilLaneChange);
			stream.Serialize(time);
			MultiplayerManager.SendPacket(stream.Bytes, true);
		}

		// Both peers wait for the same network time before showing the object.
		StartCoroutine(SpawnObjectAtTimeHelper(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, time));
	}

	/// <summary>
	/// Reserves the slot at once so the random pickers skip it, then waits for the network time and
	/// calls SpawnObject.
	/// </summary>
	private IEnumerator SpawnObjectAtTimeHelper(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time) {
		float waitTime = 0f;
		// Logs and stops for an index beyond the local pool, as can happen when the two peers'
		// pools differ.
		if (type == (int)SpawnType.Car && index >= carsList.Count) Debug.Log("car index too large: " + index);
		else if (type == (int)SpawnType.Hazard && index >= hazardsList.Count) Debug.Log("hazard index too large: " + index);
		else if (type == (int)SpawnType.RoadBlock && index >= roadBlocksList.Count) Debug.Log("roadblock index too large: " + index);

		if (type == (int)SpawnType.Car && index >= carsList.Count) yield break;
		else if (type == (int)SpawnType.Hazard && index >= hazardsList.Count) yield break;
		else if (type == (int)SpawnType.RoadBlock && index >= roadBlocksList.Count) yield break;

		// Reserving happens before the wait, so the slot is held for the whole delay.
		if (type == (int)SpawnType.Car) carsList[index].Reserve();
		else if (type == (int)SpawnType.Hazard) hazardsList[index].Reserve();
		else if (type == (int)SpawnType.RoadBlock) roadBlocksList[index].Reserve();

		// Counts frame time; once more than 5 s has passed while the match is active, it returns
		// without spawning.
		while (NetworkTime.Time() < time) {
			if (waitTime > 5f && MultiplayerManager.i.MatchActive) {
				Debug.Log("wait time too long, bailing on spawn: " + type);
				yield break;
			}
			waitTime += Time.deltaTime;
			yield return null;
		}
		
		SpawnObject(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
	}


	/// <summary>
	/// Picks the name of the next segment for the current mode and asks the highway to add it.
	/// </summary>
	private void SpawnNextSegment() {
		if (gameRunning) {
			if (GameManager.i.GameType == GameType.Levels) {
				string segmentName = "Straight";
				segmentNum++;
				// In levels, when the saved names run out, the game ends with FinishedLevels and a
				// straight segment is still added.
				if (segmentNum < LevelManager.i.savedHighway.segmentNames.Count) {
					segmentName = LevelManager.i.savedHighway.segmentNames[segmentNum];
				} else {
					GameManager.i.EndGame(EndGameType.FinishedLevels);
				}
				highway.SpawnSegment(segmentName);
			} else if (GameManager.i.GameType == GameType.ArcadeMultiplayer) {
				string segmentName = "Straight";
				segmentNum++;
				// Uses the shared pool so server and client build the same road; after the 100
				// entries every segment is straight.
				if (segmentNum < segmentNumIndexList.Count) {
					segmentName = highway.SegmentNameForInt(segmentNumIndexList[segmentNum]);
				}
				highway.SpawnSegment(segmentName);
			} else {
				// Other modes and the title screen pass string.Empty instead of a name.
				highway.SpawnSegment(string.Empty);
			}
		} else {
			highway.SpawnSegment(string.Empty);
		}
	}



	/// <summary>
	/// Keeps the background 400 units ahead of the camera on z; x and y are left as they are.
	/// </summary>
	private void LateUpdate() {
		// place backgrounds in front of the camera
		Vector3 bgPos = backgroundTransform.position;
		bgPos.z = GameCamera.i.CameraTransform.position.z + 400f;
		backgroundTransform.position = bgPos;
	}

	/// <summary>
	/// Counts enabled road blocks, then adds at most one segment per physics step when the highway
	/// end is within 525 units of the player or the title motorcycle.
	/// </summary>
	private void FixedUpdate () {
		/*
		 *  SPAWN SEGMENT
		 */
		if (highway == null) return;

		// check if roadblock is active
		roadblocksActive = 0;
		// Counts enabled components, not those that are merely pooled.
		for (int i = 0; i < roadBlocksList.Count; ++i) {
			if (roadBlocksList[i].enabled) roadblocksActive++;
		}

		// spawn next segment if neccesary
		if (gameRunning && MotorcycleManager.i.Player != null) {
			// we're in game, go off player position
			Transform playerTransform = MotorcycleManager.i.Player.transform;
			// Squared distances avoid a square root; the end must be within 525 units.
			if ((highway.EndTransform().position - playerTransform.position).sqrMagnitude < createSegmentDistance * createSegmentDistance * 1) { 
				SpawnNextSegment();
			}
		} else if(!gameRunning){
			// we're not in game yet, go off motorcycle position in TitleScreen
			Transform motorTransform = TitleManager.i.motorcycleTransform;
			if ((highway.EndTransform().position - motorTransform.position).sqrMagnitude < createSegmentDistance * createSegmentDistance * 1) {
				SpawnNextSegment();
			}
		}

	}

	/// <summary>
	/// Tells every pooled car a pursuit is coming, then marks the pursuit as started.
	/// </summary>
	public void EmergencyVehicleIncoming() {
		// loop through and change cars as needed
		for (int i = 0; i < carsList.Count; ++i) {
			carsList[i].EmergencyVehicleIncoming();
		}
		inPursuit = true;
	}

	/// <summary>
	/// Destroys the pooled components and clears the lists, then stops every coroutine, including
	/// the spawn loops and pending SpawnObjectAtTimeHelper calls.
	/// </summary>
	public void EndGame() {
		// destroy cars, hazards, & road blocks that are still active in script
		for (int i = 0; i < carsList.Count; ++i) {
			Destroy(carsList[i]);
		}
		for (int i = 0; i < hazardsList.Count; ++i) {
			Destroy(hazardsList[i]);
		}
		for (int i = 0; i < roadBlocksList.Count; ++i) {
			Destroy(roadBlocksList[i]);
		}

		carsList.Clear();
		hazardsList.Clear();
		roadBlocksList.Clear();

		// destroy helicopter
		if (helicopter != null) {
			Destroy(helicopter.gameObject);
		}

		// quit creating ambitent highway stuff
		StopAllCoroutines();
		// Reset because stopping SpawnRoadBlockHelper mid-wait would leave the flag set.
		spawningRoadBlock = false;
	}

	/// <summary>
	/// Fixed pool sizes; NewGameHelper's packet and PreSpawnObjects' loops both depend on them.
	/// </summary>
	public int CarPoolCount { get { return 30; } }
	public int HazardPoolCount { get { return 60; } }
	public int RoadBlockPoolCount { get { return 12; } }

	public Highway Highway { get { return highway; } }
	public Helicopter Helicopter { get { return helicopter; } }

	/// <summary>
	/// Returns the live lists, so callers see later spawns and clears.
	/// </summary>
	public List<Car> CarsList { get { return carsList; } }
	public List<Hazard> HazardsList { get { return hazardsList; } }
	public List<RoadBlock> RoadBlocksList { get { return roadBlocksList; } }

	// function to find car prefab based on its name
	private int CarNumForName(string name) {
		// Returns the first instance with this name that is neither alive nor reserved, or -1
		// after logging when none matches.
		for (int i = 0; i < carsList.Count; ++i) {
			if (carsList[i].name == name && !carsList[i].IsAlive() && !carsList[i].IsReserved()) {
				return i;
			}
		}
		Debug.Log("no car prefab named: " + name + " found or available");
		return -1;
	}

	// function to find hazard prefab based on its name
	private int HazardNumForName(string name) {
		// Same lookup as CarNumForName for hazards.
		for (int i = 0; i < hazardsList.Count; ++i) {
			if (hazardsList[i].name == name && !hazardsList[i].IsAlive() && !hazardsList[i].IsReserved()) {
				return i;
			}
		}
		Debug.Log("no hazard prefab named: " + name + " found or available");
		return -1;
	}

	private List<RoadBlock> roadBlocksAhead;

	/// <summary>
	/// Returns the z gap from zPos to the nearest road block at or ahead of it, or -100 when none
	/// are active or none are ahead.
	/// </summary>
	public float DistanceToNextRoadBlock(float zPos) {
		// find road blocks that we haven't passed yet
		if (roadblocksActive == 0) return -100f;

		// Works on a copy so the pool order is not changed, and filters by position only.
		roadBlocksAhead = new List<RoadBlock>(roadBlocksList);
		roadBlocksAhead.RemoveAll(a => a.transform.position.z < zPos);
		
		// Sorted by z ascending, so index 0 is the nearest one ahead.
		roadBlocksAhead.Sort(delegate(RoadBlock a, RoadBlock b) {
			return a.transform.position.z.CompareTo(b.transform.position.z);
		});

		if (roadBlocksAhead.Count > 0) {
			return roadBlocksAhead[0].transform.position.z - zPos;
		}

		return -100f;
	}

	/// <summary>
	/// Cars get a driving lane 1..laneCount, since Random.Range's int upper bound is exclusive.
	/// Anything else gets a shoulder, 0 or laneCount + 1.
	/// </summary>
	public int GetRandomLane(bool forCar) {
		int laneNumber = 0;
		if (forCar) {
			// cars spawn only in actual lanes
			laneNumber = Random.Range(1, (laneCount + 1));
		} else {
			// hazards & road blocks only spawn in the very near left or very near right lanes
			laneNumber = Random.Range(0, 2) == 0 ? 0 : laneCount + 1;
		}
		return laneNumber;
	}

	/// <summary>
	/// Maps a lane index to x through the table for laneCount; other lane counts return -1.
	/// </summary>
	public float LaneNumberToPosition( int lane ) {
		if (laneCount == 2) {
			return positions2[lane];
		} else if (laneCount == 3) {
			return positions3[lane];
		} else {
			return -1;
		}
	}

	/// <summary>
	/// Shoulders are the lanes just outside 1..laneCount.
	/// </summary>
	public bool LaneIsShoulder(int laneNumber) {
		return (laneNumber == 0 || laneNumber == (laneCount + 1));
	}

	/// <summary>
	/// Picks a random neighbour lane and takes the other side if that one is a shoulder. With
	/// laneCount 2, lane 2 and dir +1 gives shoulder 3, so 1 is returned.
	/// </summary>
	public int ClosestAvailableLane(int laneNumber) {
		int dir = Random.Range(0, 2) == 0 ? 1 : -1;
		if (LaneIsShoulder(laneNumber + dir)) {
			return laneNumber - dir;
		} else {
			return laneNumber + dir;
		}
	}

	/// <summary>
	/// Dropping the reference makes FixedUpdate return early until CreateHighway builds a new
	/// highway, and CreateHighway won't try to destroy the old one.
	/// </summary>
	void OnLevelWasLoaded() {
		highway = null;
	}
}
