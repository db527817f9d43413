// Plays the Unity player's part: builds each scene as it loads, wiring the scripts' fields as the
// scene would, runs the frames and hands on the player's touches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each level's objects by hand from the scenes table, then steps the player so that their
/// Start and Update methods run. build compares Application.loadedLevelName with built, the last
/// level it made, so each load is built once. A load started during a step is picked up by the
/// build that follows. touch hands a press and a release straight to every active pointer handler,
/// with no hit test. Fields a scene would assign are set directly, or by reflection where they are
/// private.
/// </summary>
public static class host {

	/// <summary>
	/// One Step advances Time by this much, so 30 frames make one second.
	/// </summary>
	public const float frameTime = 1 / 30f;
	public static string built;

	/// <summary>
	/// Maps a level name to the code that creates its objects. A level name missing here makes
	/// build throw KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
		["help"] = () => {
			make ("oneInstance").AddComponent<oneInstance> ();
			make ("screeshotEditor").AddComponent<screeshotEditor> ();
			GameObject canvas = make ("canvasHelp", null, false);
			make ("swipe", canvas).AddComponent<zoneTouchSwipe> ()._manager = pages (canvas);
			make ("passInitScene").AddComponent<passInitScene> ().canvas = canvas;
		},
		["menu"] = () => {
			menu menu = make ("menu").AddComponent<menu> ();
			wire (menu, "_canvasPortrait", make ("canvasPortrait", menu.gameObject));
			wire (menu, "_canvasLandscape", make ("canvasLandscape", menu.gameObject, false));
			make ("eventsUpdateMenu").AddComponent<eventsUpdateMenu> ();
			GameObject canvas = make ("canvas");
			canvas.AddComponent<Canvas> ().scaleFactor = 2;
			canvas.AddComponent<updateDragThreshold> ()._eventSystem = make ("EventSystem").AddComponent<EventSystem> ();
		},
		["capture"] = () => {
			make ("Main Camera").AddComponent<Camera> ();
			GameObject model = make ("model", make ("target"));
			model.layer = 8;
			model.transform.position = new Vector3 (540, 960, 100);
			model.transform.localScale = new Vector3 (400, 400, 1);
			GameObject canvas = make ("canvas");
			GameObject slider = make ("slider", canvas, false);
			slider.AddComponent<Slider> ();
			canvas.AddComponent<cameraController> ()._slider = slider.AddComponent<sliderController> ();
			zoneTouchFocus focus = canvas.AddComponent<zoneTouchFocus> ();
			focus._canvas = canvas;
			focus._imageFocus = make ("focus", canvas, false);
			focus._imageFocus.AddComponent<Animator> ();
			previewPhoto preview = make ("previewPhoto", canvas).AddComponent<previewPhoto> ();
			preview.previewButton = make ("thumbnail", canvas).AddComponent<RawImage> ();
			preview.previewButton.color = new Color (1, 1, 1, 0);
			preview.previewButton.gameObject.AddComponent<Button> ().interactable = false;
			preview.origen = preview.previewButton.rectTransform;
			preview.origen.anchorMin = new Vector2 (0.05f, 0.05f);
			preview.origen.anchorMax = new Vector2 (0.25f, 0.15f);
			preview.photo = make ("photo", canvas, false).AddComponent<RawImage> ();
			preview.photo.color = new Color (1, 1, 1, 0);
		},
		["tips"] = () => make ("swipe").AddComponent<zoneTouchSwipe> ()._manager = pages (null),
	};

	/// <summary>
	/// With no parent the object is a root, so the next LoadLevel removes it unless it is marked
	/// kept.
	/// </summary>
	static GameObject make (string name, GameObject parent = null, bool active = true) {
		GameObject obj = new GameObject (name);
		obj.transform.parent = parent?.transform;
		obj.SetActive (active);
		return obj;
	}

	static managerHelpScene pages (GameObject parent) {
		managerHelpScene help = make ("managerHelpScene", parent).AddComponent<managerHelpScene> ();
		help._pages = new[] { 1, 2, 3 }.Select (i => make ("page" + i, help.gameObject)).ToArray ();
		return help;
	}

	static void wire (object script, string field, object value) {
		// GetField gives null for a name that is not a private instance field of the script, and
		// SetValue then throws.
		script.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (script, value);
	}

	// Builds the loaded level, and the next while a frame loads another.
	public static void build () {
		// A null level name equals the initial built, so nothing is built before the first
		// LoadLevel. The Step after each build runs the new objects' Start, which may itself load
		// the next level.
		while (Application.loadedLevelName != built) {
			built = Application.loadedLevelName;
			scenes [built] ();
			Console.WriteLine ("built " + built);
			Player.Step (frameTime);
		}
	}

	public static void frame () {
		Player.Step (frameTime);
		// Building after the step means a level loaded during this frame is ready before the next
		// command.
		build ();
	}

	/// <summary>
	/// Up handlers are gathered only after every down handler has run, so an object that a press
	/// activates also receives the release.
	/// </summary>
	public static void touch (Vector2 down, Vector2 up) {
		Player.behaviours.OfType<IPointerDownHandler> ().ToList ().ForEach (h => h.OnPointerDown (new PointerEventData { position = down }));
		Player.behaviours.OfType<IPointerUpHandler> ().ToList ().ForEach (h => h.OnPointerUp (new PointerEventData { position = up }));
	}
}
