// The host's part, which Unity's editor and player do for the game: the scenes and fighter prefabs
// built in code with blank placeholder art and sound, the players' input read from text, one line a
// frame or a run of frames, and the screen printed as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game without Unity. It registers the fighter prefabs and the three scene builders with
/// the stub engine. Each script line then becomes one or more frames of input, each frame advances
/// Engine.Frame, and the picture is printed whenever it differs from the last one printed.
/// </summary>
public static class Program
{
	/// <summary>
	/// Each frame is a sixtieth of a second, and the printed time is the frame count times this, so
	/// frame 1 prints 0.02 and frame 60 prints 1.00.
	/// </summary>
	private const float k_frameTime = 1f / 60f;

	public static void Main()
	{
		Run(Console.In, Console.Out);
	}

	public static void Run(TextReader input, TextWriter screen)
	{
		// The prefabs are made before the first scene loads, so they stay out of every scene.
		foreach (string fighter in new[] { "Granny", "Daddy", "Girl", "Dog" })
		{
			Resources.Add(fighter + "Character", MakeFighter(fighter.ToLowerInvariant()));
		}
		SceneManager.AddScene("Title", BuildTitle);
		SceneManager.AddScene("CharacterSelect", BuildCharacterSelect);
		SceneManager.AddScene("CombatScene", BuildCombatScene);
		// This only marks Title as pending: it is built at the start of the first Engine.Frame, so
		// no scene exists until the first script line runs.
		SceneManager.LoadScene("Title");
		int frame = 0;
		string shown = null;
		for (string line = input.ReadLine(); line != null; line = input.ReadLine())
		{
			// A comment line runs no frame at all, while an empty line still runs one frame with
			// nothing held.
			if (line.TrimStart().StartsWith("#"))
			{
				continue;
			}
			// "[frames] token ...": a held button's name or an axis as name=value.
			List<string> tokens = new List<string>(line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries));
			// A leading integer is the frame count, and text after a # is already cut off. So "30
			// LeftJoystickX_P1=1" gives 30 frames with that axis at 1 and no button held, and a
			// count of zero or less runs nothing for the line.
			int frames = 1;
			if (tokens.Count > 0 && int.TryParse(tokens[0], out int count))
			{
				frames = count;
				tokens.RemoveAt(0);
			}
			List<string> held = new List<string>();
			Dictionary<string, float> axes = new Dictionary<string, float>();
			foreach (string token in tokens)
			{
				string[] axis = token.Split('=');
				if (axis.Length == 2)
				{
					// A value that is not a number makes float.Parse throw and ends the run. A
					// token with two or more = signs splits into three or more parts and counts as
					// a held button.
					axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
				}
				else
				{
					held.Add(token);
				}
			}
			// Every frame of a run gets the same held set. SetFrame keeps the previous frame's
			// set, so GetButtonDown is true only on the first of those frames, and only if the
			// line before did not hold that button.
			for (int i = 0; i < frames; i++)
			{
				Input.SetFrame(held, axes);
				Engine.Frame(k_frameTime);
				frame++;
				string picture = Picture();
				// Unchanged pictures are not printed, so a long idle run may print nothing, and
				// each printed time is that of the frame that made the change.
				if (picture != shown)
				{
					screen.WriteLine(string.Create(CultureInfo.InvariantCulture, $"{frame * k_frameTime:0.00} {picture}"));
					shown = picture;
				}
			}
		}
	}

	// What shows, rounded so that only a visible change makes a new line.
	private static string Picture()
	{
		// Parts follow FindObjectsOfType, which lists components in creation order, so each part
		// of a scene keeps its place; the tests read the GranSlot part as the fourth
		// space-separated field.
		List<string> parts = new List<string> { SceneManager.activeSceneName };
		foreach (Component component in UnityEngine.Object.FindObjectsOfType<Component>())
		{
			switch (component)
			{
			// Text components match no case, so the title prompt shows only through its
			// CanvasRenderer alpha.
			case Image image when image.enabled:
				// fillAmount has two decimals, so 0.904 prints 0.90 and smaller changes make no
				// new line; an image with no sprite prints as "Name= 1.00".
				parts.Add(string.Create(CultureInfo.InvariantCulture, $"{image.gameObject.name}={image.sprite?.name} {image.fillAmount:0.00}"));
				break;
			case SpriteRenderer renderer:
				parts.Add(string.Create(CultureInfo.InvariantCulture, $"{renderer.sprite?.name}{(renderer.flipX ? " flipped" : "")} x={renderer.transform.position.x:0.0}"));
				break;
			case CanvasRenderer canvas:
				parts.Add(string.Create(CultureInfo.InvariantCulture, $"{canvas.gameObject.name} alpha={canvas.GetAlpha():0.0}"));
				break;
			// isPlaying is false whenever clip is null, so reading clip.name here cannot fail.
			case AudioSource audio when audio.isPlaying:
				parts.Add("playing " + audio.clip.name);
				break;
			}
		}
		return string.Join(" | ", parts);
	}

	/// <summary>
	/// The creation order here sets the order of the title's printed parts: the prompt's alpha,
	/// then the start sound while it plays.
	/// </summary>
	private static void BuildTitle()
	{
		GameObject prompt = new GameObject("Prompt");
		prompt.AddComponent<CanvasRenderer>();
		prompt.AddComponent<Text>();
		new GameObject("StartSound").AddComponent<AudioSource>().clip = new AudioClip("start", 1f);
		new GameObject("MainMenu").AddComponent<MainMenuManager>();
	}

	/// <summary>
	/// The slot images start with no sprite. Each cursor sprite is named as its field without the
	/// m_ prefix, so a slot showing playerOneOver prints as GranSlot=playerOneOver.
	/// </summary>
	private static void BuildCharacterSelect()
	{
		CharacterSelectionManager manager = Add<CharacterSelectionManager>(new GameObject("CharacterSelect"),
			("m_slotOne", MakeImage("GranSlot", null)), ("m_slotTwo", MakeImage("DadSlot", null)),
			("m_slotThree", MakeImage("DaughterSlot", null)), ("m_slotFour", MakeImage("DogSlot", null)));
		foreach (string cursor in new[] { "playerOneOver", "playerTwoOver", "playerOneSelected", "playerTwoSelected",
			"playerOneOverTwoSelected", "playerOneOverTwoOver", "playerTwoOverOneSelected", "playerOneSelectedTwoSelected" })
		{
			SetField(manager, "m_" + cursor, new Sprite(cursor));
		}
	}

	/// <summary>
	/// The fighters start 6 units apart. Only the health bars and the victory message start with a
	/// sprite; the combat test expects the p2-wins sprite to show after player two wins.
	/// </summary>
	private static void BuildCombatScene()
	{
		// Close enough for a punch to reach.
		Transform playerOneStart = new GameObject("PlayerOneStart").transform;
		playerOneStart.localPosition = new Vector3(-3f, 0f);
		Transform playerTwoStart = new GameObject("PlayerTwoStart").transform;
		playerTwoStart.localPosition = new Vector3(3f, 0f);
		Add<CombatGameManager>(new GameObject("CombatGameManager"),
			("m_playerOneStartPos", playerOneStart), ("m_playerTwoStartPos", playerTwoStart),
			("m_playerOneHealthBar", MakeImage("PlayerOneHealth", "p1-green")), ("m_playerTwoHealthBar", MakeImage("PlayerTwoHealth", "p2-green")),
			("m_playerOneSpecialImage", MakeImage("PlayerOneSpecial", null)), ("m_playerTwoSpecialImage", MakeImage("PlayerTwoSpecial", null)),
			("m_playerOnePortraitSprite", MakeImage("PlayerOnePortrait", null)), ("m_playerTwoPortraitSprite", MakeImage("PlayerTwoPortrait", null)),
			("m_playerOneHealthBarSprites", new[] { new Sprite("p1-yellow"), new Sprite("p1-red") }),
			("m_playerTwoHealthBarSprites", new[] { new Sprite("p2-yellow"), new Sprite("p2-red") }),
			("m_playerTwoVictorySprite", new Sprite("p2-wins")), ("m_victoryMessage", MakeImage("VictoryMessage", "p1-wins")));
	}

	/// <summary>
	/// Builds one fighter under its lower-case name, such as granny, with the idle sprite showing.
	/// Clip lengths matter because the stub AudioSource counts as playing only for its clip's
	/// length, for example 1 s for the intro and the victory.
	/// </summary>
	private static GameObject MakeFighter(string fighter)
	{
		GameObject prefab = new GameObject(fighter);
		Sprite[] idle = MakeSprites(fighter + "-idle", 1);
		prefab.AddComponent<SpriteRenderer>().sprite = idle[0];
		prefab.AddComponent<AudioSource>();
		prefab.AddComponent<Rigidbody2D>();
		Add<CharacterMovement>(prefab, ("m_idleSprites", idle), ("m_walkingSprites", MakeSprites(fighter + "-walk", 2)),
			("m_punchingSprites", MakeSprites(fighter + "-punch", 3)), ("m_kickingSprites", MakeSprites(fighter + "-kick", 3)),
			("m_damagedSprites", MakeSprites(fighter + "-hurt", 2)), ("m_dyingSprites", MakeSprites(fighter + "-dying", 6)),
			("m_blockingSprites", MakeSprites(fighter + "-block", 1)), ("m_specialSprites", MakeSprites(fighter + "-special", 3)),
			("m_deadSprites", MakeSprites(fighter + "-dead", 1)),
			("m_hitAudio", MakeClips(fighter + "-hit", 0.2f)), ("m_lightAttackAudio", MakeClips(fighter + "-punch", 0.2f)),
			("m_heavyAttacksAudio", MakeClips(fighter + "-kick", 0.2f)), ("m_introAudio", MakeClips(fighter + "-intro", 1f)),
			("m_victoryAudio", MakeClips(fighter + "-victory", 1f)), ("m_deathAudio", MakeClips(fighter + "-death", 0.5f)),
			("m_specialAudio", MakeClips(fighter + "-special", 0.5f)), ("m_blockingHitAudio", new AudioClip(fighter + "-blocked", 0.2f)));
		Add<CharacterFighting>(prefab, ("m_specialSpriteCharged", new Sprite(fighter + "-charged")),
			("m_specialSpriteGeneric", new Sprite(fighter + "-charging")), ("m_portraitSprite", new Sprite(fighter + "-portrait")));
		return prefab;
	}

	private static Image MakeImage(string name, string sprite)
	{
		Image image = new GameObject(name).AddComponent<Image>();
		image.sprite = sprite == null ? null : new Sprite(sprite);
		return image;
	}

	private static Sprite[] MakeSprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			// Frames are numbered from 0, so MakeSprites("granny-dying", 6) gives granny-dying0 to
			// granny-dying5.
			sprites[i] = new Sprite(name + i);
		}
		return sprites;
	}

	private static AudioClip[] MakeClips(string name, float length)
	{
		// Builds a one-clip array for the fields that take a list of sounds; m_blockingHitAudio
		// gets a single clip instead.
		return new[] { new AudioClip(name, length) };
	}

	// Serialized fields, private ones too, are set by name, as Unity's loader does.
	private static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
	{
		// The component is added first and its fields are set right after. Start runs only in the
		// next Engine.Frame, so it sees these values.
		T component = gameObject.AddComponent<T>();
		foreach ((string field, object value) in fields)
		{
			SetField(component, field, value);
		}
		return component;
	}

	private static void SetField(Component component, string field, object value)
	{
		// These flags do not find private fields of base classes. An unknown name makes GetField
		// return null and throws NullReferenceException, and a value of the wrong type makes
		// SetValue throw ArgumentException.
		component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
	}
}
