using UnityEngine;
using UnityEngine.EventSystems;

public class updateDragThreshold : MonoBehaviour {

	public	EventSystem	_eventSystem;
	// Use this for initialization
	void Start () {
		// Scales the 5 pixel drag threshold by the canvas factor, so a factor of 2 gives 10.
		_eventSystem.pixelDragThreshold = (int)(5 * this.GetComponent<Canvas>().scaleFactor);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
