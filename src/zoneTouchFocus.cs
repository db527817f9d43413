/*
 * When a touch is released, this asks the Vuforia camera for one autofocus and shows a focus
 * marker at the touch point for one second. It also casts a ray from the main camera. A hit on
 * layer 8 within 5000 units hands the hit object to cameraController's slider, and a miss turns
 * the slider off.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;

public class zoneTouchFocus : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	
	public GameObject	_imageFocus;
	public GameObject _canvas;

	public void OnPointerDown( PointerEventData data  )  {

	}

	public void OnPointerUp( PointerEventData data  )  {

		Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		// Stopping by name restarts the marker timer, so a quick second tap is not hidden early by
		// the first coroutine.
		StopCoroutine("COROUTINE_focus");
		StartCoroutine ("COROUTINE_focus", data.position);

		Ray ray = Camera.main.ScreenPointToRay (data.position);
		RaycastHit hit;
			
		if (Physics.Raycast (ray,out hit, 5000,(1<<8))) {
			Debug.Log("hit!!");
			_canvas.GetComponent<cameraController>().activeSlider(hit.transform.gameObject);
			} else {
			Debug.Log("no hit");
			_canvas.GetComponent<cameraController>().desactiveSlider();
				
			}

		}

	IEnumerator COROUTINE_focus(Vector2 position){

		_imageFocus.SetActive (true);
		_imageFocus.GetComponent<Animator> ().Play ("focusnormal");
		_imageFocus.transform.position = position;
		yield return new WaitForSeconds (1.0f);
		_imageFocus.SetActive (false);

	}

}
