// The start: the host's part of Unity. It loads the start scene, runs the frame loop and takes typed
// commands on standard input (see README). Debug.Log and the screen print to standard output.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class HostProgram
{
	public const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Command(line, Console.Out) || FrameLoop.QuitRequested) break;
		}
		Application.Quit();
	}

	public static void Start()
	{
		Assembly.Load("Game");
		FrameLoop.Reset();
		FrameLoop.LoadScene("StartScene");
		FrameLoop.Step(FrameTime);
	}

	public static bool Command(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0]) {
		case "quit":
		case "exit":
			return false;
		case "wait":
			FrameLoop.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : FrameTime, FrameTime);
			break;
		case "key" when words.Length > 1:
			FrameLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			FrameLoop.Step(FrameTime);
			break;
		case "fsm" when words.Length > 1:
			GameObject.FindGameObjectWithTag("StartScene").GetComponent<PlayMakerFSM>().SendEvent(words[1]);
			FrameLoop.Step(FrameTime);
			break;
		case "send" when words.Length > 2:
			GameObject target = GameObject.Find(words[1]);
			if (target == null) {
				output.WriteLine("no active object " + words[1]);
			}
			else if (words.Length > 3) {
				target.SendMessage(words[2], Argument(string.Join(" ", words.Skip(3))), SendMessageOptions.RequireReceiver);
			}
			else {
				target.SendMessage(words[2], SendMessageOptions.RequireReceiver);
			}
			FrameLoop.Step(FrameTime);
			break;
		case "drag" when words.Length > 2:
			// the event system's drag and drop: begin on the first object, drop on the second, end on the first
			GameObject source = GameObject.Find(words[1]), drop = GameObject.Find(words[2]);
			if (source == null || drop == null) {
				output.WriteLine("no active object " + (source == null ? words[1] : words[2]));
				break;
			}
			PointerEventData pointer = new PointerEventData { pointerDrag = source };
			foreach (IBeginDragHandler h in source.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(pointer);
			foreach (IDropHandler h in drop.GetComponents<IDropHandler>()) h.OnDrop(pointer);
			foreach (IEndDragHandler h in source.GetComponents<IEndDragHandler>()) h.OnEndDrag(pointer);
			FrameLoop.Step(FrameTime);
			break;
		case "show":
			GameObject root = words.Length > 1 ? GameObject.Find(words[1]) : null;
			if (words.Length > 1 && root == null) output.WriteLine("no active object " + words[1]);
			foreach (GameObject go in root != null ? new[] { root } : FrameLoop.Roots.Where(r => r.activeSelf)) {
				Show(go, 0, output);
			}
			break;
		default:
			output.WriteLine("commands: send <object> <Method> [arg], fsm <EVENT>, key <KeyCode>, drag <object> <object>, wait <seconds>, show [object], quit");
			break;
		}
		return true;
	}

	static object Argument(string text)
	{
		int i;
		float f;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return text;
	}

	static void Show(GameObject go, int depth, TextWriter output)
	{
		UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
		output.WriteLine(new string(' ', depth * 2) + go.name + (text != null && !string.IsNullOrEmpty(text.text) ? ": " + text.text : ""));
		foreach (Transform child in go.transform) {
			if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1, output);
		}
	}
}
