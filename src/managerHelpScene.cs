using UnityEngine;
using System.IO;

/// <summary>
/// Shows one help page at a time. Past the last page the help is marked as seen and the app goes on
/// to the capture scene.
/// </summary>
public class managerHelpScene : MonoBehaviour {

	public GameObject[]	_pages;
	int _current = 0;

	void Start () {
		for (int i = 0; i < _pages.Length; i++) {
			_pages [i].SetActive (i == 0);
		}
	}

	public void moveForward () {
		if (_current < _pages.Length - 1) {
			show (_current + 1);
		} else {
			File.WriteAllText (manager.filepathInitHelp, "");
			autoFade.loadLevel ("capture", 0.5f, 0.5f, Color.black);
		}
	}

	public void moveBack () {
		if (_current > 0) {
			show (_current - 1);
		}
	}

	void show (int page) {
		_pages [_current].SetActive (false);
		_current = page;
		_pages [_current].SetActive (true);
	}
}
