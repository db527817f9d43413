/*
 * Turns a horizontal drag into calls on _manager once it covers at least _sensitivity of the
 * screen width, 162 px on a 1080-wide screen. Dragging left calls moveForward and dragging right
 * calls moveBack.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class zoneTouchSwipe : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	
	private Vector2			_initPosition;
	[Range(0.0f, 1.0f)]
	public float			_sensitivity = 0.15f;

	public managerHelpScene	_manager;
	
	public void OnPointerDown( PointerEventData data  )  {
		_initPosition = data.position;
	}
	
	public void OnPointerUp( PointerEventData data  )  {
		Vector2 diferenceSwipe = this._initPosition - data.position;
		if (Mathf.Abs (diferenceSwipe.x) >= Screen.width * _sensitivity) {
			if (diferenceSwipe.x >= 0) {
				_manager.moveForward ();
			} else {
				_manager.moveBack ();
			}
		}
	}
}
