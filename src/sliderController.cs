/*
 * Scales a target uniformly from a slider and hides the slider after _timeHide seconds without a
 * change. setTrans shows the slider, targets the given object's parent and starts the value at
 * that parent's x scale. Update applies the value to all three axes and restarts the countdown
 * whenever the value moves.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class sliderController : MonoBehaviour {
	
	GameObject		_trans;
	Slider			_slider;

	float 			_time;
	float			_lastValue;
	[Range(0.1f, 10)]
	public float 	_timeHide = 2f;

	// Use this for initialization
	void Start () {
		_slider = GetComponent<Slider> ();
		_time = _timeHide;
	}
	
	// Update is called once per frame
	void Update () {
		if (_trans != null) {
				this._trans.transform.parent.transform.localScale = new Vector3 (_slider.value, _slider.value, _slider.value);
		}
		if (_lastValue != _slider.value) {
			_time = _timeHide;
			_lastValue = _slider.value;
				}
		_time -= Time.deltaTime;
		if(_time < 0)
		{
			off();
		}
	}

	public void setTrans(GameObject trans){
		this.gameObject.SetActive (true);
		_time = _timeHide;
		_trans = trans;
		Debug.Log (_trans.name);
		this.GetComponent<Slider> ().value = _trans.transform.parent.transform.localScale.x;
	}

	public void off()
	{
		this.gameObject.SetActive (false);
	}
}
