// The engine's host part on the console: puts the two scenes that the scripts load in the build (made
// in code, with the objects that their inspector fields point to), loads Menu, runs frames and takes
// one player action per line of standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Program {
	/// <summary>The Menu's buttons and toggles, each with the call it is wired to.</summary>
	static readonly List<(Component ui, string call)> wired = new List<(Component ui, string call)>();
	static GameObject canvas;

	public static void Main() {
		bool quit = false;
		Application.quitting += () => quit = true;
		Launch();
		Console.WriteLine(Show());
		string line;
		while (!quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Act(line);
			Console.WriteLine(Show());
		}
	}

	public static void Launch() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		SceneManager.AddToBuild("Menu", Menu);
		SceneManager.AddToBuild("Game", Game);
		SceneManager.LoadScene(0);
		Engine.Frame();
	}

	/// <summary>
	/// "wait seconds" lets time pass, "key Name" presses a key for a frame, and "Component.Method
	/// [value]" taps what is wired to that public method, then a frame runs.
	/// </summary>
	public static void Act(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words[0] == "wait") {
			Engine.Run(float.Parse(words[1]));
			return;
		}
		if (words[0] == "key" && Enum.TryParse(words[1], out KeyCode key)) {
			Input.Press(key);
			Engine.Frame();
			return;
		}
		string[] call = words[0].Split('.');
		Type type = typeof(GameManager).Assembly.GetType(call[0]);
		Object target = type == null ? null : Object.FindObjectOfType(type);
		MethodInfo method = target ? type.GetMethod(call.Last()) : null;
		if (method == null || method.GetParameters().Length != words.Length - 1) {
			Console.WriteLine("nothing here to tap for " + line);
			return;
		}
		object[] args = method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType)).ToArray();
		foreach (var (ui, _) in wired.Where(w => w.call == string.Join(" ", words) || w.call == words[0])) {
			if (ui is Button button && !button.interactable) {
				Console.WriteLine(line + ": the button is locked");
				return;
			}
			if (ui is Toggle toggle)
				toggle.isOn = args.FirstOrDefault() as bool? ?? true;
		}
		method.Invoke(target, args);
		Engine.Frame();
	}

	/// <summary>What the player sees and hears: the active panels and their widgets.</summary>
	public static string Show() {
		StringBuilder text = new StringBuilder();
		text.AppendLine($"[{SceneManager.GetSceneAt(0).name}] volume {AudioListener.volume}, time scale {Time.timeScale}, quality {QualitySettings.GetQualityLevel()}");
		text.AppendLine("  objects: " + string.Join(", ", SceneManager.GetSceneAt(0).GetRootGameObjects().Where(o => o.activeSelf && o != canvas).Select(o => o.name)));
		RCC_Camera rig = Object.FindObjectOfType<RCC_Camera>();
		if (rig) {
			Transform car = rig.playerCar.transform;
			text.AppendLine($"  camera {rig.cameraMode} on {car.name} at {car.position} heading {car.eulerAngles.y:0}");
		}
		foreach (Transform panel in canvas.transform)
			Describe(panel, text, "  ");
		return text.ToString();
	}

	static void Describe(Transform t, StringBuilder text, string indent) {
		if (!t.gameObject.activeSelf)
			return;
		text.Append(indent + t.name);
		if (t.GetComponent<Text>() is Text label)
			text.Append(": \"" + label.text + "\"");
		if (t.GetComponent<Toggle>() is Toggle toggle)
			text.Append(toggle.isOn ? " [x]" : " [ ]");
		if (t.GetComponent<Slider>() is Slider slider)
			text.Append(" = " + slider.value);
		if (t.GetComponent<Button>() is Button button)
			text.Append(button.interactable ? " (button)" : " (locked)");
		text.AppendLine();
		foreach (Transform child in t)
			Describe(child, text, indent + "  ");
	}
}
