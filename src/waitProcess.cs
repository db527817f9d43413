/*
 * Counts nested waits through static calls and shows a loading canvas while the count is above
 * zero. The first startWait builds a screen-space canvas holding the portrait or landscape loading
 * prefab, chosen by the current orientation. Each stopWait lowers the count, and at zero the
 * canvas and the object are destroyed. Static calls create the object on demand, so calling isWait
 * or stopWait when no wait is running builds a fresh instance.
 */
using UnityEngine;

public class waitProcess : MonoBehaviour {

	GameObject	_canvasWait;
	static waitProcess _instance = null;
	int _counter = 0;

	/// <summary>
	/// Awake runs during AddComponent and also stores the new instance.
	/// </summary>
	private static waitProcess _Instance{
		get{
			if(_instance == null){
				_instance = new GameObject ("waitProcess").AddComponent<waitProcess> ();
			}
			return _instance;
		}
	}

	void Awake () {
		DontDestroyOnLoad (this);
		_instance = this;
	}
	
	void prepare () {
		_canvasWait = new GameObject ("canvasWait");
		_canvasWait.AddComponent<Canvas> ();
		_canvasWait.GetComponent<Canvas> ().renderMode = RenderMode.ScreenSpaceCamera;
		_canvasWait.GetComponent<Canvas> ().sortingOrder = 1;
		DontDestroyOnLoad (_canvasWait);
		GameObject canvasWait = null;
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			canvasWait = Instantiate (Resources.Load ("prefabs/LoadingLandscape")) as GameObject;
		} else {
			canvasWait = Instantiate (Resources.Load ("prefabs/LoadingPortrait")) as GameObject;
		}
		canvasWait.transform.SetParent (_canvasWait.transform, false);
		canvasWait.transform.localScale = Vector3.one;
		canvasWait.transform.localPosition = Vector3.zero;
	}

	void StartWait (){
		if(_counter == 0){
				prepare();
			}
		_counter ++;
		}

	void StopWait (){
		_counter --;
		if (_counter <= 0) {
			Destroy (_canvasWait);
			// Destroy waits for the frame's end, so the instance is let go now: the next static
			// call, even in this frame, builds a fresh instance with counter zero.
			_instance = null;
			Destroy (this.gameObject);
		}
		}

	public static bool isWait(){
		if(_Instance._counter != 0){
					return true;
				}
		return false;
		}

	public static void startWait(){
		_Instance.StartWait ();
		}

	public static void stopWait () {
		_Instance.StopWait ();
	}
}
