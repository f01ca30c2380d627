// The Game scene's police chase (Fugitive) and level (Levels) parts: SpawnManager's police car and
// helicopter prefabs and the road block's barricade and police car markers; LevelManager's saved lists
// as the inspector leaves them; and the level builder (HighwayBuilder, its items run by `menu`) with
// the traffic and hazard prefabs it places.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The Fugitive and Levels parts of the Game scene (after its SpawnManager and LevelManager are built).</summary>
		public static void PoliceAndLevels()
		{
			var spawn = Object.FindObjectOfType<SpawnManager>();
			spawn.policePrefab = PoliceCarPrefab();
			spawn.helicopterPrefab = Build.Add<Helicopter>(Build.Prefab("Helicopter"));
			foreach (RoadBlock r in spawn.roadBlockPrefabs) RoadBlockParts(r);

			var levels = Object.FindObjectOfType<LevelManager>();
			levels.savedCars = new List<SerCar>();
			levels.savedHazards = new List<SerHazard>();
			Build.Add<HighwayBuilder>(Build.Obj("HighwayBuilder"), b =>
			{
				b.carPrefabList = spawn.botPrefabs.ToList();
				b.hazardPrefabList = spawn.hazardPrefabs.ToList();
			});
		}

		/// <summary>A police car on the Car layer: its collider on Mesh/body (PoliceCar takes its material),
		/// four roof lights, sirens, the swerve sound, and the traffic car's parts.</summary>
		static PoliceCar PoliceCarPrefab()
		{
			var size = new Vector3(2f, 1.5f, 5f);
			GameObject g = Build.Prefab("Police Car");
			g.layer = Globals.LayerCar;
			Build.Add<Rigidbody>(g, r => { r.mass = 10f; r.drag = 1f; r.useGravity = false; r.isKinematic = true; r.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation; });
			Build.Add<AudioSource>(g, s => s.playOnAwake = false);
			GameObject body = Build.Obj("body", Build.Obj("Mesh", g.transform).transform);
			Build.Box(body, size).center = new Vector3(0f, size.y * 0.5f + 0.1f, 0f);
			Build.Quad("Body", body.transform, new Vector3(0f, size.y * 0.5f, 0f), size);
			Build.Add<Scorable>(g);
			return Build.Add<PoliceCar>(g, c =>
			{
				GameScene.CarParts(c, size);
				c.topLights = Enumerable.Range(0, 4).Select(i => (Renderer)Build.Quad("Top Light " + (i + 1), g.transform, new Vector3(-0.6f + i * 0.4f, size.y + 0.1f, 0f), Vector3.one * 0.2f)).ToArray();
				c.hornClips = Build.Clips("Police Horn", 2, 0.5f);
				c.sirenClips = Build.Clips("Siren", 2, 3f);
				c.swerveClip = Build.Clip("Swerve", 1f);
			});
		}

		/// <summary>The road block's parts (it stands at y 0, so they sit down at the road): a barricade on
		/// the Construction layer across the middle and two police cars slanted across the lanes, leaving
		/// the shoulders open. The barricade's body lets the hidden block lose its collision.</summary>
		static void RoadBlockParts(RoadBlock r)
		{
			float y = GameScene.RoadHeight;
			GameObject barricade = Build.Obj("Barricade", r.transform, new Vector3(0f, y, 0f), Globals.LayerConstruction);
			Build.Add<Rigidbody>(barricade, b => { b.useGravity = false; b.isKinematic = true; b.constraints = RigidbodyConstraints.FreezeAll; });
			Build.Box(barricade, new Vector3(3f, 1.2f, 0.6f)).center = new Vector3(0f, 0.7f, 0f);
			Build.Quad("Barricade", barricade.transform, new Vector3(0f, 0.6f, 0f), new Vector3(3f, 1.2f, 0.6f));
			Build.Add<Scorable>(barricade);
			foreach (float x in new[] { -4f, 4f })
				Build.Obj("Police Car", r.policeCarsTransform, new Vector3(x, y, x < 0 ? 0f : 2f)).transform.localRotation = Quaternion.Euler(0f, x < 0 ? 70f : -70f, 0f);
		}

	}
}
