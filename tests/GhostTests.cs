/*
 * Checks ghost recording and playback. The first test records a car moving at constant velocity,
 * saves the run both to a file and to bytes, and loads both back. A GhostPlayer then follows the
 * loaded data to its end. The second test loads a file that does not exist and expects the player
 * to wait without logging an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GhostTests
{
	[Fact]
	public void ARecordedRunSavedAndLoadedIsFollowedByTheGhostToItsEnd()
	{
		GameHost host = Harness.Host();
		GameObject car = new GameObject("Car");
		car.transform.position = new Vector3(-10f, 1f, 5f);
		Rigidbody body = car.AddComponent<Rigidbody>();
		// With gravity off and a constant velocity, x should grow by 8 per second, so the key
		// positions can be predicted.
		body.useGravity = false;
		body.velocity = new Vector3(8f, 0f, 4f);
		GhostRecorder recorder = car.AddComponent<GhostRecorder>();
		recorder.SetFrameSkip(1, 30);
		recorder.SetTarget(car.transform, new Blackboard.RaceConfig.CPUSettings(1f, 2f, 3f), new Dictionary<string, int> { { "engine", 2 } });
		bool full = false;
		// The record-full event has to arrive within the 1.5 s wait below.
		recorder.onGhostRecordFull += () => full = true;
		host.Wait(1.5f);
		Assert.True(full);
		Vector3 last = recorder.data.keys[29].position;
		// Keys are keyDuration apart, so key 29 is 29 × keyDuration after key 0. At 8 units a
		// second and, say, keyDuration 0.05, that is 29 × 0.05 × 8 = 11.6 along x, checked to two
		// decimals.
		Assert.Equal(29 * recorder.data.keyDuration * 8f, last.x - recorder.data.keys[0].position.x, 2);

		// endTime covers all 30 keys.
		float endTime = 30 * recorder.data.keyDuration;
		recorder.Save("ghost.bin", endTime);
		// The byte save goes through base64 and back to exercise LoadFromBase64String, while the
		// file save is read with Load; each path is then checked on different fields.
		GhostData fromBytes = GhostData.LoadFromBase64String(Convert.ToBase64String(recorder.Save(endTime)));
		GhostData fromFile = GhostData.Load("ghost.bin");
		Assert.Equal(30, fromBytes.keys.Count);
		Assert.Equal(2, fromFile.carData["engine"]);
		// The third CPU setting given to SetTarget, 3, comes back as stiffness.
		Assert.Equal(3f, fromFile.carSettings.stiffness);

		Transform ghost = new GameObject("Ghost").transform;
		GhostPlayer player = ghost.gameObject.AddComponent<GhostPlayer>();
		player.target = ghost;
		player.Set(fromFile);
		bool done = false;
		player.onGhostPlayDone += () => done = true;
		// Right after Set, the ghost is expected at the first key.
		Assert.True(Vector3.Distance(ghost.position, recorder.data.keys[0].position) < 0.3f);
		host.Wait(0.6f);
		// After 0.6 s the ghost should be near key 15. After a further 0.7 s, 1.3 s in all, the
		// done event has fired and the ghost sits at the last key.
		Assert.True(Vector3.Distance(ghost.position, recorder.data.keys[15].position) < 1f);
		host.Wait(0.7f);
		Assert.True(done);
		Assert.True(Vector3.Distance(ghost.position, last) < 0.5f);
	}

	[Fact]
	public void AGhostLoadedFromAMissingFileWaitsWithoutErrors()
	{
		GameHost host = Harness.Host();
		GhostPlayer player = new GameObject("Ghost").AddComponent<GhostPlayer>();
		player.target = player.transform;
		Assert.False(GhostPlayer.Exists("none.bin"));
		player.Load("none.bin");
		// Console output is captured to look for exception text and restored in finally, so a
		// failed wait cannot leave later tests writing into this StringWriter.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			host.Wait(0.5f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("Exception", log.ToString());
		// The player is expected to stay enabled, still waiting, rather than switch itself off.
		Assert.True(player.enabled);
	}
}
