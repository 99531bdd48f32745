// The host's part for the scenes: builds "Menu" and "GameScene" with the objects, fields and prefabs
// that the scripts look up, as the engine's scene files would. Sprites are blank and carry a name.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>Reads the saved PlayerPrefs and starts afresh on the Menu scene.</summary>
	public static void Start(string prefsFile)
	{
		PlayerPrefs.Load(prefsFile);
		Engine.Register("Menu", Menu);
		Engine.Register("GameScene", Game);
		Engine.Start("Menu");
	}

	static void Menu()
	{
		GameObject movie = Make("Movie");
		movie.AddComponent<RawImage>();
		movie.AddComponent<PlayMovie>().movie = new MovieTexture { name = "IntroMovie", duration = 4 };

		GameObject menuPanel = Make("MenuPanel");
		GameObject prompt = Make("Prompt", null, 0, -100);
		prompt.AddComponent<Text>();
		prompt.AddComponent<TextoParpadeo>();
		prompt.AddComponent<PressAnyKey>().MenuPanel = menuPanel;

		GameObject buttons = Make("Buttons");
		AnimatorController hover = buttons.AddComponent<AnimatorController>();
		// The buttons sit under MenuPanel at y 0, -60 and -120, so they stay hidden until the
		// panel is made active.
		hover.PlayButton = Button("PlayButton", menuPanel, 0);
		hover.CreditsButton = Button("CreditsButton", menuPanel, -60);
		hover.LeaderButtton = Button("LeaderButton", menuPanel, -120);
		ButtonsController controller = buttons.AddComponent<ButtonsController>();
		controller.MenuPanel = menuPanel;
		controller.CreditsPanel = Make("CreditsPanel");
		controller.HighScorePanel = Make("HighScorePanel");
		Make("HighScore", controller.HighScorePanel);
		controller.GameSceneName = "GameScene";
		Sounds(buttons, "Intro", "Glitch");
		// The panels are hidden only after everything is attached, so GameObject.Find and the
		// frame loop skip them and their children until a script shows one.
		foreach (GameObject panel in new[] { menuPanel, controller.CreditsPanel, controller.HighScorePanel })
			panel.SetActive(false);

		Make("LeaderBoardManager").AddComponent<LeaderBoardManager>();
		// The prefab gets no messages, and putting it in Resources.items lets
		// Resources.Load("HighScoreText") return it.
		GameObject highScoreText = Engine.Prefab("HighScoreText");
		highScoreText.AddComponent<Text>();
		Resources.items["HighScoreText"] = highScoreText;
	}

	static void Game()
	{
		GameObject manager = Make("GameManager");
		Sounds(manager, "Bad", "Good", "Combo", "Decode", "Glitch", "Game");
		GameManagerController game = manager.AddComponent<GameManagerController>();
		game.scoreText = Make("Score", manager, -12, 9).AddComponent<Text>();
		game.multiplierText = Make("Multiplier", manager, -12, 8).AddComponent<Text>();
		game.multiplierText.text = "x1";
		game.losingAlertPanel = Make("LosingAlert", manager).AddComponent<Image>();
		game.losingAlertPanel.color = new Color(1, 0, 0, 0);
		game.PanelLose = Make("PanelLose", manager);
		game.PlayerName = Make("PlayerName", game.PanelLose);
		game.PlayerName.AddComponent<Text>();
		game.PanelLose.SetActive(false);

		GameObject server = Make("Server");
		server.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "server" };
		// Sprites gives each Sprite field a sprite named after it, so a sprite's name tells which
		// field is shown (serverRed, for instance).
		game.waveManager = Sprites(server.AddComponent<WaveGeneratorController>());
		game.waveManager.gameManager = game;
		game.waveManager.wave = Wave("Wave", new Color(0, 0, 1));
		game.waveManager.badWave = Wave("BadWave", new Color(1, 0, 0));
		// With a cool-down of 2, the tests see the first wave leave between 1.9 s and 2.1 s.
		game.waveManager.coolDown = 2;
		game.waveManager.badWaveChance = 0.3f;

		// The receptor starts on the server: its start position is the centre of its circle.
		GameObject receptor = Make("Receptor");
		receptor.tag = "Receptor";
		// A radius of 1 round the receptor's centre; the waves' EdgeCollider2D has size 0, so a
		// wave touches when its centre is within 1 unit.
		receptor.AddComponent<CircleCollider2D>().radius = 1;
		game.receptor = Sprites(receptor.AddComponent<ReceptorController>());
		// Uses the receptorBlue sprite that Sprites has just made, so these two lines must keep
		// their order.
		receptor.AddComponent<SpriteRenderer>().sprite = game.receptor.receptorBlue;
		game.receptor.open = true;
		game.receptor.angle = 90;
		game.receptor.radius = 5;
		game.receptor.velocity = 180;
		game.receptor.path = Engine.Prefab("Path");
		game.receptor.path.AddComponent<LineRenderer>();

		GameObject combination = Engine.Prefab("Combination");
		combination.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "backlog" };
		CombinationController entry = Sprites(combination.AddComponent<CombinationController>());
		entry.arrowPrefab = Engine.Prefab("Arrow");
		entry.arrowPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "arrow" };
		game.decodeManager = Make("Decoder", null, 12, 6).AddComponent<DecodeController>();
		game.decodeManager.gameManager = game;
		game.decodeManager.combinationPrefab = combination;
		game.decodeManager.maxBacklog = 5;
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject made = new GameObject(name);
		// The parent is set before the position, so x and y are world coordinates; the Transform
		// setter stores them relative to the parent.
		made.transform.parent = parent?.transform;
		made.transform.position = new Vector3(x, y);
		return made;
	}

	static GameObject Button(string name, GameObject panel, float y)
	{
		GameObject button = Make(name, panel, 0, y);
		button.AddComponent<Animator>();
		return button;
	}

	static void Sounds(GameObject owner, params string[] names)
	{
		// Each owner gets one AudioClips child holding one AudioSource per name; a source that
		// plays prints "sound" and its object's name.
		GameObject clips = Make("AudioClips", owner);
		foreach (string name in names)
			Make(name, clips).AddComponent<AudioSource>();
	}

	static GameObject Wave(string name, Color color)
	{
		GameObject wave = Engine.Prefab(name);
		wave.tag = "Wave";
		// The end colour tells the two prefabs apart: blue for Wave, red for BadWave.
		wave.AddComponent<LineRenderer>().endColor = color;
		wave.AddComponent<EdgeCollider2D>();
		Make("Particles", wave).AddComponent<ParticleSystem>();
		wave.AddComponent<WaveController>().velocity = 0.05f;
		return wave;
	}

	/// <summary>Gives each Sprite field a blank sprite named after the field.</summary>
	static T Sprites<T>(T script)
	{
		// Only public fields typed exactly Sprite are filled; any other field is left as it is.
		foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(Sprite)))
			field.SetValue(script, new Sprite { name = field.Name });
		return script;
	}
}
