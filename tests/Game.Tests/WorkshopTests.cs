/*
 * Drives the Workshop scene with key presses and HostInput axes, finding components through
 * GameObjects by name. The tests check the rider's seating and the wheelie flag on both animators.
 * They check how the MK2 and MK3 toggles affect each other's objects. They also follow the bike's
 * speed, steering, camera and the car sound through throttle and brake.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The bike workshop: the rider's wheelie toggle, the MK2/MK3 toggles and the bike's drive.</summary>
	public class WorkshopTests : GameTest
	{
		/// <summary>
		/// GameObject.Find returns null for a missing or inactive object, so GetComponent then
		/// throws and fails the test.
		/// </summary>
		static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

		[Fact]
		public void SpaceTogglesWhellieOnBothAnimatorsWithTheRiderOnTheSeat()
		{
			Start("Workshop");
			driver.Wait(0.2f);
			Transform rider = GameObject.Find("Rider").transform;
			Assert.Same(GameObject.Find("SeatPos").transform, rider.parent);
			Assert.Equal(new Vector3(0f, -3.1f, 1.28f), rider.localPosition);
			Animator riderAnimator = rider.GetComponent<Animator>(), bikeAnimator = Find<Animator>("Bike");
			// Each 0.1-second press of Space flips the flag on both animators together.
			driver.Key("Space", 0.1f);
			Assert.True(riderAnimator.GetBool("Whellie") && bikeAnimator.GetBool("Whellie"));
			driver.Key("Space", 0.1f);
			Assert.False(riderAnimator.GetBool("Whellie") || bikeAnimator.GetBool("Whellie"));
		}

		[Fact]
		public void TappingMk3ForcesMk2OnAndHidesAloneWhenOffAndMk2HidesItsKit()
		{
			Start("Workshop");
			driver.Wait(0.1f);
			UItest ui = Find<UItest>("UI");
			Assert.False(ui.objMK2.activeSelf || ui.objMK3.activeSelf);
			// The first MK3 tap also turns MK2 on; the second turns only MK3 off; an MK2 tap then
			// turns MK2 off.
			driver.Run("tap ToggleMK3");
			driver.Wait(0.1f);
			Assert.True(ui.toggleMK2.isOn && ui.objMK2.activeSelf && ui.objMK3.activeSelf);
			driver.Run("tap ToggleMK3");
			driver.Wait(0.1f);
			Assert.True(ui.objMK2.activeSelf);
			Assert.False(ui.objMK3.activeSelf);
			driver.Run("tap ToggleMK2");
			driver.Wait(0.1f);
			Assert.False(ui.objMK2.activeSelf || ui.toggleMK2.isOn);
		}

		[Fact]
		public void ThrottleReachesTopSpeedAndLeansBrakeSlowsAndTheCarSoundsOnce()
		{
			Start("Workshop");
			BikeManager bike = Find<BikeManager>("Bike");
			AudioSource car = Find<AudioSource>("Car");
			// Full throttle and full right steer stay held until the trigger is changed below.
			HostInput.SetAxis("Trigger", 1f);
			HostInput.SetAxis("Horizontal", 1f);
			driver.Wait(2f);
			Assert.True(bike.GetComponent<CollisionDetector>().onGround && bike.GetComponent<Animator>().GetBool("Accelerating"));
			// After two seconds the bike is on the ground and accelerating but below its final
			// speed.
			Assert.InRange(bike.speed, 5f, 27f);
			Assert.False(car.isPlaying);
			driver.Wait(3f);
			// After five seconds the speed has settled at 27.8, checked to three decimal places.
			Assert.Equal(100f * 0.278f, bike.speed, 3);
			Assert.True(bike.h > 0.8f && bike.transform.position.x > 0.5f);
			driver.Wait(1f);
			// The car sound starts only after about six seconds of riding, not at two.
			Assert.True(car.isPlaying);
			driver.Key("C", 0.1f);
			Assert.True(GameObject.Find("FollowNearCam") != null && GameObject.Find("FirstPersonCamera") == null);
			// The trigger is released for 0.1 seconds before full reverse, which brakes the bike
			// to between 5 and 20 within 1.5 seconds.
			HostInput.SetAxis("Trigger", 0f);
			driver.Wait(0.1f);
			HostInput.SetAxis("Trigger", -1f);
			driver.Wait(1.5f);
			Assert.InRange(bike.speed, 5f, 20f);
			Assert.False(car.isPlaying);
		}
	}
}
