using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades an overlay in to color, loads the level and fades the overlay out again. The overlay is
/// kept across the load and destroyed at the end.
/// </summary>
public class autoFade : MonoBehaviour {

	RawImage _image;

	public static void loadLevel (string level, float fadeOutTime, float fadeInTime, Color color) {
		GameObject overlay = new GameObject ("autoFade");
		overlay.AddComponent<Canvas> ().sortingOrder = 1000;
		DontDestroyOnLoad (overlay);
		autoFade fade = overlay.AddComponent<autoFade> ();
		fade._image = overlay.AddComponent<RawImage> ();
		fade.StartCoroutine (fade.fade (level, fadeOutTime, fadeInTime, color));
	}

	IEnumerator fade (string level, float fadeOutTime, float fadeInTime, Color color) {
		Color clear = new Color (color.r, color.g, color.b, 0);
		for (float t = 0; t < fadeOutTime; t += Time.deltaTime) {
			_image.color = Color.Lerp (clear, color, t / fadeOutTime);
			yield return null;
		}
		_image.color = color;
		Application.LoadLevel (level);
		for (float t = 0; t < fadeInTime; t += Time.deltaTime) {
			_image.color = Color.Lerp (color, clear, t / fadeInTime);
			yield return null;
		}
		Destroy (this.gameObject);
	}
}
