// The Unity player's start: loads the first scene, then runs a frame after each command read from
// standard input (see README.md).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Drives the app from the console. It sets up a portrait 1080×1920 screen on the Windows-editor
// platform, loads and builds the help scene, then reads one command per line until input ends or
// the app quits. Each recognised command changes input or calls into the active scene, then one
// host.frame runs, so the command shows up in the next Update and any level it loads gets built.
// Blank lines and unknown commands run no frame.
Screen.width = 1080;
Screen.height = 1920;
Input.deviceOrientation = DeviceOrientation.Portrait;
Application.platform = RuntimePlatform.WindowsEditor;
Application.LoadLevel ("help");
host.build ();

string line;
while (!Application.hasQuit && (line = Console.ReadLine ()) != null) {
	string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
	// Throws when the word at index i is missing or not a number.
	float number (int i) => float.Parse (word [i]);
	switch (word.FirstOrDefault ()) {
	case "tilt":
		Input.deviceOrientation = Enum.Parse<DeviceOrientation> (word [1]);
		break;
	case "key":
		// The key is down for exactly one frame, because Step clears Input.down at its end. It is
		// then marked up, so the frame after the switch reports GetKeyUp for it.
		KeyCode key = Enum.Parse<KeyCode> (word [1]);
		Input.down.Add (key);
		host.frame ();
		Input.up.Add (key);
		break;
	case "tap":
		host.touch (new Vector2 (number (1), number (2)), new Vector2 (number (1), number (2)));
		break;
	case "swipe":
		// Drags horizontally along the middle row, which is y = 960 on the 1920-high screen.
		host.touch (new Vector2 (number (1), Screen.height / 2), new Vector2 (number (2), Screen.height / 2));
		break;
	case "click":
		Player.Send (word [1]);
		break;
	case "slide":
		sliderController slider = Player.behaviours.OfType<sliderController> ().FirstOrDefault ();
		if (slider != null) slider.GetComponent<Slider> ().value = number (1);
		break;
	case "photo":
		previewPhoto preview = Player.behaviours.OfType<previewPhoto> ().FirstOrDefault ();
		// When no active preview exists, the null-conditional skips both the call and the reading
		// of word[1].
		preview?.StartCoroutine (preview.setLastPhoto2 (word [1]));
		break;
	case "pause":
		Player.Send ("OnApplicationPause", true);
		break;
	case "wait":
		// Counts from 1 because the frame after the switch adds one more: wait 1 gives about 30
		// frames in all, one second at frameTime.
		for (int i = 1; i < number (1) / host.frameTime; i++) host.frame ();
		break;
	case "show":
		show ();
		break;
	case null:
		continue;
	default:
		Console.WriteLine ("unknown command: " + line);
		continue;
	}
	host.frame ();
}
Console.WriteLine (Application.hasQuit ? "the app quit" : "the input ended");

static void show () {
	Console.WriteLine ($"level {Application.loadedLevelName}, focus {Vuforia.CameraDevice.Instance.focusMode}");
	foreach (GameObject obj in GameObject.scene) {
		string line = obj.name + (obj.activeInHierarchy ? " on" : " off");
		Vector3 scale = obj.transform.localScale;
		// Scale is printed only when it differs from (1, 1, 1), and texture size only when a
		// texture is set.
		if (scale != Vector3.one) line += $" scale {scale.x} {scale.y} {scale.z}";
		if (obj.GetComponent<RawImage> () is RawImage image) line += $" alpha {image.color.a}{(image.texture == null ? "" : $" texture {image.texture.width}x{image.texture.height}")} uv {image.uvRect.x} {image.uvRect.y} {image.uvRect.width} {image.uvRect.height}";
		if (obj.GetComponent<Button> () is Button button) line += " interactable " + button.interactable;
		if (obj.GetComponent<Slider> () is Slider slider) line += " value " + slider.value;
		if (obj.GetComponent<EventSystem> () is EventSystem events) line += " drag threshold " + events.pixelDragThreshold;
		if (obj.GetComponent<Animator> () is Animator animator) line += " state " + animator.state;
		Console.WriteLine (line);
	}
}
