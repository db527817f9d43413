using UnityEngine;

/// <summary>
/// Sits on the capture canvas and shows or hides the scene's scale slider for zoneTouchFocus.
/// </summary>
public class cameraController : MonoBehaviour {

	public sliderController	_slider;

	public void activeSlider (GameObject obj) {
		_slider.setTrans (obj);
	}

	public void desactiveSlider () {
		_slider.off ();
	}
}
