/*
 * Switches between a portrait and a landscape canvas as the device turns, and loads other scenes
 * through autoFade. Update compares the device orientation with the one it last saw and calls the
 * switch only when it changes. For face up, face down or unknown, the switch picks the canvas from
 * manager.lastOrientation. If that value is also flat or unknown, both canvases stay as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu : MonoBehaviour {

	private DeviceOrientation lastOrientation;
	
	[SerializeField] private GameObject	_canvasPortrait;
	[SerializeField] private GameObject	_canvasLandscape;
	// Use this for initialization
	void Start () {
		manager.setCanvas (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// lastOrientation starts at the enum default, Unknown, so the first real orientation
		// reported causes a switch. A device that reports Unknown from the start never switches
		// here.
		if (this.lastOrientation != Input.deviceOrientation) {
			changeCanvasByOrientation(Input.deviceOrientation);
			this.lastOrientation = Input.deviceOrientation;
		}
	}

	void changeCanvasByOrientation(DeviceOrientation orientation)
	{
		switch (orientation) {
		case DeviceOrientation.FaceDown:
		case DeviceOrientation.FaceUp:
		case DeviceOrientation.Unknown:
			if(manager.lastOrientation == DeviceOrientation.LandscapeLeft || manager.lastOrientation == DeviceOrientation.LandscapeRight){
				this._canvasPortrait.SetActive(false);
				this._canvasLandscape.SetActive(true);
			} else if(manager.lastOrientation == DeviceOrientation.Portrait || manager.lastOrientation == DeviceOrientation.PortraitUpsideDown) {
				this._canvasPortrait.SetActive(true);
				this._canvasLandscape.SetActive(false);
			}
			break;
		case DeviceOrientation.Portrait:
		case DeviceOrientation.PortraitUpsideDown:
			this._canvasPortrait.SetActive(true);
			this._canvasLandscape.SetActive(false);
			break;
		case DeviceOrientation.LandscapeLeft:
		case DeviceOrientation.LandscapeRight:
			this._canvasPortrait.SetActive(false);
			this._canvasLandscape.SetActive(true);
			break;
		}
	}
	
	public void passToCapture()
	{
		autoFade.loadLevel ("capture", 0.5f, 0.5f, Color.black);
	}
	public void passToHelp()
	{
		// passInitScene reads and clears this flag, so its canvas shows even when the help file
		// already exists.
		passInitScene.bShow = true;

		autoFade.loadLevel ("help", 0.5f, 0.5f, Color.black);
	}

	public void passToTips()
	{
		autoFade.loadLevel ("tips", 0.5f, 0.5f, Color.black);
	}

	/// <summary>
	/// Quits when the app pauses, not on the callback with false at start or resume.
	/// </summary>
	void  OnApplicationPause ( bool pauseStatus  )
	{
		if (pauseStatus)
			Application.Quit();
	}
}
