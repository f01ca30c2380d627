// The Title scene: TitleManager's camera intro, the 3D main, game-type and online menus (MenuText on
// layer 29 under Camera.main), the title widgets on the UI camera (back, mute, Facebook, gas caps,
// settings, more games), the highway picker (highway 1002 locked), the settings, more-games and
// two-button dialog prefabs, the title truck, the store screen with its gas-cap packs dialog, and the
// managers Title's start, menu and store reach (PackManager's packs go through the billing stand-in).
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>TitleManager hit-tests its menu on this layer only.</summary>
		public const int MenuLayer = 29;

		/// <summary>
		/// Builds the Title scene in a fixed order: managers, cameras, poses, TitleManager and its
		/// menus, widgets, picker, then the store before PackManager, whose packs are handed the
		/// store's GameObject.
		/// </summary>
		public static void BuildTitle()
		{
			Common.Managers();
			Common.CharacterManager(null);
			Common.VOManager(null);
			Common.MusicManager(null);
			Common.MotorcycleManager(null);
			// A parent object for this scene's own managers; UIManager, the types below, the push,
			// ad and dialog managers and PackManager all become its children.
			Transform m = Build.Obj("Managers").transform;
			Build.Add<UIManager>(Build.Obj("UIManager", m), u =>
			{
				u.clickClip = Build.Clip("Click"); u.altClickClip = Build.Clip("Alt Click"); u.backClip = Build.Clip("Back");
				u.dialogShowClip = Build.Clip("Dialog Show"); u.dialogCancelClip = Build.Clip("Dialog Cancel");
				u.titleWidgetsShowClip = Build.Clip("Title Widgets"); u.storeShowClip = Build.Clip("Store Show"); u.gasCapsClickClip = Build.Clip("Gas Caps Click");
			});
			// Each type gets its own child object named by the type's Name, for example
			// "BoostManager", with the component added through AddComponent(Type).
			foreach (var t in new[] { typeof(BoostManager), typeof(LevelManager),
				typeof(MissionManager), typeof(SocialManager), typeof(HighwayManager) })
				Build.Obj(t.Name, m).AddComponent(t);
			OnlineManagers(); // kept across loads (Scenes.Online.cs)
			Build.Add<PushRewardManager>(Build.Obj("PushRewardManager", m), p => { p.notifications = new PushRewardManager.Notification[0]; p.giveRewardCrumb = Common.Crumb("Give Reward"); });
			GameObject ads = Build.Obj("AdManager", m);
			Build.Add<SupersonicEvents>(ads);
			Build.Add<AdManager>(ads);
			Build.Add<DialogManager>(Build.Obj("DialogManager", m), d =>
			{
				d.slideInCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
				d.twoButtonDialogPrefab = TitleParts.Dialog<Dialog>("Two Button Dialog", "Button 1", "Cancel Button");
			});
			Build.Add<Backgrounds>(Build.Obj("Backgrounds"), b => b.highwayBackgrounds = new HighwayBackground[0]);
			Build.Add<SpawnManager>(Build.Obj("SpawnManager"));
			foreach (int id in new[] { 1000, 1001, 1002 }) GameScene.HighwayPrefab(id); // 1002 is locked until bought

			// The cameras: the main camera under the rig the pans move, and the UI camera for the widgets.
			GameObject rig = Build.Obj("Camera Rig");
			// SetParent with false keeps the camera's local pose under the rig, so moving the rig
			// moves the camera.
			Camera main = Common.MainCamera(Vector3.zero);
			main.transform.SetParent(rig.transform, false);
			// Clearing only the UI layer's bit leaves every other layer to the main camera, while
			// the UI camera renders just that bit, so each layer is drawn by exactly one camera.
			main.cullingMask = ~(1 << GameScene.UILayer);
			GameObject mc = main.gameObject;
			// The blocker is a 4 by 3 box on the menu layer, one unit ahead of the camera so it
			// moves with it; it starts disabled and is handed to GameCamera.
			BoxCollider blocker = Build.Box(Build.Obj("Input Blocker", mc.transform, new Vector3(0f, 0f, 1f), MenuLayer), new Vector3(4f, 3f, 0.1f));
			blocker.enabled = false;
			Build.Add<CameraShake>(mc);
			CameraSway sway = Build.Add<CameraSway>(mc);
			// CameraUtilities.PanCamera looks this component up on Camera.main, so it must sit on
			// the main camera; its pans then move the rig, not the camera itself.
			Build.Add<CameraUtilities>(mc, c => c.cameraTransform = rig.transform);
			Build.Add<GameCamera>(mc, g => g.inputBlocker = blocker);
			GameObject ui = Build.Obj("UI Camera", null, GameScene.UILayer, "UICamera");
			// Parked 500 units up, away from the world; the dialog prefabs are placed at this
			// height too, 2 units in front of it.
			ui.transform.position = new Vector3(0f, 500f, 0f);
			// Orthographic size 1 spans 2 units vertically, so widget y values between -0.8 and
			// 0.8 fit; clearing only depth keeps the main camera's image beneath the widgets.
			Build.Add<Camera>(ui, c => { c.orthographic = true; c.orthographicSize = 1f; c.depth = 1f; c.cullingMask = 1 << GameScene.UILayer; c.clearFlags = CameraClearFlags.Depth; });
			Transform u2 = ui.transform;

			// The poses: the intro starts high over the road and pans to the menu pose (the Alt one).
			Transform Pose(string name, Vector3 position, Vector3 lookAt)
			{
				Transform t = Build.Obj(name, null, position).transform;
				// LookRotation points the pose's forward axis at lookAt; for Start, (0,25,45)
				// towards (0,-5,0) gives the direction (0,-30,-45), looking down and towards -z.
				t.rotation = Quaternion.LookRotation(lookAt - position);
				return t;
			}
			Transform bikeSpot = Build.Obj("Motorcycle Position", null, new Vector3(0f, GameScene.RoadHeight, 0f)).transform;
			bikeSpot.rotation = Quaternion.Euler(0f, 180f, 0f);
			// Built before the menus because Menu places every menu item in this pose's local
			// frame.
			Transform menuPose = Pose("Main Alt", new Vector3(1.5f, -3.2f, 9f), new Vector3(0f, -4.5f, 0f));

			GameObject tm = Build.Obj("TitleManager");
			// Item i goes to local (x, 1 - 0.5·i, 5) of the menu pose, so the five main items get
			// y 1, 0.5, 0, -0.5 and -1; the game and online menus both use x 1.6 and share two
			// slots.
			MenuText[] Menu(float x, params (string name, ButtonType type)[] items)
			{
				return items.Select((it, i) =>
				{
					GameObject g = Build.Obj(it.name, null, MenuLayer);
					g.transform.position = menuPose.TransformPoint(new Vector3(x, 1f - i * 0.5f, 5f));
					g.transform.rotation = menuPose.rotation;
					// "New Game" shows as "NEW GAME"; the invariant culture keeps the casing
					// independent of the device's locale.
					g.AddComponent<TextMesh>().text = it.name.ToUpperInvariant();
					Build.Renderer(g);
					// The box gives each item something to hit on the menu layer; 0.35 high
					// against 0.5 row spacing, neighbouring boxes never overlap.
					Build.Box(g, new Vector3(1.2f, 0.35f, 0.1f));
					return Build.Add<MenuText>(g, t => t.buttonType = it.type);
				}).ToArray();
			}
			Build.Add<TitleManager>(tm, t =>
			{
				t.cameraTransform = rig.transform;
				t.cameraSway = sway;
				t.startTransform = Pose("Start", new Vector3(0f, 25f, 45f), new Vector3(0f, -5f, 0f));
				t.mainTransform = Pose("Main", new Vector3(0f, -2.5f, 10f), new Vector3(0f, -4.5f, 0f));
				t.mainTransformAlt = menuPose;
				t.skyTransform = Pose("Sky", new Vector3(0f, 40f, 20f), new Vector3(0f, 40f, 0f));
				t.customizeTransform = Pose("Customize", new Vector3(2.5f, -3.8f, 3.5f), new Vector3(0f, -4.4f, 0f));
				t.motorcycleTransform = bikeSpot;
				t.titleTruck = TitleParts.Truck();
				t.settingsDialog = TitleParts.Dialog<Dialog>("Settings Dialog", "Done Button");
				// Five buttons fill two columns in rows of two: (-0.3,-0.2), (0.3,-0.2),
				// (-0.3,-0.55), (0.3,-0.55), and the Cancel Button alone at (-0.3,-0.9).
				t.moreGamesDialogPrefab = TitleParts.Dialog<MoreGamesDialog>("More Games Dialog", "Button 1", "Button 2", "Button Rate Us", "Button Tweet Us", "Cancel Button");
				t.mainMenuButtons = Menu(-1.6f, ("New Game", ButtonType.NewGame), ("Store", ButtonType.Store), ("Online", ButtonType.Multiplayer),
					("Leaderboards", ButtonType.LocalScores), ("Quit", ButtonType.Quit));
				t.gameMenuButtons = Menu(1.6f, ("Arcade", ButtonType.Singleplayer), ("Police Outrun", ButtonType.PoliceOutrun));
				t.multiplayerButtons = Menu(1.6f, ("Find Match", ButtonType.FindMatch), ("Play Friend", ButtonType.PlayFriend));
				t.showCrumb = Common.Crumb("Menu Show");
				t.wooshCrumb = Common.Crumb("Woosh");
				t.hornCrumb = Common.Crumb("Horn");
			});

			// The title widgets on the UI camera; their presses go to TitleManager's handlers.
			TitleParts.Button<BackButton>("Back Button", u2, new Vector3(-1.5f, 0.8f, 3f), tm, "BackButtonPressed");
			TitleParts.Button<MuteButtonUI>("Mute Button", u2, new Vector3(1.5f, 0.8f, 3f), tm, "MuteButtonPressed").textureAlt = Build.Tex("Muted");
			TitleParts.Button<FacebookButtonUI>("Facebook Button", u2, new Vector3(1.5f, 0.55f, 3f), tm, "FacebookButtonPressed");
			TitleParts.Button<UIButton>("Settings Button", u2, new Vector3(1.5f, 0.3f, 3f), tm, "SettingsPressed");
			TitleParts.Button<MoreGamesButtonUI>("More Games Button", u2, new Vector3(1.5f, 0.05f, 3f), tm, "BAGButtonPressed");
			GasCapsUI caps = TitleParts.Button<GasCapsUI>("Gas Caps", u2, new Vector3(-1.4f, -0.8f, 3f), tm, "BoostPressed");
			caps.countText = Build.Text("Count", caps.transform, new Vector3(0.3f, 0f, 0f));
			caps.shimmer = Build.Add<Shimmer>(Build.Quad("Shimmer", caps.transform, Vector3.zero, Vector3.one).gameObject);
			// At z 2.5 the connecting panel is nearer the UI camera than the widgets at z 3, so it
			// draws in front of them.
			GameObject connecting = Build.Obj("Connecting UI", u2, new Vector3(0f, 0f, 2.5f));
			Build.Add<ConnectingUI>(connecting, c => { c.background = Build.Quad("Background", connecting.transform, Vector3.zero, new Vector3(2f, 0.4f, 1f)); c.text = Build.Text("Text", connecting.transform, Vector3.zero); });

			// The highway picker: icon N picks highway 1000 + N - 1 (SelectHighwayScreen reads the digit).
			GameObject picker = Build.Obj("Select Highway Screen", u2, new Vector3(0f, -0.55f, 3f));
			Transform icons = Build.Obj("Icons", picker.transform).transform;
			Build.Add<SelectHighwayScreen>(picker, s =>
			{
				s.iconTransforms = Enumerable.Range(1, 3).Select(i =>
				{
					// Icon i sits at x 0.5·i - 1, so -0.5, 0 and 0.5, named "Highway1" to
					// "Highway3", each sending IconPressed to the picker.
					UIButton icon = TitleParts.Button<UIButton>("Highway" + i, icons, new Vector3(i * 0.5f - 1f, 0f, 0f), picker, "IconPressed");
					// Every icon gets a half-size Lock quad 0.01 in front of it; the checkmark
					// below sits 0.02 forward, ahead of the locks.
					Build.Quad("Lock", icon.transform, new Vector3(0f, 0f, -0.01f), Vector3.one * 0.5f);
					return icon.transform;
				}).ToArray();
				s.checkmarkTransform = Build.Quad("Checkmark", picker.transform, new Vector3(0.1f, -0.1f, -0.02f), Vector3.one * 0.1f).transform;
				s.textMesh = Build.Text("Highway Name", picker.transform, new Vector3(0f, 0.2f, 0f));
			});

			// The store screen, its dialogs and the gas-cap packs it sells through billing.
			GameObject store = TitleParts.Store(u2).gameObject;
			Build.Add<PackManager>(Build.Obj("PackManager", m), p =>
			{
				// "1k" yields product id "1K_GAS_CAPS" and message "BoughtGasCaps1k": only the id
				// is upper-cased, so the message keeps the lower-case k.
				p.packs = new[] { "1k", "10k", "100k" }.Select(n => new Pack { productIdentifier = n.ToUpperInvariant() + "_GAS_CAPS", purchaseCallbackObject = store, purchaseMessage = "BoughtGasCaps" + n }).ToArray();
				p.purchaseCrumb = Common.Crumb("Purchase");
			});
			ReturnRewards(); // the return rewards' notifications and dialog (Scenes.Photo.cs)
		}

		/// <summary>The Title scene's pieces.</summary>
		static class TitleParts
		{
			/// <summary>A UI button of type T that sends MESSAGE to TARGET when tapped, its collider on its layer.</summary>
			public static T Button<T>(string name, Transform parent, Vector3 localPosition, GameObject target, string message) where T : UIButton
			{
				// Every button gets the same 0.4 value and one texture fetched under the button's
				// own name.
				return Build.Button<T>(name, parent, localPosition, target, message, 0.4f, new[] { Build.Tex(name) });
			}

			/// <summary>A dialog prefab of type T, in front of the UI camera, with a DialogButton per name.</summary>
			public static T Dialog<T>(string name, params string[] buttons) where T : Dialog
			{
				// Each dialog goes on the UI layer at (0,500,2), 2 units ahead of the UI camera at
				// (0,500,0), so only that camera renders it.
				GameObject g = Build.Prefab(name);
				g.layer = GameScene.UILayer;
				g.transform.position = new Vector3(0f, 500f, 2f);
				Build.Quad("Background", g.transform, new Vector3(0f, 0f, 0.05f), new Vector3(2.4f, 1.6f, 1f));
				UIText[] labels = buttons.Select((b, i) =>
				{
					// i % 2 picks the column (x -0.3 or 0.3) and integer i / 2 the row, 0.35 apart
					// from y -0.2; i = 3 gives (0.3, -0.55). No target or message is passed.
					DialogButton button = Button<DialogButton>(b, g.transform, new Vector3((i % 2) * 0.6f - 0.3f, (i / 2) * -0.35f - 0.2f, 0f), null, null);
					// The assignment's value is the new label, so buttonText[i] is the label of
					// the i-th named button.
					return button.text = Build.Text("Label", button.transform, new Vector3(0f, 0f, -0.01f));
				}).ToArray();
				return Build.Add<T>(g, d => { d.titleText = Build.Text("Title", g.transform, new Vector3(0f, 0.65f, 0f)); d.bodyText = Build.Text("Body", g.transform, new Vector3(0f, 0.3f, 0f)); d.buttonText = labels; });
			}

			/// <summary>The store screen under the UI camera: rider icons "Icon 1".."Icon 2" (the largest category)
			/// and boost icons "Boost 1".."Boost 3" (video, 10, 100), all sending IconPressed by their last digit;
			/// the type, customize, unlock and taunt buttons, the counters, and the gas-cap packs dialog.</summary>
			public static Store Store(Transform ui)
			{
				GameObject g = Build.Obj("Store Screen", ui, new Vector3(0f, 0f, 4f));
				Transform t = g.transform;
				Build.Add<UIScreen>(g);
				// B makes a button that sends its message to the store screen object, where the
				// Store component is added.
				UIButton B(string name, Transform parent, Vector3 p, string message) { return Button<UIButton>(name, parent, p, g, message); }
				Transform riders = Build.Obj("Rider Icons", t, new Vector3(0f, 0.2f, 0f)).transform, boosts = Build.Obj("Boost Icons", t, new Vector3(0f, 0.2f, 0f)).transform;
				Transform cost = Build.Obj("Unlock Cost", t, new Vector3(0f, -0.4f, 0f)).transform;
				// Counter puts a UICountingText on its own child with its text at x 1.1 and the
				// given y; the two counters use -0.7 and -0.85.
				UICountingText Counter(string name, float y) { return Build.Add<UICountingText>(Build.Obj(name, t), c => c.text = Build.Text("Text", c.transform, new Vector3(1.1f, y, 0f))); }
				GameObject effect = Build.Prefab("Unlock Effect");
				effect.AddComponent<ParticleEmitter>();
				Build.Anim(effect, 1f, "Burst").clip = effect.GetComponent<Animation>()["Burst"].clip;
				effect.AddComponent<AutoDestroy>();
				var packs = Dialog<BuyGasCapsDialog>("Gas Caps Dialog", "Button 1", "Button 2", "Button 3", "Cancel Button");
				// Pile i sits at x 0.6·i - 1.2, so -0.6, 0 and 0.6, at a scale of 0.3.
				packs.gasCapPiles = Enumerable.Range(1, 3).Select(i => Build.Quad("Gas Caps " + i, packs.transform, new Vector3(i * 0.6f - 1.2f, 0.3f, 0f), Vector3.one * 0.3f).transform).ToArray();
				// Each price text is a child of its pile, so its local offset of -0.6 is scaled by
				// the pile's 0.3 to about 0.18 below it.
				packs.priceText = packs.gasCapPiles.Select(p => Build.Text("Price", p, new Vector3(0f, -0.6f, 0f))).ToArray();
				packs.removesAdsBadge = Build.Quad("Removes Ads", packs.transform, new Vector3(0.9f, 0.6f, -0.01f), Vector3.one * 0.2f).transform;
				packs.bounceCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
				return Build.Add<Store>(g, s =>
				{
					// Rider icons 1 and 2 sit at x -0.25 and 0.25, boost icons 1 to 3 at -0.5, 0
					// and 0.5; all send IconPressed to the store object.
					s.playerIconTransforms = Enumerable.Range(1, 2).Select(i => B("Icon " + i, riders, new Vector3(i * 0.5f - 0.75f, 0f, 0f), "IconPressed").transform).ToArray();
					s.boostIconTransforms = Enumerable.Range(1, 3).Select(i => B("Boost " + i, boosts, new Vector3(i * 0.5f - 1f, 0f, 0f), "IconPressed").transform).ToArray();
					s.checkmarkTransform = Build.Quad("Checkmark", t, new Vector3(0.1f, -0.1f, -0.02f), Vector3.one * 0.1f).transform;
					s.groupText = Build.Text("Group Text", t, new Vector3(0f, 0.55f, 0f));
					B("Previous Type", t, new Vector3(-1f, 0.55f, 0f), "PreviousTypePressed");
					B("Next Type", t, new Vector3(1f, 0.55f, 0f), "NextTypePressed");
					s.customizeButtons = new[] { B("Customize Biker", t, new Vector3(-1f, -0.2f, 0f), "CustomizeBikerPressed"), B("Customize Bike", t, new Vector3(1f, -0.2f, 0f), "CustomizeBikePressed") };
					s.unlockNowButton = B("Unlock Button", t, new Vector3(0f, -0.2f, 0f), "UnlockPressed");
					s.unlockCostTransform = cost;
					s.unlockCostText = Build.Text("Text", cost, Vector3.zero);
					s.tauntButton = B("Taunt Button", t, new Vector3(0f, -0.6f, 0f), "TauntPressed");
					s.gasCapsText = Counter("Gas Caps Count", -0.7f);
					s.boostTanksText = Counter("Boost Tanks Count", -0.85f);
					s.noIconTexture = Build.Tex("No Icon");
					s.unlockEffectPrefab = effect;
					s.buyGasCapsDialogPrefab = packs;
					s.buyCrumb = Common.Crumb("Buy");
					s.unlockCrumb = Common.Crumb("Unlock");
				});
			}

			/// <summary>The truck beside the title bike: wheels (TitleTire bumps when tapped), lights and body.</summary>
			public static TitleTruck Truck()
			{
				// The truck stands at x -3, z 12 on the road height and, like the bike spot, is
				// turned 180 degrees.
				GameObject g = Build.Obj("Title Truck", null, new Vector3(-3f, GameScene.RoadHeight, 12f));
				g.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
				Transform t = g.transform;
				// SelectMany pairs each x in {-1, 1} with each z in {-2, 2}, giving four wheels in
				// the order (-1,-2), (-1,2), (1,-2), (1,2).
				Transform[] wheels = new[] { -1f, 1f }.SelectMany(x => new[] { -2f, 2f }.Select(z =>
				{
					MeshRenderer w = Build.Quad("Wheel", t, new Vector3(x, 0.5f, z), Vector3.one);
					Build.Box(w.gameObject, Vector3.one);
					Build.Add<TitleTire>(w.gameObject, tire => tire.bumpCrumb = Common.Crumb("Tire Bump"));
					return w.transform;
				})).ToArray();
				return Build.Add<TitleTruck>(g, k =>
				{
					k.wheelTransforms = wheels;
					k.rearLights = new Renderer[] { Build.Quad("Rear Light", t, new Vector3(0f, 1f, 3f), Vector3.one * 0.3f) };
					k.signalLights = new Renderer[] { Build.Quad("Signal Light", t, new Vector3(1f, 1f, 3f), Vector3.one * 0.2f) };
					k.headLights = new[] { Build.Quad("Headlight", t, new Vector3(0f, 1f, -3f), Vector3.one * 0.3f).transform };
					k.bodyRenderer = Build.Quad("Body", t, new Vector3(0f, 1.5f, 0f), new Vector3(2.4f, 2.5f, 6f));
				});
			}
		}
	}
}
