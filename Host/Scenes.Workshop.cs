// The bike workshop scene: the rider seated on the bike (CharacterTest), the MK2/MK3 UI
// toggles (UItest), the bike driven from the Trigger and Horizontal axes (BikeManager, WheelRot,
// CollisionDetector) on a ground tagged Ground, the first person, near and far follow cameras
// (CameraSwitcher, CameraRig), a car by the road with its pass-by sounds (CarAudioTest) and a model
// in the main camera's corner view that a finger drag turns (ExampleScene_ModelSpin).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		public static void Workshop()
		{
			var ground = Build.Obj("Ground", null, new Vector3(0f, -0.5f, 1000f));
			ground.tag = "Ground";
			Build.Box(ground, new Vector3(200f, 1f, 2200f));

			// The bike: its pivot on the ground, a body box, two wheels, the seat and the MK kits.
			var bike = Build.Obj("Bike", null, new Vector3(0f, 0.05f, 0f));
			Animator bikeAnimator = Build.Add<Animator>(bike);
			Build.Add<Rigidbody>(bike, r => { r.mass = 200f; r.constraints = RigidbodyConstraints.FreezeRotation; });
			Build.Box(bike, new Vector3(0.5f, 1.2f, 2f)).center = new Vector3(0f, 0.6f, 0f);
			Build.Add<CollisionDetector>(bike);
			Build.Add<BikeAudioTest>(bike);
			BikeManager manager = Build.Add<BikeManager>(bike, m =>
			{
				m.maxSpeed = 100f; m.accelerateTime = 4f; m.brakeTime = 3f; m.layerTime = 1f;
				m.leanSmooth = 5f; m.maxTilt = 35f;
			});
			foreach (var wheel in new[] { ("FrontWheel", 0.7f), ("RearWheel", -0.7f) })
			{
				var w = Build.Obj(wheel.Item1, bike.transform, new Vector3(0f, 0.3f, wheel.Item2));
				w.transform.localScale = Vector3.one * 0.6f;
				Build.Renderer(w);
				Build.Add<WheelRot>(w, r => r.bikeMngr = manager);
			}
			Transform seat = Build.Obj("SeatPos", bike.transform, new Vector3(0f, 1f, -0.1f)).transform;
			GameObject mk2 = Build.Obj("MK2", bike.transform, new Vector3(0f, 0.5f, -0.9f));
			GameObject mk3 = Build.Obj("MK3", bike.transform, new Vector3(0f, 0.9f, 0.9f));
			Build.Renderer(mk2);
			Build.Renderer(mk3);

			// The rider, seated by CharacterTest; its head hides in first person.
			var rider = Build.Obj("Rider", null, new Vector3(2f, 0f, 0f));
			Animator riderAnimator = Build.Add<Animator>(rider);
			GameObject head = Build.Obj("Head", rider.transform, new Vector3(0f, 3.9f, -1.2f));
			Build.Renderer(head);
			Build.Add<CharacterTest>(Build.Obj("CharacterTest"), c =>
			{
				c.rider = rider; c.seatPos = seat; c.riderAnimator = riderAnimator; c.bikeAnimator = bikeAnimator;
			});

			// The toggles sit on the overlay canvas at the screen's top left, in pixels.
			var ui = Build.Obj("UI");
			Build.Add<UItest>(ui, u =>
			{
				u.toggleMK2 = Build.Add<Toggle>(Build.Obj("ToggleMK2", ui.transform, new Vector3(100f, 680f, 0f)), t => t.isOn = false);
				u.toggleMK3 = Build.Add<Toggle>(Build.Obj("ToggleMK3", ui.transform, new Vector3(100f, 640f, 0f)), t => t.isOn = false);
				u.objMK2 = mk2; u.objMK3 = mk3;
			});

			// The bike's cameras: first person on the bike, and two rigs that follow it from behind.
			var cameras = Build.Obj("Cameras");
			GameObject fps = Build.Obj("FirstPersonCamera", bike.transform, new Vector3(0f, 1.8f, 0f));
			Build.Add<Camera>(fps);
			GameObject Rig(string name, CameraRig.UpdateModeEnum mode, float smooth, Vector3 offset)
			{
				var rig = Build.Obj(name, cameras.transform);
				Build.Add<CameraRig>(rig, r => { r.target = bike.transform; r.updateMode = mode; r.smooth = smooth; });
				Build.Add<Camera>(Build.Obj(name + "Camera", rig.transform, offset));
				return rig;
			}
			GameObject near = Rig("FollowNearCam", CameraRig.UpdateModeEnum.LateUpdate, 8f, new Vector3(0f, 2f, -4f));
			GameObject far = Rig("FollowFarCam", CameraRig.UpdateModeEnum.FixedUpdate, 2f, new Vector3(0f, 3f, -8f));
			Build.Add<CameraSwitcher>(cameras, s => { s.playerHead = head; s.followCam = far; s.followNearCam = near; s.fpsCam = fps; });

			// A car waiting by the road ahead, to the left of the bike's path.
			var car = Build.Obj("Car", null, new Vector3(-4f, 0f, 120f));
			Build.Renderer(car);
			Build.Add<AudioSource>(car);
			Build.Add<CarAudioTest>(car, c =>
			{
				c.bikeManager = manager; c.player = bike.transform; c.distanceOffset = 5f; c.carSounds = Build.Clips("Car Pass", 3, 2f);
			});

			// The main camera shows the model in the screen's top right corner (centre pixel 1120 630).
			var main = Build.Obj("Main Camera", null, new Vector3(0f, 1f, -25f));
			main.tag = "MainCamera";
			Build.Add<Camera>(main, c => { c.rect = new Rect(0.75f, 0.75f, 0.25f, 0.25f); c.depth = 1f; });
			var model = Build.Obj("Model", null, new Vector3(0f, 1f, -22.5f));
			Build.Renderer(model);
			Build.Box(model, Vector3.one);
			Build.Add<ExampleScene_ModelSpin>(model);
		}
	}
}
