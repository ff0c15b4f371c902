using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Plays the example's Home and Level through the stand-in's frames, as a player would. Engine state
// is static, so the tests stay in one class, whose tests xunit runs one after another.
public class GameTests {
	static void Play(params string[] argCommands) {
		foreach (string command in argCommands) {
			Assert.True(Example.Run(command), command);
		}
	}

	// Loads Level from Home and runs its first frame, in which every script starts.
	static void StartLevel() {
		Example.Start();
		// The click's frame ends by building Level, so Level's scripts first start in the frame
		// that the wait runs.
		Play("click", "wait 0.02");
	}

	static void PlayUntil(Func<bool> argCondition) {
		// Caps the search at 1000 frames, 20 seconds of game time, and asserts at the end, so a
		// condition that never comes true fails the test instead of hanging it.
		for (int frame = 0; frame < 1000 && !argCondition(); frame++) {
			Play("wait 0.02");
		}
		Assert.True(argCondition());
	}

	static T Find<T>() where T : Object {
		// Single also fails the test when there are none or several.
		return Object.FindObjectsOfType<T>().Single();
	}

	static bool[] PipesOn() {
		// In scene order, so the first entry is the root pipe and the last is the far one.
		return Object.FindObjectsOfType<Pipe>().Select(pipe => pipe.on).ToArray();
	}

	static int Ghosts() {
		return Object.FindObjectsOfType<Ghost>().Length;
	}

	static Vector3 Up(Component argComponent) {
		// A quarter turn about z takes up (0, 1, 0) to (-1, 0, 0), which is what the turn checks
		// read from x.
		return argComponent.transform.rotation * Vector3.up;
	}

	static bool LoseShown() {
		return GameObject.FindGameObjectWithTag("Lose").GetComponent<Renderer>().enabled;
	}

	[Fact]
	public void ClickOnHomeLoadsLevel() {
		Example.Start();
		Assert.Equal("Home", Application.loadedLevelName);
		Play("click");
		Assert.Equal("Level", Application.loadedLevelName);
	}

	[Fact]
	public void PowerFloodsFromRootAndLightsEveryPipesTile() {
		StartLevel();
		Assert.Equal(new[] { true, true, true }, PipesOn());
		Assert.All(Object.FindObjectsOfType<TileLight>(), tileLight => Assert.True(tileLight.on));
	}

	[Fact]
	public void PipeWhoseConnectorsDontMeetStaysOff() {
		Example.Start();
		Play("click");
		// Still within 5 units of its neighbour, but its connectors lie 2 units from the neighbour's.
		Object.FindObjectsOfType<Pipe>()[2].transform.position = new Vector3(4f, 0f, 2f);
		Play("wait 0.02");
		Assert.Equal(new[] { true, true, false }, PipesOn());
	}

	[Fact]
	public void TileLightFadesUpOverOnTimeAndDownUntilDisabled() {
		StartLevel();
		// Index 1 is the middle pipe's light, since lights are listed in build order.
		Light light = Object.FindObjectsOfType<Light>()[1];
		Play("wait 0.48");
		Assert.Equal(0.5f, light.intensity, 3);
		Play("wait 1");
		Assert.Equal(1f, light.intensity);
		// Puts the camera at (2, 0.5, -3.5), 1.25 units from the near face of the wheel's
		// half-unit box centred at z -2.
		Play("goto 2 0 -3.5", "click", "wait 1.1");
		Assert.Equal(0f, light.intensity);
		Assert.False(light.enabled);
	}

	[Fact]
	public void AimHighlightsWheelWhileLookingAtIt() {
		StartLevel();
		Assert.False(Screen.showCursor);
		Assert.True(Screen.lockCursor);
		Renderer highlight = Find<Highlight>().GetComponent<Renderer>();
		Play("goto 2 0 -3.5", "wait 0.02");
		Assert.True(highlight.enabled);
		// Looking back toward z -6 turns the camera away from the wheel.
		Play("look 2 0.5 -6", "wait 0.02");
		Assert.False(highlight.enabled);
	}

