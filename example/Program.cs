// The start: plays the host's part for the game's scripts, reading one command a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Prefs are read first, and both scenes are registered before Engine.Start, which builds the named
// scene at once and would fail on a name that is not registered; calling Start again clears every
// object and timer and builds the Menu anew.
Scenes.Start(Path.Combine(AppContext.BaseDirectory, "playerprefs.json"));
Console.WriteLine(Commands.Help);
string line;
// Input ends at the end of the stream or on "quit"; Engine.Quit then sends OnApplicationQuit to
// every live script.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	try
	{
		Commands.Run(line);
	}
	catch (Exception e)
	{
		// A method reached through reflection throws its error wrapped, so the inner message is
		// shown; a bad number or an unknown method only prints, and the loop goes on.
		Console.WriteLine((e.InnerException ?? e).Message);
	}
}
Engine.Quit();

public static class Commands
{
	public const string Help = "commands: wait S, press KEY, hold KEY S, click METHOD, type TEXT, show, quit";

	public static void Run(string line)
	{
		// Splits at the first space only: "hold d 0.25" gives the command "hold" and the rest "d
		// 0.25", and typed text keeps its spaces.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "wait": Engine.Run(float.Parse(rest)); break;
			// Held for 0 s, which still runs one frame, since Engine.Run runs at least one.
			case "press": Engine.Hold(rest, 0); break;
			case "hold": Engine.Hold(rest.Split(' ')[0], float.Parse(rest.Split(' ')[1])); break;
			case "click": Click(rest); break;
			case "type": GameObject.Find("PlayerName").GetComponent<Text>().text = rest; break;
			case "show": Engine.objects.Where(g => g.transform.parent == null).ToList().ForEach(g => Show(g.transform, "")); break;
			case "": break;
			default: Console.WriteLine(Help); break;
		}
	}

	/// <summary>A button or pointer event: the public method on the active object that has it, then a frame.</summary>
	static void Click(string method)
	{
		// First throws when no active object has a script with a public parameterless method of
		// that name; the object earliest in Engine.objects wins.
		MonoBehaviour target = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>())
			.First(b => b.GetType().GetMethod(method, Type.EmptyTypes) != null);
		target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
		Engine.Run(0);
	}

	static void Show(Transform t, string indent)
	{
		GameObject g = t.gameObject;
		if (!g.activeInHierarchy)
			return;
		// The % 360 turns a z angle that rounds up to 360 into 0.
		string shown = $"{indent}{g.name} {t.position} {Math.Round(t.rotation.eulerAngles.z) % 360}°";
		if (g.GetComponent<Text>() is Text text)
			shown += $" \"{text.text}\"";
		if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.enabled)
			shown += $" sprite {sprite.sprite?.name} alpha {sprite.color.a:0.##}";
		if (g.GetComponent<Image>() is Image image)
			shown += $" alpha {image.color.a:0.##}";
		if (g.GetComponent<RawImage>() is RawImage raw)
			shown += raw.enabled ? " shown" : " hidden";
		if (g.GetComponent<Animator>() is Animator animator)
			shown += string.Concat(animator.bools.Select(b => $" {b.Key}={b.Value}"));
		if (g.GetComponent<Collider2D>() is Collider2D collider && collider.enabled)
			shown += $" collider {collider.centre}";
		Console.WriteLine(shown);
		for (int i = 0; i < t.childCount; i++)
			Show(t.GetChild(i), indent + "  ");
	}
}
