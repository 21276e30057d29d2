/*
 * Checks the developer tools on a race track. Track builds a host with the kept objects, switches
 * devTools on, gives the CPU three distinct settings and starts track_F1_01. The first test reads
 * those values back from the debug menu and drives the race-config test; the second tunes the test
 * car through CarConfig and steers it with the keys.
 */
using UnityEngine;
using Xunit;

public class DevToolsTests
{
	static GameHost Track()
	{
		GameHost host = Harness.KeptObjects();
		host.devTools = true;
		// The three values differ so each figure on screen can be matched to one setting: 0.22 is
		// the second and 0.84 the third.
		Blackboard.Instance.raceConfig.cpuSettings = new Blackboard.RaceConfig.CPUSettings(0.21f, 0.22f, 0.84f);
		host.Start("track_F1_01");
		host.Wait(0.1f);
		return host;
	}

	[Fact]
	public void TheDebugMenuShowsTheCPUSettingsAndTheHandicapTestFollowsTheCareer()
	{
		GameHost host = Track();
		Assert.Contains("valueTxt: 0.22", host.ScreenTexts());
		// The 0.84 is looked up under the CPUhandling row by name, so it shows which row carries
		// the third setting, not just that the text is somewhere on screen.
		Assert.Equal("0.84", Object.FindObjectOfType<DebugMenu>().CPUhandling.node.transform.Find("valueTxt").GetComponent<BravoText>().GetText());
		Assert.Equal(60, Application.targetFrameRate);

		RaceConfigTest test = Object.FindObjectOfType<RaceConfigTest>();
		// Race index 2 here must match the 2 passed to GetHandicap below.
		test.raceIdx = 2;
		// The assertions expect the handicap to be recomputed after a single frame.
		host.Frames(1);
		// The expected handicap is built from test.races and a CPU setting with test.player in
		// every field.
		Blackboard.RaceConfig.HandicapSettings expected = StateCareer.GetHandicap(test.races, new Blackboard.RaceConfig.CPUSettings(test.player, test.player, test.player), 2);
		Assert.Equal(expected.targetCPU, test.handicap.targetCPU);
		Assert.Equal(expected.handicapOffset, test.handicap.handicapOffset);
	}

	[Fact]
	public void TheTestCarIsTunedThroughCarConfigAndSteeredByTheKeys()
	{
		// A plain host without the kept objects is used here; devTools is still set before Start,
		// as in Track.
		GameHost host = Harness.Host();
		host.devTools = true;
		host.Start("track_F1_01");
		host.Wait(0.1f);
		GameObject car = GameObject.Find("TestCar");
		CarConfig config = car.GetComponent<CarConfig>();
		config.maxSpeed = 40f;
		config.frontStiffnes = 2f;
		car.transform.Find("COG").localPosition = new Vector3(0f, 0.1f, 0.2f);
		// One frame is all the assertions allow for SimpleCar and the Rigidbody to take the
		// CarConfig and COG values.
		host.Frames(1);
		SimpleCar simpleCar = car.GetComponent<SimpleCar>();
		Assert.Equal(40f, simpleCar.topSpeed);
		// frontStiffnes is checked on the second collider of wheel axis 0, as its sideways
		// friction stiffness.
		Assert.Equal(2f, simpleCar.wheelAxis[0].colliders[1].sidewaysFriction.stiffness);
		Assert.Equal(new Vector3(0f, 0.1f, 0.2f), car.GetComponent<Rigidbody>().centerOfMass);

		Vector3 start = car.transform.position;
		Vector3 forward = car.transform.forward;
		host.Wait(0.5f);
		// For two level unit directions, the y of their cross product is the sine of the turn,
		// positive to the right with Y up and Z forward; ±0.05 allows about 2.9 degrees of turn
		// over the half second without input.
		Assert.InRange(Vector3.Cross(forward, car.transform.forward).y, -0.05f, 0.05f);
		host.Step("key", "RightArrow", "0.5");
		// More than 0.2 means a turn of more than about 11.5 degrees to the right after the
		// RightArrow step.
		Assert.True(Vector3.Cross(forward, car.transform.forward).y > 0.2f);
		Assert.True(Vector3.Distance(start, car.transform.position) > 5f);
	}
}
