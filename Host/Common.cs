// Scene parts several scenes share: the rider roster (Character assets with their bike, ragdoll and
// end-game prefabs, textures and voices in Resources) and the managers each scene's flow calls.
// Assets and prefabs are built once a process; Resources are registered again after an engine reset.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public static partial class Common
	{
		/// <summary>The riders' ids, in roster order; 1000 is the one a first start selects.</summary>
		public static readonly int[] RiderIds = { 1000, 1001, 1002, 1003 };
		/// <summary>Riders every player owns from the start.</summary>
		public static readonly int[] DefaultRiders = { 1000, 1001 };

		static Character[] roster;
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<int, Motorcycle> bikes = new Dictionary<int, Motorcycle>();
		static readonly Dictionary<int, EndGameMotorcycle> endGameBikes = new Dictionary<int, EndGameMotorcycle>();
		static FloatingText floatingTextPrefab;
		static UIText floatingNamePrefab;

		/// <summary>The roster (rider i costs i * 1000 caps, has two outfits and two bike skins), with its
		/// Resources registered: Characters/Outfits|Skins/NAME, Characters/Ragdolls/Ragdoll ID,
		/// Characters/Audio/ID (a CharacterVO) and Characters/End Game/ID (a texture).</summary>
		public static Character[] Roster()
		{
			if (roster == null)
				roster = RiderIds.Select((id, i) =>
				{
					var c = ScriptableObject.CreateInstance<Character>();
					c.name = "Rider " + id;
					c.id = id;
					c.cost = i * 1000;
					c.iconTexture = Build.Tex("Icon " + id);
					c.bodyTextures = new[] { "Outfit " + id + "-1", "Outfit " + id + "-2" };
					c.bikeTextures = new[] { "Skin " + id + "-1", "Skin " + id + "-2" };
					foreach (string n in c.bodyTextures) assets["Characters/Outfits/" + n] = Build.Tex(n);
					foreach (string n in c.bikeTextures) assets["Characters/Skins/" + n] = Build.Tex(n);
					assets["Characters/End Game/" + id] = Build.Tex("End Game " + id);
					assets["Characters/Ragdolls/Ragdoll " + id] = RagdollPrefab(id);
					assets["Characters/Audio/" + id] = Voice(id);
					c.prefab = MotorcyclePrefab(id);
					return c;
				}).ToArray();
			foreach (var a in assets) Runtime.RegisterResource(a.Key, a.Value);
			return roster;
		}

		/// <summary>A CharacterManager on a new object under PARENT, holding the roster, two
		/// categories, the default riders and the end-game bikes.</summary>
		public static CharacterManager CharacterManager(Transform parent)
		{
			Character[] riders = Roster();
			return Build.Add<CharacterManager>(Build.Obj("CharacterManager", parent), m =>
			{
				m.characters = riders;
				m.defaultCharacters = DefaultRiders;
				m.categories = new[]
				{
					new CharacterManager.Category { name = "- Riders -", ids = RiderIds.Take(2).ToArray() },
					new CharacterManager.Category { name = "- Legends -", ids = RiderIds.Skip(2).ToArray() },
				};
				m.endGameCharacters = RiderIds.Select(EndGamePrefab).ToArray();
			});
		}

		/// <summary>The managers every scene's flow calls: DeviceManager (made only when none survived a
		/// load, since it keeps itself), AudioManager, and Fader with its black quad (hidden).</summary>
		public static Fader Managers(Transform parent = null)
		{
			if (Object.FindObjectOfType<DeviceManager>() == null) Build.Add<DeviceManager>(Build.Obj("DeviceManager"));
			Build.Add<AudioManager>(Build.Obj("AudioManager", parent));
			GameObject fader = Build.Obj("Fader", parent);
			MeshRenderer quad = Build.Renderer(Build.Obj("Quad", fader.transform, new Vector3(0f, 0f, 1f)));
			quad.enabled = false;
			return Build.Add<Fader>(fader, f => f.quad = quad);
		}

		/// <summary>A camera tagged "MainCamera" (Camera.main) at POSITION.</summary>
		public static Camera MainCamera(Vector3 position, bool orthographic = false)
		{
			GameObject g = Build.Obj("Main Camera", null, tag: "MainCamera");
			g.transform.position = position;
			return Build.Add<Camera>(g, c => c.orthographic = orthographic);
		}

		/// <summary>The riders' voice banks (VOManager loads them from Characters/Audio/ID).</summary>
		public static VOManager VOManager(Transform parent) { return Build.Add<VOManager>(Build.Obj("VOManager", parent)); }

		/// <summary>RagdollManager with its crash sounds (six ground hits) and bone material.</summary>
		public static RagdollManager RagdollManager(Transform parent)
		{
			return Build.Add<RagdollManager>(Build.Obj("RagdollManager", parent), m =>
			{
				m.hitClips = Build.Clips("Hit", 6, 0.5f);
				m.boneBreakClip = Build.Clip("Bone Break", 0.5f);
				m.slidingClip = Build.Clip("Sliding", 2f);
				m.carHitClips = Build.Clips("Car Hit", 2, 0.5f);
				m.constructionHitClips = Build.Clips("Construction Hit", 2, 0.5f);
				m.boneMaterial = new Material(Shader.Find("Diffuse")) { name = "Bone" };
			});
		}

		/// <summary>MusicManager with its AudioSource, the title clip and a track for every rider.</summary>
		public static MusicManager MusicManager(Transform parent)
		{
			GameObject g = Build.Obj("MusicManager", parent);
			Build.Add<AudioSource>(g, s => { s.playOnAwake = false; s.loop = true; });
			return Build.Add<MusicManager>(g, m =>
			{
				m.titleClip = Build.Clip("Title Music", 60f);
				m.tracks = RiderIds.Select(id => new CharacterTrack { characterID = id, musicTrack = Build.Clip("Music " + id, 60f) }).ToArray();
			});
		}

		/// <summary>MotorcycleManager with its boost sounds, hit crumbs and floating text prefabs, which
		/// every Motorcycle needs in Awake and Start.</summary>
		public static MotorcycleManager MotorcycleManager(Transform parent)
		{
			if (floatingTextPrefab == null)
			{
				GameObject t = Runtime.Prefab("Floating Text");
				UIText text = Build.Text(Build.Obj("Text", t.transform));
				MeshRenderer cap = Build.Renderer(Build.Obj("Gas Cap", t.transform));
				floatingTextPrefab = Build.Add<FloatingText>(t, f => { f.textMesh = text; f.gasCapRenderer = cap; f.originalColor = Color.white; });
				floatingNamePrefab = Build.Text(Runtime.Prefab("Floating Name"));
			}
			return Build.Add<MotorcycleManager>(Build.Obj("MotorcycleManager", parent), m =>
			{
				m.boostStartClip = Build.Clip("Boost Start");
				m.boostClip = Build.Clip("Boost", 2f);
				m.boostEndClip = Build.Clip("Boost End");
				m.carHitCrumbs = new[] { Crumb("Car Hit 1"), Crumb("Car Hit 2") };
				m.constructionHitCrumbs = new[] { Crumb("Construction Hit 1"), Crumb("Construction Hit 2") };
				m.floatingTextPrefab = floatingTextPrefab;
				m.floatingNamePrefab = floatingNamePrefab;
			});
		}

		/// <summary>A sound crumb with a blank clip.</summary>
		public static AudioCrumb Crumb(string name, float seconds = 1f) { return new AudioCrumb { clip = Build.Clip(name, seconds) }; }

		/// <summary>Rider ID's bike prefab (Character.prefab): the parts Motorcycle and MotorcycleAnimation
		/// find in Awake and Start (meshes, views, colliders, lights, animation clips, engine sound).</summary>
		public static Motorcycle MotorcyclePrefab(int id)
		{
			if (bikes.TryGetValue(id, out Motorcycle cached)) return cached;
			GameObject g = Runtime.Prefab("Motorcycle " + id);
			// Motorcycle sets velocity to speed * deltaTime * mass: 30 makes speed 115 about 69 units a second.
			Build.Add<Rigidbody>(g, r => { r.mass = 30f; r.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation; });
			Build.Add<AudioSource>(g, s => { s.loop = true; s.playOnAwake = false; });
			GameObject mesh = Build.Obj("Mesh", g.transform);
			Build.Anim(mesh, 1f, "drive-loop", "drive-act-1", "drive-act-2", "whellie", "drive-left", "drive-right");
			GameObject bike = Build.Obj("Bike", mesh.transform), rider = Build.Obj("Rider", mesh.transform, new Vector3(0f, 0.8f, 0f));
			Build.Renderer(bike);
			Build.Renderer(rider);
			GameObject views = Build.Obj("Views", g.transform);
			views.transform.localRotation = Quaternion.Euler(0f, 180f, 0f); // the bike drives along -forward; the views look ahead
			GameObject crashColliders = Build.Obj("Crash Colliders", g.transform);
			Build.Box(Build.Obj("Body", crashColliders.transform, 9), new Vector3(0.6f, 1.5f, 2f)).center = new Vector3(0f, 0.8f, 0f);
			Build.Box(Build.Obj("Crash Collider", g.transform, 9), new Vector3(0.6f, 1.5f, 2f)).center = new Vector3(0f, 0.8f, 0f);
			GameObject score = Build.Obj("Score Collider", g.transform, 11); // Scorable counts a pass when layer 11 leaves
			Build.Box(score, new Vector3(6f, 2f, 2f), true).center = new Vector3(0f, 1f, 0f);
			GameObject lights = Build.Obj("Rear Lights", g.transform, new Vector3(0f, 0.6f, 1f));
			Build.Renderer(Build.Obj("Rear Light", lights.transform));
			GameObject headlight = Build.Obj("Headlight", g.transform, new Vector3(0f, 0.8f, -1f));
			Build.Add<Projector>(headlight);
			Build.Add<MotorcycleAnimation>(g);
			var m = Build.Add<Motorcycle>(g, c =>
			{
				c.characterID = id;
				c.mesh = mesh.transform;
				c.rider = rider;
				c.riderMesh = rider;
				c.bikeMesh = bike;
				c.shadowRenderer = Build.Renderer(Build.Obj("Shadow", g.transform));
				c.firstPersonViewTransform = Build.Obj("First Person View", views.transform, new Vector3(0f, 1.4f, 0.3f)).transform;
				c.thirdPersonViewTransform = Build.Obj("Third Person View", views.transform, new Vector3(0f, 2.5f, -6f)).transform;
				c.frontTireTransform = Build.Obj("Front Tire", bike.transform, new Vector3(0f, 0.3f, -0.8f)).transform;
				c.rearTireTransform = Build.Obj("Rear Tire", bike.transform, new Vector3(0f, 0.3f, 0.8f)).transform;
				c.headlightTransform = headlight.transform;
				c.crashCollidersGO = crashColliders;
				c.crashParticlesPrefab = CrashParticlesPrefab();
				c.scoreCollider = score.AddComponent<ScoreCollider>();
				c.floatingTextTrans = Build.Obj("Floating Text", g.transform, new Vector3(0f, 2.5f, 0f)).transform;
				c.rearLight = lights.AddComponent<RearLights>();
				c.flameEmitters = new ParticleEmitter[0];
				c.engineLoopClip = Build.Clip("Engine Loop " + id, 2f);
				c.engineScoreCrumb = Crumb("Engine Score");
				c.engineRevCrumb = Crumb("Engine Rev");
			});
			return bikes[id] = m;
		}

		/// <summary>The crash's burst of particles, gone when its clip ends (AutoDestroy).</summary>
		static GameObject CrashParticlesPrefab()
		{
			GameObject g = Runtime.Prefab("Crash Particles");
			g.AddComponent<ParticleEmitter>();
			Build.Anim(g, 2f, "Burst").clip = g.GetComponent<Animation>()["Burst"].clip;
			g.AddComponent<AutoDestroy>();
			return g;
		}

		/// <summary>Rider ID's crash ragdoll: a kinematic root body with the fall animation, the body
		/// mesh, and kinematic bones (RagdollJoints) under a pelvis that carries the RagdollBody.</summary>
		static GameObject RagdollPrefab(int id)
		{
			GameObject g = Runtime.Prefab("Ragdoll " + id);
			Rigidbody root = Build.Add<Rigidbody>(g, r => r.isKinematic = true);
			Build.Anim(g, 1f, "Fall1");
			MeshRenderer body = Build.Renderer(Build.Obj("Body", g.transform));
			Transform pelvis = Bone(g.transform, "Pelvis", 5000, false, new Vector3(0f, 1f, 0f));
			Transform spine = Bone(pelvis, "Spine", 20000, true, new Vector3(0f, 0.3f, 0f));
			Bone(spine, "Skull", 40000, true, new Vector3(0f, 0.4f, 0f));
			Bone(spine, "Left Arm", 8000, true, new Vector3(-0.3f, 0.2f, 0f));
			Bone(spine, "Right Arm", 8000, true, new Vector3(0.3f, 0.2f, 0f));
			Bone(pelvis, "Left Leg", 10000, true, new Vector3(-0.15f, -0.5f, 0f));
			Bone(pelvis, "Right Leg", 10000, true, new Vector3(0.15f, -0.5f, 0f));
			var ragdoll = Build.Add<Ragdoll>(g, r =>
			{
				r.characterID = id;
				r.bodyRenderer = body;
				r.bipedTransform = pelvis;
				r.body = pelvis.GetComponent<Rigidbody>();
				r.rootRigidbody = root;
				r.randomTorqueRBs = new[] { spine.GetComponent<Rigidbody>() };
			});
			Build.Add<RagdollBody>(pelvis.gameObject, b => b.parent = ragdoll);
			return g;
		}

		static Transform Bone(Transform parent, string name, int cost, bool hasParent, Vector3 localPosition)
		{
			GameObject b = Build.Obj(name, parent, localPosition);
			Build.Add<Rigidbody>(b, r => r.isKinematic = true);
			Build.Box(b, new Vector3(0.25f, 0.3f, 0.25f));
			Build.Add<RagdollJoint>(b, j => { j.boneName = name; j.brokenCost = cost; j.hasParent = hasParent; });
			return b.transform;
		}

		/// <summary>Rider ID's voice bank: two blank clips in every list.</summary>
		static CharacterVO Voice(int id)
		{
			var vo = ScriptableObject.CreateInstance<CharacterVO>();
			vo.name = "Voice " + id;
			vo.id = id;
			for (int i = 0; i < CharacterVO.CollectionPaths.Length; i++)
				vo.SetAudio(i, Build.Clips("VO " + id + " " + CharacterVO.CollectionPaths[i].TrimEnd('/'), 2));
			vo.customizeCrumbs = Build.Clips("VO " + id + " Customize", 2);
			return vo;
		}

		/// <summary>Rider ID's end-screen bike: its renderers, stop sound and the four animation clips.</summary>
		static EndGameMotorcycle EndGamePrefab(int id)
		{
			if (endGameBikes.TryGetValue(id, out EndGameMotorcycle cached)) return cached;
			GameObject g = Runtime.Prefab("End Game Motorcycle " + id);
			Animation anim = Build.Anim(g, 1f, "idle-loop", "drive-stop", "idle-lose", "idle-cheer");
			return endGameBikes[id] = Build.Add<EndGameMotorcycle>(g, e =>
			{
				e.characterID = id;
				e.bikeRenderer = Build.Renderer(Build.Obj("Bike", g.transform));
				e.bikerRenderer = Build.Renderer(Build.Obj("Biker", g.transform));
				e.bikeStopClip = Build.Clip("Bike Stop");
				e.animationTarget = anim;
			});
		}
	}
}
