/*
 * Plays through the Menu and GameScene and asserts on what GameObject.Find, the UI texts, the
 * sprites' names and the captured console show. Send, Catch and Miss set the server's fields to
 * release a wave in a chosen direction toward or away from the receptor, and Decode presses the
 * spotlight's arrows in order, so most tests build their state from these four. GameObject.Find
 * returns null for inactive or destroyed objects, which is how a test checks that a panel is
 * hidden or gone. Parallel runs are turned off because the engine, Time, PlayerPrefs and Console
 * are static and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the stand-in's frame loop, with the example's commands, and
/// reads what the screen shows. Each test starts the engine afresh with its own PlayerPrefs file.
/// </summary>
public class GameTests : IDisposable
{
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// A fresh temp file for each test, so saved scores never carry over; Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

	public GameTests()
	{
		// Redirected before the scene is built, so every printed sound is captured.
		Console.SetOut(output);
		Scenes.Start(prefs);
	}

	public void Dispose() => File.Delete(prefs);

	static void Run(string command) => Commands.Run(command);
	static GameObject Find(string name) => GameObject.Find(name);
	static string Text(string name) => Find(name).GetComponent<Text>().text;
	static string Sprite(Transform t) => t.GetComponent<SpriteRenderer>().sprite.name;
	static float Alert => Find("LosingAlert").GetComponent<Image>().color.a;
	static WaveGeneratorController Server => Find("Server").GetComponent<WaveGeneratorController>();
	static IEnumerable<Transform> Children(string name) => Children(Find(name).transform);
	static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);
	/// <summary>
	/// Spotlight is the Decoder child whose sprite renderer is off; Queued are the ones still
	/// drawn, in child order.
	/// </summary>
	static Transform Spotlight => Children("Decoder").First(c => !c.GetComponent<SpriteRenderer>().enabled);
	static List<Transform> Queued => Children("Decoder").Where(c => c.GetComponent<SpriteRenderer>().enabled).ToList();
	static int Errors => Queued.Count(c => Sprite(c) == "backlogError");
	/// <summary>
	/// Turns each arrow's z angle into its key: 0 is right, 90 up, 180 left and 270 down; 359.8
	/// rounds to 4, and % 4 makes it right.
	/// </summary>
	static List<string> Keys(Transform combination) =>
		Children(combination).Select(a => new[] { "right", "up", "left", "down" }[(int)Math.Round(a.rotation.eulerAngles.z / 90) % 4]).ToList();

	static void At(float x, float y, Vector3 position)
	{
		Assert.Equal(x, position.x, 2);
		Assert.Equal(y, position.y, 2);
	}

	/// <summary>GameScene with no wave on its way until the test sends one.</summary>
	static void Play()
	{
		Run("click Play");
		// A huge cool-down stops the server from sending waves by itself.
		Server.coolDown = 1e9f;
	}

	/// <summary>One wave leaves the server now, in the given direction.</summary>
	static void Send(float direction, float badWaveChance = 0)
	{
		// Both prefabs are set, because either may be cloned; the angle field gets direction + 90,
		// so Send(90) sets 180.
		foreach (GameObject prefab in new[] { Server.wave, Server.badWave })
		{
			prefab.GetComponent<WaveController>().randomAngle = false;
			prefab.GetComponent<WaveController>().angle = direction + 90;
		}
		Server.badWaveChance = badWaveChance;
		// A cool-down of 0 for the one frame run here lets a wave out, and it is raised again at
		// once.
		Server.coolDown = 0;
		Engine.Frame();
		Server.coolDown = 1e9f;
	}

	/// <summary>Sends waves that the receptor, at 90 degrees, catches.</summary>
	static void Catch(int count)
	{
		for (int i = 0; i < count; i++)
			Send(90);
		// 1.5 s lets the waves reach the receptor.
		Run("wait 1.5");
	}

	/// <summary>Sends waves away from the receptor, and waits until they are lost.</summary>
	static void Miss(int count)
	{
		for (int i = 0; i < count; i++)
			Send(-90);
		Run("wait 2");
	}

	static void Decode() => Keys(Spotlight).ForEach(key => Run("press " + key));

	[Fact]
	public void PromptBlinks()
	{
		// The prompt is blank at 0.25 s, shows at 0.75 s and is blank again at 1.25 s.
		Run("wait 0.25");
		Assert.Equal("", Text("Prompt"));
		Run("wait 0.5");
		Assert.Equal("_Press Any Key", Text("Prompt"));
		Run("wait 0.5");
		Assert.Equal("", Text("Prompt"));
	}

	[Fact]
	public void AnyKeyShowsMenu()
	{
		Run("wait 0.1");
		Assert.Null(Find("MenuPanel"));
		Run("press x");
		Assert.NotNull(Find("MenuPanel"));
		Assert.Null(Find("Prompt"));
	}

	[Fact]
	public void MovieShowsWhilePlaying()
	{
		RawImage movie = Find("Movie").GetComponent<RawImage>();
		// The intro movie lasts 4 s: it is playing at 3.9 s and stopped at 4.1 s.
		Run("wait 3.9");
		Assert.True(movie.enabled);
		Assert.Equal("IntroMovie", movie.texture.name);
		Run("wait 0.2");
		Assert.False(movie.enabled);
	}

	[Fact]
	public void GlitchSoundsAfterThreeSeconds()
	{
		Run("wait 2.9");
		Assert.DoesNotContain("sound Glitch", output.ToString());
		Run("wait 0.2");
		Assert.Contains("sound Glitch", output.ToString());
	}

	[Fact]
	public void MenuNavigation()
	{
		Run("press return");
		Run("click CreditsButton");
		Assert.NotNull(Find("CreditsPanel"));
		Assert.Null(Find("MenuPanel"));
		Run("click BacktoMenu");
		Run("click HighScoreButton");
		Assert.NotNull(Find("HighScorePanel"));
		Assert.Null(Find("MenuPanel"));
		Run("click BacktoMenu");
		Assert.NotNull(Find("MenuPanel"));
		Assert.Null(Find("CreditsPanel"));
		Assert.Null(Find("HighScorePanel"));
		Run("click Play");
		Assert.NotNull(Find("GameManager"));
		Assert.Null(Find("Buttons"));
	}

	[Fact]
	public void ButtonsHover()
	{
		Run("press return");
		Run("click HoverPlayOn");
		Assert.True(Find("PlayButton").GetComponent<Animator>().bools["Hover"]);
		Run("click HoverPlayOff");
		Run("click HoverCreditsOn");
		Assert.False(Find("PlayButton").GetComponent<Animator>().bools["Hover"]);
		Assert.True(Find("CreditsButton").GetComponent<Animator>().bools["Hover"]);
	}

	[Fact]
	public void LeaderboardIsShownAndKeptAfterQuit()
	{
		LeaderBoardManager.Instance.SaveHighScore("Ann", 30);
		LeaderBoardManager.Instance.SaveHighScore("Bob", 50);
		// Quit sends OnApplicationQuit, then Scenes.Start rereads the same prefs file, so the
		// scores must have reached the file.
		Engine.Quit();
		Scenes.Start(prefs);
		Run("click HighScoreButton");
		Assert.Equal(new[] { "Bob: 50", "Ann: 30" }, Children("HighScore").Select(t => t.GetComponent<Text>().text));
		Assert.Equal(new[] { -240f, -280f }, Children("HighScore").Select(t => t.position.y));
	}

	[Fact]
	public void LeaderboardRanking()
	{
		LeaderBoardManager board = LeaderBoardManager.Instance;
		board.SaveHighScore("zero", 0);
		Assert.False(PlayerPrefs.HasKey("HighScore1score"));
		for (int i = 1; i <= 10; i++)
			board.SaveHighScore("p" + i, i * 10);
		board.SaveHighScore("tie", 50);
		board.SaveHighScore("low", 5);
		// There are only ten places: the tie goes below p5, which already holds 50, and 5 is too
		// low to enter.
		Assert.Equal(new[] { "p10", "p9", "p8", "p7", "p6", "p5", "tie", "p4", "p3", "p2" },
			Enumerable.Range(1, 11).Select(i => PlayerPrefs.GetString("HighScore" + i + "name")).Where(n => n != ""));
		board.ClearLeaderBoard();
		Assert.DoesNotContain(Enumerable.Range(1, 10), i => PlayerPrefs.HasKey("HighScore" + i + "name"));
	}

	[Fact]
	public void ReceptorMovesAndToggles()
	{
		Play();
		Run("wait 0.1");
		Transform receptor = Find("Receptor").transform;
		At(0, 5, receptor.position);
		Assert.Equal(42, Find("Path").GetComponent<LineRenderer>().numPositions);
		// "hold d 0.25" is 15 frames; at the velocity of 180 set by Scenes the receptor moves from
		// 90° to 135°, so it sits at (5 cos 135°, 5 sin 135°) = (-3.54, 3.54); holding a for 0.5 s
		// turns it back 90° to 45°.
		Run("hold d 0.25");
		At(-3.54f, 3.54f, receptor.position);
		Assert.Equal(135, receptor.rotation.eulerAngles.z, 1);
		Run("hold a 0.5");
		At(3.54f, 3.54f, receptor.position);
		Run("press space");
		Assert.Equal("receptorRed", Sprite(receptor));
		Run("press space");
		Assert.Equal("receptorBlue", Sprite(receptor));
	}

	[Fact]
	public void WavesLeaveAfterCoolDown()
	{
		Run("click Play");
		// A chance of 1 makes the wave released after the 2 s cool-down a bad one.
		Server.badWaveChance = 1;
		Run("wait 1.9");
		Assert.Null(Find("BadWave(Clone)"));
		Run("wait 0.2");
		Assert.Equal(1, Find("BadWave(Clone)").GetComponent<LineRenderer>().endColor.r);
		Assert.Equal("serverRed", Sprite(Server.transform));
		Server.badWaveChance = 0;
		Run("wait 2");
		Assert.Equal(1, Find("Wave(Clone)").GetComponent<LineRenderer>().endColor.b);
		Assert.Equal("serverBlue", Sprite(Server.transform));
	}

	[Fact]
	public void CaughtWaveQueuesCombination()
	{
		Play();
		Catch(1);
		Assert.Contains("sound Good", output.ToString());
		Assert.Equal(4, Spotlight.childCount);
		Assert.Equal("x1", Text("Multiplier"));
	}

	[Fact]
	public void WrongStateOrMissQueuesError()
	{
		Play();
		// Space switches the receptor to red, which then catches a bad wave without error; the
		// good wave caught later while red counts as an error and drops the multiplier to x1.
		Run("press space");
		Send(90, badWaveChance: 1);
		Run("wait 1.5");
		Decode();
		Assert.Equal("x2", Text("Multiplier"));
		Catch(1);
		Assert.Equal("x1", Text("Multiplier"));
		Assert.Equal(1, Errors);
		Send(90, badWaveChance: 1);
		Run("wait 1.5");
		Decode();
		// A miss also queues an error and leaves the multiplier at x1.
		Miss(1);
		Assert.Equal("x1", Text("Multiplier"));
		Assert.Equal(2, Errors);
	}

	[Fact]
	public void DecodingScores()
	{
		Play();
		Catch(2);
		Transform spotlight = Spotlight;
		At(-4.5f, 9, spotlight.GetChild(0).position);
		List<string> keys = Keys(spotlight);
		Run("press " + keys[0]);
		Assert.Equal("spotlightSuccess", Sprite(spotlight.GetChild(0)));
		Assert.Equal("spotlightIdle", Sprite(spotlight.GetChild(1)));
		keys.Skip(1).ToList().ForEach(key => Run("press " + key));
		// One decoded combination at x1 scores between 6 and 9.
		Assert.InRange(int.Parse(Text("Score")), 6, 9);
		Assert.Equal("x2", Text("Multiplier"));
		Assert.Contains("sound Decode", output.ToString());
		// The destroyed spotlight compares equal to null, and the next caught combination has
		// taken its place.
		Assert.True(spotlight == null);
		Assert.Empty(Queued);
		Assert.Equal(4, Spotlight.childCount);
	}

	[Fact]
	public void WrongKeyResetsCombination()
	{
		Play();
		Catch(2);
		Decode();
		Transform spotlight = Spotlight;
		List<string> keys = Keys(spotlight);
		Run("press " + new[] { "up", "down", "left", "right" }.First(k => k != keys[0]));
		Assert.Equal("spotlightFail", Sprite(spotlight.GetChild(0)));
		Assert.Equal("x1", Text("Multiplier"));
		Run("press " + keys[0]);
		Assert.Equal("spotlightFail", Sprite(spotlight.GetChild(0)));
		Run("wait 0.2");
		Assert.All(Children(spotlight), arrow => Assert.Equal("spotlightIdle", Sprite(arrow)));
		keys.ForEach(key => Run("press " + key));
		Assert.Equal("x2", Text("Multiplier"));
	}

	[Fact]
	public void BacklogStacksAndFades()
	{
		Play();
		Catch(4);
		// With Catch(4) there is one spotlight and three queued entries, 1.6 apart going down from
		// the Decoder's y of 6.
		Assert.Equal(new[] { 6, 4.4, 2.8 }, Queued.Select(c => Math.Round(c.position.y, 2)));
		Decode();
		Assert.Equal(new[] { 6, 4.4 }, Queued.Select(c => Math.Round(c.position.y, 2)));
		At(12 - 2.4f, 4.4f, Queued[1].GetChild(0).position);
		Assert.Equal(new[] { 1, 0.84 }, Queued.Select(c => Math.Round(c.GetChild(0).GetComponent<SpriteRenderer>().color.a, 2)));
	}

	[Fact]
	public void ErrorsClearSixSecondsApart()
	{
		Play();
		Miss(2);
		// Errors clear one at a time: the first between 5.6 s and 5.9 s after the misses are lost,
		// and the next about 6 s later, with the remaining entry moved up to y 6.
		Run("wait 5.6");
		Assert.Equal(2, Errors);
		Run("wait 0.3");
		Assert.Equal(1, Errors);
		Assert.Equal(6, Queued[0].position.y, 2);
		Run("wait 5.6");
		Assert.Equal(1, Errors);
		Run("wait 0.3");
		Assert.Equal(0, Errors);
	}

	[Fact]
	public void BacklogOverLimitLoses()
	{
		Play();
		Miss(6);
		// Six errors pass maxBacklog 5 and raise the alert to alpha 0.3; the lose panel appears
		// 2.5 to 3 s later, the game pauses with timeScale 0, and the Decoder and Server are gone.
		Assert.Equal(0.3f, Alert);
		Run("wait 2.5");
		Assert.Null(Find("PanelLose"));
		Run("wait 0.5");
		Assert.NotNull(Find("PanelLose"));
		Assert.Equal(0, Time.timeScale);
		Assert.Null(Find("Decoder"));
		Assert.Null(Find("Server"));
	}

	[Fact]
	public void DecodingBackToLimitLiftsAlert()
	{
		Play();
		// Seven caught waves raise the alert; decoding one lifts it, and no loss follows 3.5 s
		// later.
		Catch(7);
		Assert.Equal(0.3f, Alert);
		Decode();
		Assert.Equal(0, Alert);
		Run("wait 3.5");
		Assert.Null(Find("PanelLose"));
		Assert.NotNull(Find("Decoder"));
	}

	[Fact]
	public void ClearingErrorBackToLimitLiftsAlert()
	{
		Play();
		Miss(1);
		Run("wait 3.5");
		// One error plus six caught waves raise the alert; once the error clears, the alert lifts.
		Catch(6);
		Assert.Equal(0.3f, Alert);
		Run("wait 2.5");
		Assert.Equal(0, Alert);
		Run("wait 3");
		Assert.NotNull(Find("Decoder"));
	}

	[Fact]
	public void PlayAgainSavesScoreAndRestarts()
	{
		Play();
		Catch(1);
		Decode();
		string score = Text("Score");
		Miss(6);
		Run("wait 3.5");
		// The name goes into the PlayerName text on the lose panel, and ButtonPlayAgain stores it
		// with the score as first place and restarts the scene.
		Run("type Ann");
		Run("click ButtonPlayAgain");
		Assert.Equal("Ann", PlayerPrefs.GetString("HighScore1name"));
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore1score").ToString());
		Assert.Equal(1, Time.timeScale);
		// After 0.1 s the new GameScene is running with a score of 0.
		Run("wait 0.1");
		Assert.Equal("0", Text("Score"));
		Assert.Null(Find("PanelLose"));
		Assert.NotNull(Find("Server"));
	}
}
