/*
 * Runs each job of the app through the same scene building and frame stepping that the console
 * player uses, then asserts on the scene, files and static state. Because the scene list, Input,
 * Time and the scripts' singletons are all static, test parallelization is switched off. The
 * constructor wipes that state before every test. Tests advance time only through host.frame,
 * host.touch or run, and each frame lasts frameTime.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/jobs.md, with its branches: each builds its scene as example/ does
// and runs frames, so that the job runs through the scripts as the app joins them.
public class jobs {

	/// <summary>
	/// xUnit creates a new instance for each test, so this reset runs before every one. It kills
	/// every scene object and sets each writable static field in the app's assemblies back to its
	/// default, which clears singletons such as manager._instance. Readonly and const fields keep
	/// their values.
	/// </summary>
	public jobs () {
		GameObject.scene.ToList ().ForEach (UnityEngine.Object.DestroyImmediate);
		foreach (FieldInfo field in new[] { typeof (menu), typeof (host) }.SelectMany (t => t.Assembly.GetTypes ())
			.SelectMany (t => t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where (f => !f.IsInitOnly && !f.IsLiteral)) {
			field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
		}
		Application.loadedLevelName = null;
		Application.hasQuit = false;
		// A fresh folder for each test, so a help-seen file written by one test cannot change the
		// start flow of another.
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Input.deviceOrientation = DeviceOrientation.Portrait;
		Screen.width = 1080;
		Screen.height = 1920;
		Vuforia.CameraDevice.Instance.focusMode = default;
	}

	/// <summary>
	/// LoadLevel removes every root that is not kept, and build creates the new objects and steps
	/// one frame, so their Start has run on return.
	/// </summary>
	static void load (string level) {
		Application.LoadLevel (level);
		host.build ();
	}

	/// <summary>
	/// run(0.4f) steps about 12 frames, since 0.4 / (1/30) is about 12.
	/// </summary>
	static void run (float seconds) {
		for (int i = 0; i < seconds / host.frameTime; i++) host.frame ();
	}

	static GameObject named (string name) => GameObject.scene.First (g => g.name == name);

	/// <summary>
	/// Searches the whole scene list, inactive objects included, unlike Player.behaviours.
	/// </summary>
	static T find<T> () => GameObject.scene.Select (g => g.GetComponent<T> ()).First (c => c != null);

	static void swipe (float from, float to) => host.touch (new Vector2 (from, 960), new Vector2 (to, 960));

	/// <summary>
	/// Only a down is sent, and Step clears it at the end of the frame, so the key counts in that
	/// one frame.
	/// </summary>
	static void press (KeyCode key) {
		Input.down.Add (key);
		host.frame ();
	}

	/// <summary>
	/// An image of a known size, so the tests can check the width and height that LoadImage reads
	/// back.
	/// </summary>
	static string image (int width, int height) {
		string path = Path.Combine (Application.persistentDataPath, $"{width}x{height}.png");
		using (FileStream file = File.Create (path)) {
			new ImageWriter ().WritePng (new byte[width * height * 3], width, height, ColorComponents.RedGreenBlue, file);
		}
		return path;
	}

	static previewPhoto capture (params string[] photos) {
		load ("capture");
		previewPhoto preview = find<previewPhoto> ();
		foreach (string photo in photos) preview.StartCoroutine (preview.setLastPhoto2 (photo));
		return preview;
	}

	static void markHelpSeen () {
		// initManager points filepathInitHelp into this test's data folder, and the presence of
		// the file is what counts as seen.
		manager.initManager ();
		File.WriteAllText (manager.filepathInitHelp, "");
	}

	[Fact]
	public void menuLayoutFollowsOrientation () {
		load ("menu");
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		host.frame ();
		Assert.False (named ("canvasPortrait").activeSelf);
		Assert.True (named ("canvasLandscape").activeSelf);
	}

	[Fact]
	public void menuFlatReadingKeepsManagersLastUprightLayout () {
		Input.deviceOrientation = DeviceOrientation.FaceUp;
		load ("menu");
		// With only flat readings so far, both layouts are forced on to check that a flat frame
		// switches neither.
		named ("canvasLandscape").SetActive (true);
		Input.deviceOrientation = DeviceOrientation.FaceDown;
		host.frame ();
		Assert.True (named ("canvasPortrait").activeSelf && named ("canvasLandscape").activeSelf);

		// Once the manager records LandscapeRight, a later flat reading at menu load should pick
		// the landscape layout.
		manager.initManager ();
		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		host.frame ();
		Input.deviceOrientation = DeviceOrientation.FaceUp;
		load ("capture");
		load ("menu");
		Assert.False (named ("canvasPortrait").activeSelf);
		Assert.True (named ("canvasLandscape").activeSelf);
	}

	[Fact]
	public void menuFadesToBlackLoadsAndFadesBack () {
		load ("menu");
		Player.Send ("passToTips");
		run (0.4f);
		RawImage overlay = find<autoFade> ().GetComponent<RawImage> ();
		Assert.Equal ("menu", Application.loadedLevelName);
		// Mid fade-out, before the level has changed.
		Assert.InRange (overlay.color.a, 0.6f, 0.95f);
		run (0.2f);
		Assert.Equal ("tips", Application.loadedLevelName);
		// The overlay survives the load and still holds the black it faded to.
		Assert.Equal (0, overlay.color.r);
		Assert.InRange (overlay.color.a, 0.6f, 0.95f);
		run (0.5f);
		// The fade ends in Destroy, and the same frame's sweep removes the object from the scene.
		Assert.DoesNotContain (GameObject.scene, g => g.name == "autoFade");
	}

	[Fact]
	public void menuQuitsOnEscapeAndOnPause () {
		load ("menu");
		press (KeyCode.Escape);
		Assert.True (Application.hasQuit);
		Application.hasQuit = false;
		Player.Send ("OnApplicationPause", false);
		Assert.False (Application.hasQuit);
		Player.Send ("OnApplicationPause", true);
		Assert.True (Application.hasQuit);
	}

	[Fact]
	public void firstInstanceIsKeptAndLaterCopiesDestroyThemselves () {
		load ("help");
		oneInstance first = oneInstance.instance;
		screeshotEditor shots = screeshotEditor.instance;
		load ("menu");
		load ("help");
		// The != here uses Object's operator, so a destroyed instance would compare equal to null.
		Assert.True (first != null && shots != null);
		Assert.Same (first, oneInstance.instance);
		Assert.Single (GameObject.scene, g => g.name == "oneInstance");
		Assert.Single (GameObject.scene, g => g.name == "screeshotEditor");
	}

	[Fact]
	public void startShowsHelpOnFirstRun () {
		load ("help");
		Assert.True (manager.init);
		Assert.True (named ("canvasHelp").activeSelf);
		run (1);
		Assert.Equal ("help", Application.loadedLevelName);
	}

	[Fact]
	public void startGoesToCaptureOnceHelpSeenUnlessAsked () {
		markHelpSeen ();
		load ("help");
		Assert.False (named ("canvasHelp").activeSelf);
		run (0.2f);
		Assert.Equal ("capture", Application.loadedLevelName);

		load ("menu");
		Player.Send ("passToHelp");
		run (0.6f);
		Assert.Equal ("help", Application.loadedLevelName);
		Assert.True (named ("canvasHelp").activeSelf);
		Assert.False (passInitScene.bShow);
	}

	[Fact]
	public void helpSwipesThroughPagesThenMarksSeenAndGoesToCapture () {
		load ("help");
		host.frame ();
		// A 200-pixel leftward drag turns the page forward, and a rightward drag turns it back.
		swipe (800, 600);
		Assert.True (named ("page2").activeSelf);
		Assert.False (named ("page1").activeSelf);
		swipe (600, 800);
		Assert.True (named ("page1").activeSelf);
		swipe (800, 600);
		swipe (800, 600);
		Assert.True (named ("page3").activeSelf);
		// Past page three the file is written at once, and autoFade starts its 0.5 s fade-out. The
		// load happens about 15 frames later, within the 18 frames of run(0.6f).
		swipe (800, 600);
		Assert.True (File.Exists (manager.filepathInitHelp));
		run (0.6f);
		Assert.Equal ("capture", Application.loadedLevelName);
	}

	[Fact]
	public void helpIgnoresShortSwipesAndBackOnFirstPage () {
		load ("help");
		host.frame ();
		swipe (600, 800);
		// A 160-pixel drag is expected to be ignored, and so is a back swipe on page one.
		swipe (800, 640);
		Assert.True (named ("page1").activeSelf);
		Assert.False (named ("page2").activeSelf);
	}

	[Fact]
	public void tapFocusesAndSelectsTheModelForTheSlider () {
		load ("capture");
		named ("target").transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		// The tap hits the model at (540, 960), whose 400-wide box covers it: |600 − 540| = 60 and
		// |1000 − 960| = 40, both within 200. The slider then reads the parent's scale of 1.5.
		host.touch (new Vector2 (600, 1000), new Vector2 (600, 1000));
		GameObject focus = named ("focus");
		Assert.Equal (Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO, Vuforia.CameraDevice.Instance.focusMode);
		Assert.True (focus.activeSelf);
		Assert.Equal ("focusnormal", focus.GetComponent<Animator> ().state);
		Assert.Equal (new Vector3 (600, 1000, 0), focus.transform.position);
		Assert.True (named ("slider").activeSelf);
		Assert.Equal (1.5f, named ("slider").GetComponent<Slider> ().value);

		run (0.6f);
		// |10 − 540| = 530 is beyond the 200 half-width, so this tap misses the model and the
		// slider is hidden.
		host.touch (new Vector2 (10, 10), new Vector2 (10, 10));
		Assert.False (named ("slider").activeSelf);
		run (0.6f);
		Assert.True (focus.activeSelf);
		run (0.5f);
		Assert.False (focus.activeSelf);
	}

	[Fact]
	public void sliderScalesTheParentAndHidesAfterTwoSecondsUnchanged () {
		load ("capture");
		host.touch (new Vector2 (540, 960), new Vector2 (540, 960));
		run (1);
		// The slider value is applied as the model parent's uniform scale in the next frame.
		named ("slider").GetComponent<Slider> ().value = 2;
		host.frame ();
		Assert.Equal (new Vector3 (2, 2, 2), named ("target").transform.localScale);
		// At about 1.8 s after the change the slider is still shown, and by about 2.1 s it is
		// hidden.
		run (1.8f);
		Assert.True (named ("slider").activeSelf);
		run (0.3f);
		Assert.False (named ("slider").activeSelf);
	}

	[Fact]
	public void dragThresholdFollowsCanvasScale () {
		load ("menu");
		Assert.Equal (10, find<EventSystem> ().pixelDragThreshold);
	}

	[Fact]
	public void loadingOverlayLastsUntilStopsBalanceStarts () {
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		waitProcess.startWait ();
		// Two starts need two stops: after one stop isWait stays true, and the overlay survives
		// the menu load in between.
		waitProcess.startWait ();
		GameObject overlay = named ("canvasWait");
		// In landscape the landscape loading prefab is the one created, and it is parented under
		// canvasWait.
		Assert.Same (overlay.transform, named ("prefabs/LoadingLandscape(Clone)").transform.parent);
		load ("menu");
		waitProcess.stopWait ();
		Assert.True (waitProcess.isWait ());
		Assert.True (overlay != null);
		waitProcess.stopWait ();
		Assert.False (waitProcess.isWait ());
		waitProcess.startWait ();
		host.frame ();
		// After a balanced stop, a new start replaces the old overlay, which is destroyed within
		// one frame and so compares equal to null.
		Assert.True (overlay == null);
		Assert.True (waitProcess.isWait ());
	}

	[Fact]
	public void photoPreviewShowsCentredCropAndGrowsFullPhoto () {
		previewPhoto preview = capture (image (720, 1280), image (1280, 720));
		run (0.1f);
		// The button shows a centred square crop of the last photo, which is 1280×720: width 720 /
		// 1280 = 0.5625 and x = (1 − 0.5625) / 2 = 0.21875.
		Assert.Equal (new Rect (0.21875f, 0, 0.5625f, 1), preview.previewButton.uvRect);
		Assert.Equal (0.75f, preview.previewButton.color.a);
		Assert.True (preview.previewButton.GetComponent<Button> ().interactable);
		Assert.Equal (1280, preview.photo.texture.width);

		Player.Send ("showLastPhoto");
		host.frame ();
		// One frame into showLastPhoto the photo is only partly opaque and still growing from the
		// thumbnail's anchors.
		Assert.InRange (preview.photo.color.a, 0.05f, 0.5f);
		Assert.InRange (preview.photo.rectTransform.anchorMax.x, 0.25f, 0.9f);
		run (0.4f);
		Assert.Equal (new Vector2 (1, 1), preview.photo.rectTransform.anchorMax);
		Assert.Equal (new Vector2 (0, 0), preview.photo.rectTransform.anchorMin);
		Player.Send ("hideLastPhoto");
		run (0.4f);
		Assert.False (preview.photo.gameObject.activeSelf);

		preview.StartCoroutine (preview.setLastPhoto2 (image (720, 1280)));
		run (0.1f);
		// A portrait photo gives the same numbers on the vertical axis.
		Assert.Equal (new Rect (0, 0.21875f, 1, 0.5625f), preview.previewButton.uvRect);
	}

	[Fact]
	public void photoPreviewKeepsTextureForNoImageAndSkipsMissingFile () {
		previewPhoto preview = capture ();
		preview.setLastPhoto (image (1280, 720));
		Texture2D loaded = preview.photo.texture;
		Assert.Equal (new Rect (0.21875f, 0, 0.5625f, 1), preview.previewButton.uvRect);
		string text = Path.Combine (Application.persistentDataPath, "notes.txt");
		File.WriteAllText (text, "no image");
		// Data that is not an image fails LoadImage, and the earlier texture stays in place.
		preview.setLastPhoto (text);
		Assert.Same (loaded, preview.photo.texture);

		// Console output is captured so that the log line naming the missing file can be checked.
		TextWriter output = Console.Out;
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		bool finished = false;
		preview.StartCoroutine (preview.setLastPhoto2 (image (720, 1280)));
		// The completion callback still runs when the file cannot be read.
		preview.StartCoroutine (preview.setLastPhoto2 ("missing.png", () => finished = true));
		run (0.1f);
		Console.SetOut (output);
		Assert.True (finished);
		Assert.Contains ("missing.png", log.ToString ());
		loaded = preview.photo.texture;
		preview.nextPhoto ();
		run (0.6f);
		Assert.Same (loaded, preview.photo.texture);
	}

	[Fact]
	public void browsingWrapsAndFadesThroughBlack () {
		previewPhoto preview = capture (image (1280, 720), image (720, 1280));
		preview.showLastPhoto ();
		run (0.4f);
		preview.nextPhoto ();
		run (0.2f);
		// Partway through the browse the colour is darkened while the old 720-wide texture is
		// still shown. The 1280-wide one is swapped in by the next 0.1 s.
		Assert.True (preview.photo.color.r < 1);
		Assert.Equal (720, preview.photo.texture.width);
		run (0.1f);
		Assert.Equal (1280, preview.photo.texture.width);
		run (0.3f);
		Assert.InRange (preview.photo.color.r, 0.9f, 1);
		Texture2D browsed = preview.photo.texture;
		preview.lastPhoto ();
		run (0.6f);
		Assert.Equal (720, preview.photo.texture.width);
		// Going back to the last photo destroys the browsed texture, while the thumbnail keeps its
		// own.
		Assert.True (browsed == null && preview.previewButton.texture != null);
	}

	[Fact]
	public void captureTurnsImagesUpsideDownAndEscapesToMenu () {
		previewPhoto preview = capture ();
		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		host.frame ();
		// Upside-down landscape flips both images with a scale of (−1, −1, 1), and LandscapeLeft
		// restores (1, 1, 1).
		Assert.Equal (new Vector3 (-1, -1, 1), preview.photo.transform.localScale);
		Assert.Equal (new Vector3 (-1, -1, 1), preview.previewButton.transform.localScale);
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		host.frame ();
		Assert.Equal (Vector3.one, preview.photo.transform.localScale);

		preview.showLastPhoto ();
		// While the photo is shown, Escape keeps the app in capture. Only once the photo is hidden
		// does Escape lead to the menu.
		press (KeyCode.Escape);
		run (0.6f);
		Assert.Equal ("capture", Application.loadedLevelName);
		preview.hideLastPhoto ();
		press (KeyCode.Escape);
		run (0.6f);
		Assert.Equal ("menu", Application.loadedLevelName);
	}

	[Fact]
	public void editorSavesScreenshotOnNineReleased () {
		// The folder is removed first so that a file from an earlier run cannot satisfy the check.
		if (Directory.Exists ("../shots")) Directory.Delete ("../shots", true);
		Application.platform = RuntimePlatform.WindowsEditor;
		load ("help");
		Input.up.Add (KeyCode.Alpha9);
		host.frame ();
		// No frame runs after the one that saved the image, so realtimeSinceStartup still holds
		// the value the file name was built from.
		Assert.True (File.Exists ("../shots/Screenshot" + Time.realtimeSinceStartup.ToString ("0.000") + ".png"));
	}
}
