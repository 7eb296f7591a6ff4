// Each job of the game, run through the start's scenes and the engine stand-in's frame, one line a frame.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens with Game.Begin because the engine's scene, level and quit flag are static and
/// would carry over from the test before.
/// </summary>
public class GameTests {
	static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);
	static Vector3 At(string name) => Find(name).transform.position;
	static Color Colour(string name) => Find(name).GetComponent<Renderer>().material.color;
	static bool CameraOn(string name) => Find(name).GetComponent<Camera>().enabled;
	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);
	/// <summary>
	/// Each line is one Game.Step: a leading count repeats it that many frames with the same input.
	/// </summary>
	static void Run(params string[] lines) { foreach (var line in lines) Game.Step(line); }

	[Fact]
	public void StartNeedsAllFourJumps() {
		Game.Begin("Start");
		Run("P1Jump P2Jump P3Jump");
		Assert.Equal("Start", Engine.level);
		Run("P1Jump P2Jump P3Jump P4Jump");
		Assert.Equal("Basic", Engine.level);
	}

	[Fact]
	public void EscapeQuitsOnEveryScreen() {
		foreach (var level in new[] { "Start", "Basic", "Finish" }) {
			Game.Begin(level);
			// One empty frame first, so Escape is a fresh press compared with the frame before.
			Run("");
			Assert.False(Engine.quit);
			Run("Escape");
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void FinishReturnsToStartAfterItsDelay() {
		Game.Begin("Finish");
		// At 0.02 seconds a frame, 490 frames are 9.8 seconds and 510 are 10.2, so the switch to
		// Start must fall between them.
		Run("490");
		Assert.Equal("Finish", Engine.level);
		Run("20");
		Assert.Equal("Start", Engine.level);
	}

	[Fact]
	public void PlayerOneMovesOnWorldAxesAndTheOthersOnItsFacing() {
		Game.Begin("Basic");
		// Player1 starts at (-2, 1, -2), so each 50-frame second is expected to carry it 3 units,
		// first along x, then along z.
		Run("50 P1Horizontal=1", "50 P1Vertical=1");
		Near(1, At("Player1").x);
		Near(1, At("Player1").z);
		Run("P1Ability", "50 P1LookX=1", "50 P2Vertical=1");
		// Player2 starts at (2, 1, -2), so after Player1's turn its forward input is expected to
		// move it 3 along x, not z.
		Near(5, At("Player2").x);
		Near(-2, At("Player2").z);
	}

	[Fact]
	public void JumpRisesFallsBackAndLocksUntilLanding() {
		Game.Begin("Basic");
		Run("", "P2Jump", "", "");
		float top = At("Player2").y;
		// Player2 starts at y 1; the peak is expected between 0.5 and 0.9 above it, 20 frames of
		// 0.02 seconds giving the slack.
		Assert.InRange(top - 1, 0.5f, 0.5f + 20 * Time.deltaTime);
		Run("P2Jump P2Ability");
		float air = At("Player2").y;
		Run("");
		Assert.True(At("Player2").y < air);
		// Ability pressed while airborne is expected to make no light.
		Assert.Null(Find("Light(Clone)"));
		Run("50");
		Near(1, At("Player2").y);
		Run("P2Jump", "", "");
		Assert.True(At("Player2").y > 1.4f);
	}

	[Fact]
	public void PlayerOneViewTurnsPitchesAndResets() {
		Game.Begin("Basic");
		Run("P1Ability");
		Assert.True(CameraOn("CameraFirst"));
		Assert.False(CameraOn("CameraThird"));
		Run("50 P1Horizontal=1 P1LookX=1", "50 P1LookY=1");
		Near(-2, At("Player1").x);
		Near(90, Find("Player1").transform.rotation.eulerAngles.y);
		Near(-60, Find("CameraFirst").transform.localEulerAngles.x);
		Run("P1Ability");
		Assert.False(CameraOn("CameraFirst"));
		Assert.True(CameraOn("CameraThird"));
		Near(0, Find("Player1").transform.rotation.eulerAngles.y);
	}

	[Fact]
	public void PlayerTwoLightFadesAndWaitsItsDelay() {
		Game.Begin("Basic");
		Run("P2Ability");
		var light = Find("Light(Clone)");
		// Player2's start (2, 1, -2) raised by 0.5.
		Assert.Equal("(2.00, 1.50, -2.00)", light.transform.position.ToString());
		Assert.Equal(8, light.GetComponent<Light>().intensity);
		Run("", "P2Ability", "48");
		// The second press two frames later must not add another light.
		Assert.Single(Engine.scene, g => g.name == "Light(Clone)");
		Near(8 - 8f / 3, light.GetComponent<Light>().intensity);
		Run("110");
		Assert.Null(Find("Light(Clone)"));
	}

	[Fact]
	public void PlayerThreeSwapsWithTheHighlightedPlayerInRange() {
		Game.Begin("Basic");
		Run("P3Ability");
		Assert.Equal(Color.white, Colour("Player2"));
		Run("105 P3Ability");
		Assert.Equal(new Color(0, 0, 1), Colour("Player2"));
		Assert.Equal(Color.white, Colour("Player4"));
		Run("");
		Assert.Equal(new Color(1, 1, 0), Colour("Player4"));
		// After the swap Player3 stands at Player4's start and Player4 at Player3's.
		Assert.Equal("(0.00, 1.00, 2.00)", At("Player3").ToString());
		Assert.Equal("(0.00, 1.00, -4.00)", At("Player4").ToString());

		Game.Begin("Basic");
		Run("P3Ability", "70 P3Ability P2Horizontal=1 P3Horizontal=-1", "");
		Assert.Equal(new Color(0, 0, 1), Colour("Player2"));
		Near(6.2f, At("Player2").x);
		Near(-4.2f, At("Player3").x);
	}

	[Fact]
	public void PlayerFourBlastsTheBoxOfEachStageToTheFinish() {
		Game.Begin("Basic");
		var player = Find("Player4").GetComponent<SimpleCharacterController>();
		Run("P1Ability", "30 P4Vertical=1", "P4Ability");
		Assert.All(new[] { "Player1", "Player2", "Player3", "Player4" }, p => Assert.Equal("(0.00, 1.00, 0.00)", At(p).ToString()));
		Assert.True(CameraOn("CameraThird"));
		Assert.Equal(1, player.curStage);
		// LevelRoot started at (30, 0, 0), so it is expected one unit lower once the first stage
		// is passed.
		Assert.Equal("(30.00, -1.00, 0.00)", At("LevelRoot").ToString());
		Assert.Equal(0.8f, Find("LevelRoot").transform.localScale.x);
		Assert.Equal(0.2f, Colour("Floor").a);
		Assert.Null(Find("Block00").transform.parent);
		Assert.NotNull(Find("Block10").transform.parent);
		Run("", "P4Ability");
		// Only the copy counts: the Blast prefab was made outside the scene, where
		// FindGameObjectsWithTag does not look.
		Assert.Single(GameObject.FindGameObjectsWithTag("ParticleDestroy"));
		Run("250");
		Near(0.6f, Colour("Floor").a);
		// Unparented, Block00 no longer follows LevelRoot at y -1 and is expected to have fallen
		// below it.
		Assert.True(At("Block00").y < -1);
		Assert.Null(Find("Blast(Clone)"));
		Run("260");
		Near(1, Colour("Floor").a);
		// Find gives null once an object is destroyed, since the frame removes it from
		// Engine.scene.
		Assert.Null(Find("Block00"));
		Assert.NotNull(Find("Block10"));

		Run("70 P4Vertical=1", "P4Ability");
		Assert.Equal(1, player.curStage);
		Near(4.2f, At("Player4").z);
		Run("70 P4Horizontal=1", "70 P4Vertical=-1", "P4Ability");
		Assert.Equal(2, player.curStage);
		Run("70 P4Horizontal=-1", "P4Ability");
		Assert.Equal("Finish", Engine.level);
	}
}
