using UnityEngine;
using System.IO;

/// <summary>
/// Kept across scene loads: the path of the help-seen file, the last upright orientation and the
/// scene's canvas.
/// </summary>
public class manager : MonoBehaviour {

	public static bool init = false;
	public static string filepathInitHelp;
	public static DeviceOrientation lastOrientation;
	static manager _instance = null;
	static GameObject _canvas;

	public static void initManager () {
		if (_instance == null) {
			_instance = new GameObject ("manager").AddComponent<manager> ();
			DontDestroyOnLoad (_instance);
			// The file is created once the help has been seen.
			filepathInitHelp = Path.Combine (Application.persistentDataPath, "initHelp");
			init = true;
		}
	}

	public static void setCanvas (GameObject canvas) {
		_canvas = canvas;
	}

	// Update is called once per frame
	void Update () {
		// Flat and unknown readings are left out, so menu can fall back on the last upright one.
		switch (Input.deviceOrientation) {
		case DeviceOrientation.Portrait:
		case DeviceOrientation.PortraitUpsideDown:
		case DeviceOrientation.LandscapeLeft:
		case DeviceOrientation.LandscapeRight:
			lastOrientation = Input.deviceOrientation;
			break;
		}
	}
}