	[Fact]
	public void ClickOnHighlightedWheelTurnsMiddlePipeAQuarter() {
		StartLevel();
		Wheel wheel = Find<Wheel>();
		Play("goto 2 0 -3.5", "click", "wait 0.48");
		Assert.True(wheel.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(-1f, Up(wheel.pivot.transform).x, 3);
		// The spinning pipe conducts nothing.
		Assert.Equal(new[] { true, false, false }, PipesOn());
		Play("wait 0.6");
		Assert.Equal(1f, wheel.pipe.transform.forward.x, 3);
		Assert.Equal(new[] { true, false, false }, PipesOn());
		Play("click", "wait 1.1");
		Assert.Equal(new[] { true, true, true }, PipesOn());
	}

	[Fact]
	public void WheelIgnoresClicksUnlessHighlightedAndStill() {
		StartLevel();
		Transform middle = Object.FindObjectsOfType<Pipe>()[1].transform;
		// Too far: the wheel is 2.75 units off.
		Play("goto 2 0 -5", "click", "wait 1.1");
		// Blocked: the force field's collider stands in front.
		Find<ForceField>().transform.position = new Vector3(2f, 0.5f, -2.8f);
		Play("goto 2 0 -3.5", "click", "wait 1.1");
		// Forward still points along +z, so the middle pipe never turned.
		Assert.Equal(1f, middle.forward.z, 3);
		Find<ForceField>().transform.position = new Vector3(6f, 0f, 0f);
		// A second click while it spins leaves the quarter turn as it was.
		Play("click", "wait 0.5", "click", "wait 1");
		Assert.Equal(1f, middle.forward.x, 3);
	}

	[Fact]
	public void ForceFieldFollowsFarPipeAndTurnsAfterASecond() {
		StartLevel();
		ForceField field = Find<ForceField>();
		Renderer renderer = field.GetComponent<Renderer>();
		BoxCollider collider = field.GetComponent<BoxCollider>();
		Assert.True(renderer.enabled && collider.enabled);
		Play("wait 0.9");
		Assert.Equal(1f, Up(field).y);
		Play("wait 0.2");
		Vector3 up = Up(field);
		Play("wait 0.02");
		// A quarter turn about Z a frame.
		Assert.Equal(0f, up.x * Up(field).x + up.y * Up(field).y, 3);
		Play("goto 2 0 -3.5", "click", "wait 0.02");
		Assert.False(renderer.enabled);
		Assert.Equal(0f, collider.size.z);
		Assert.False(collider.enabled);
	}

	[Fact]
	public void LightnessFollowsNearestTileLightWithoutOvershooting() {
		StartLevel();
		LightDetector detector = Find<LightDetector>();
		Play("wait 1");
		Assert.Equal(0.5f, detector.lightness, 3);
		Assert.Equal(detector.lightness, Find<Music>().lightness);
		Play("wait 1.1");
		Assert.Equal(1f, detector.lightness);
		// Beside the wheel the middle pipe's light is nearest, and turning its pipe darkens it.
		Play("goto 2 0 -3.5", "click", "wait 2.1");
		Assert.Equal(0f, detector.lightness);
	}

	[Fact]
	public void MusicWaitsThenPlaysBothTracksSplitByLightness() {
		StartLevel();
		Music music = Find<Music>();
		AudioSource[] tracks = music.gameObject.GetComponents<AudioSource>();
		Assert.False(tracks[0].isPlaying || tracks[1].isPlaying);
		Play("wait 5.1");
		// Lightness is set by hand; after the next frame the first track has that volume and the
		// second has the rest, 0.75.
		music.lightness = 0.25f;
		Play("wait 0.02");
		Assert.True(tracks[0].isPlaying && tracks[1].isPlaying);
		Assert.Equal(0.25f, tracks[0].volume);
		Assert.Equal(0.75f, tracks[1].volume);
		PlayUntil(() => !tracks[0].isPlaying);
		Assert.False(tracks[1].isPlaying);
	}

	[Fact]
	public void SpawnerCyclesGhostsOnlyWhilePlayerIsFarAway() {
		Example.Start();
		// At z 15 the player is 5 units from the spawner at z 20, and 4 seconds outlast the
		// spawner's longest wait of 3 without a ghost appearing.
		Play("click", "goto 0 0 15", "wait 4");
		Assert.Equal(0, Ghosts());
		Play("goto 0 0 -6");
		PlayUntil(() => Ghosts() == 1);
		Ghost ghost = Find<Ghost>();
		// The spawner's place, raised by its height of 1.
		Assert.Equal(new Vector3(0f, 1f, 20f), ghost.transform.position);
		Play("wait 1");
		Assert.Equal(1f, ghost.fade, 3);
		PlayUntil(() => Ghosts() == 0);
		Assert.Equal(0f, ghost.fade);
		PlayUntil(() => Ghosts() == 1);
	}

	[Fact]
	public void FullyFadedGhostCatchesPlayerThenHomeLoads() {
		StartLevel();
		Play("wait 2.1");
		Ghost ghost = Find<Ghost>();
		Assert.Equal(-1f, ghost.transform.forward.z, 2);
		Assert.Equal(" _Fade 1.00 _Lightness 1.00", ghost.GetComponent<Renderer>().material.ToString());
		// Moving the player onto the ghost makes their boxes overlap, which the next frame reports
		// as a trigger.
		Play("goto 0 0 20", "wait 0.02");
		Assert.True(LoseShown());
		Play("wait 1.9");
		Assert.Equal("Level", Application.loadedLevelName);
		Play("wait 0.2");
		Assert.Equal("Home", Application.loadedLevelName);
	}

	[Fact]
	public void PartlyFadedGhostIsHarmless() {
		StartLevel();
		PlayUntil(() => Ghosts() == 1);
		Play("goto 0 0 20", "wait 3");
		Assert.False(LoseShown());
		Assert.Equal("Level", Application.loadedLevelName);
	}

	[Fact]
	public void SpinTurnsAboutLocalZAtRate() {
		StartLevel();
		Play("wait 0.98");
		Assert.Equal(-1f, Up(Find<Spin>()).x, 3);
	}

	[Fact]
	public void PlayingAgainPowersLevelAsTheFirstTime() {
		StartLevel();
		Play("wait 2.1", "goto 0 0 20", "wait 2.1");
		Assert.Equal("Home", Application.loadedLevelName);
		// Level is built anew by its builder, so all three pipes light up again.
		Play("click", "wait 0.02");
		Assert.Equal(new[] { true, true, true }, PipesOn());
	}
}
