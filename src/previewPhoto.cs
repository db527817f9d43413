/*
 * Shows the last captured photo as a thumbnail button and as a full view that fades in and grows
 * out of the thumbnail's anchors. It also lets the user step through the photos loaded in this
 * session. setLastPhoto2 loads a file, adds its path to the list and puts one texture on both the
 * thumbnail and the full view. nextPhoto and lastPhoto wrap around that list and start
 * setReloadPhoto, which swaps only the full view's texture with a fade through black.
 * showLastPhoto and hideLastPhoto set the start value and direction that Update then animates each
 * frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using System;

public class previewPhoto : MonoBehaviour {

	public RawImage		previewButton;
	public RawImage		photo;

	public RectTransform origen;
	public bool			bShowLastPhoto;

	/// <summary>
	/// The thumbnail and the full view often point at this same texture, which is why each Destroy
	/// first compares textures.
	/// </summary>
	private Texture2D	textura_foto;
	private byte[] datos;
	public float transition = 3f;
	private float photo_alpha;

	private DeviceOrientation _orientation = DeviceOrientation.Portrait;

	/// <summary>
	/// Paths in load order; current_photo indexes this list, and loading the same path twice adds
	/// it twice.
	/// </summary>
	private List<string>		fotos = new List<string>();
	private int					current_photo = 0;

	// Use this for initialization
	void Start () {
     textura_foto = new Texture2D(4, 4);
	}
	
	// Update is called once per frame
	void Update () {
		// Escape returns to the menu only while the full view is not being shown.
		if(Input.GetKeyDown(KeyCode.Escape) && !bShowLastPhoto)
		{
			autoFade.loadLevel("menu",0.5f, 0.5f, Color.black);
		}
		if(Input.deviceOrientation != _orientation)
		{
			_orientation = Input.deviceOrientation;
			// A scale of minus one on both axes is a half turn, used for upside-down portrait and
			// landscape right. Every other orientation, flat and unknown included, restores scale
			// one.
			if(Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
			{
				photo.rectTransform.localScale = new Vector3(-1f,-1f,1f);
				previewButton.rectTransform.localScale = new Vector3(-1f,-1f,1f);
			}else{
				photo.rectTransform.localScale = new Vector3(1f,1f,1f);
				previewButton.rectTransform.localScale = new Vector3(1f,1f,1f);
			}
		}
	
		if(photo != null)
		{
		if(bShowLastPhoto)
		{
			if(photo.color.a < 1)
			{
				// With the default transition of 3, photo_alpha reaches 1 in about a third of a
				// second. Lerp clamps t, so any overshoot still gives full opacity and the
				// animation stops.
				photo_alpha += (Time.deltaTime* transition);
				photo.color =  Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), photo_alpha);
				photo.rectTransform.anchorMax = Vector2.Lerp(origen.anchorMax, new Vector2(1,1), photo_alpha);
				photo.rectTransform.anchorMin = Vector2.Lerp(origen.anchorMin, new Vector2(0,0), photo_alpha);
			}
		}
		if(!bShowLastPhoto)
		{
			if(photo.color.a > 0)
			{
				// This runs down from the 1 set by hideLastPhoto. Once alpha reaches zero, the
				// check below deactivates the full view.
				photo_alpha -= (Time.deltaTime* transition);
				photo.color =  Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), photo_alpha);
				photo.rectTransform.anchorMax = Vector2.Lerp(origen.anchorMax, new Vector2(1,1), photo_alpha);
				photo.rectTransform.anchorMin = Vector2.Lerp(origen.anchorMin, new Vector2(0,0), photo_alpha);
			}
		}
		if(photo.gameObject.activeSelf)
		{
			if(photo.color.a <= 0)
			{
				photo.gameObject.SetActive(false);
			}
		}
			}
	}

	public void showLastPhoto()
	{
		// Zero alpha and the anchors reset to origen make Update grow the photo from the
		// thumbnail's place to the whole parent.
		photo_alpha = 0;
		bShowLastPhoto = true;
		photo.rectTransform.anchorMax = origen.anchorMax;
		photo.rectTransform.anchorMin = origen.anchorMin;
		photo.gameObject.SetActive(true);
	}

	public void hideLastPhoto()
	{
		photo_alpha = 1;
		bShowLastPhoto = false;
	}

	public void setLastPhoto(string namePhoto)
	{
		datos = File.ReadAllBytes(namePhoto);
		textura_foto = new  Texture2D(4,4);
		// LoadImage resizes the 4x4 placeholder to the decoded image and returns false for bytes
		// it cannot decode, leaving the thumbnail as it was.
		if (datos != null && textura_foto.LoadImage(datos) == true) 
		{
			previewButton.gameObject.SetActive(true);
			float alto = textura_foto.height;
			float ancho = textura_foto.width;
			float aspect = alto/ancho;
			if (photo.texture != previewButton.texture) Destroy (photo.texture);
			if (previewButton.texture != textura_foto) Destroy (previewButton.texture);
			previewButton.texture = textura_foto;
			// This crops a centred horizontal band whose width is height over width. For 1280x720
			// that is 0.5625, starting at 0.21875.
			previewButton.uvRect = new Rect((1-aspect)*0.5f,0,aspect,1);
				
			photo.texture = textura_foto;

		}
	}

	public IEnumerator setLastPhoto2(string namePhoto, Action onFinalizar = null) {
		// Yielding the WWW resumes the coroutine once the local file has loaded; error is null on
		// success.
		var imgfile = new WWW("file://" + namePhoto);
		yield return imgfile;

		if (imgfile.error == null)
		{

			fotos.Add (namePhoto);
			// The new photo becomes current, so nextPhoto from here wraps to index zero.
			current_photo = fotos.Count -1;

			textura_foto = new Texture2D(  Screen.width,  Screen.height, TextureFormat.RGB24, false);
				// load image over the empty texture, this enlarges the texture automatically to the size of the incoming image
				// textura_foto contains the image now
			imgfile.LoadImageIntoTexture (textura_foto);
			yield return new WaitForEndOfFrame ();
			// aspect is short side over long side. For 1280x720 it is 0.5625, giving a thumbnail
			// band 0.5625 wide starting at 0.21875.
			float alto = Mathf.Min(textura_foto.width, textura_foto.height);
				float ancho = Mathf.Max(textura_foto.width, textura_foto.height);
				float aspect = alto/ancho;

				// The thumbnail is shown at 0.75 alpha and made clickable.
				previewButton.color = new Color(1,1,1,0.75f);
				previewButton.GetComponent<Button>().interactable = true;
				// The textures shown before are let go, all but the one just loaded.
				if (photo.texture != previewButton.texture) Destroy (photo.texture);
				if (previewButton.texture != textura_foto) Destroy (previewButton.texture);
				previewButton.texture = textura_foto;
				// Wide images crop a centred horizontal band and tall ones a centred vertical
				// band, so the thumbnail samples a square region. For 720x1280 the band starts at
				// y 0.21875 with height 0.5625.
				if(textura_foto.width > textura_foto.height)
				{
				previewButton.uvRect = new Rect((1-aspect)*0.5f,0,aspect,1);
				} else
				{
				   previewButton.uvRect = new Rect(0,(1-aspect)*0.5f,1,aspect);
				}
				
				photo.texture = textura_foto;
				Debug.Log("got image");

				
		} else {
			// On failure the same file is requested once more and handled the same way; a second
			// failure is only logged.
			imgfile = new WWW ("file://" + namePhoto);

			yield return imgfile;
			if(imgfile.error == null)
			{

				fotos.Add (namePhoto);
				current_photo = fotos.Count -1;
				
				textura_foto = new Texture2D(  Screen.width,  Screen.height, TextureFormat.RGB24, false);
				// load image over the empty texture, this enlarges the texture automatically to the size of the incoming image
				// textura_foto contains the image now
				imgfile.LoadImageIntoTexture (textura_foto);
				yield return new WaitForEndOfFrame ();
				float alto = Mathf.Min(textura_foto.width, textura_foto.height);
				float ancho = Mathf.Max(textura_foto.width, textura_foto.height);
				float aspect = alto/ancho;
				
				previewButton.color = new Color(1,1,1,0.75f);
				previewButton.GetComponent<Button>().interactable = true;
				if (photo.texture != previewButton.texture) Destroy (photo.texture);
				if (previewButton.texture != textura_foto) Destroy (previewButton.texture);
				previewButton.texture = textura_foto;
				if(textura_foto.width > textura_foto.height)
				{
					previewButton.uvRect = new Rect((1-aspect)*0.5f,0,aspect,1);
				} else
				{
					previewButton.uvRect = new Rect(0,(1-aspect)*0.5f,1,aspect);
				}
				
				photo.texture = textura_foto;
				Debug.Log("got image");
			
				
			} else {
				Debug.Log(imgfile.error);
			}
		}
		// onFinalizar runs after the attempt, whether the image loaded or not.
		if (onFinalizar != null) {
			onFinalizar ();
		}
	}

	public void nextPhoto()
	{
		// With one photo or none, nothing happens. With three photos, index 2 wraps to 0.
		if(fotos.Count > 1)
		{
				current_photo ++;
			if(current_photo > fotos.Count-1)
			{
				current_photo = 0;
			}
			StartCoroutine(setReloadPhoto(fotos[current_photo]));
		}
	}

	public void lastPhoto()
	{
		if(fotos.Count > 1)
		{
			// With three photos, index 0 wraps to 2.
			current_photo --;
			if(current_photo <  0)
			{
				current_photo = fotos.Count-1;
			}
			StartCoroutine(setReloadPhoto(fotos[current_photo]));
		}
	}

	public IEnumerator setReloadPhoto(string namePhoto)
	{
		var imgfile = new WWW("file://" + namePhoto);
		yield return imgfile;
		
		if (imgfile.error == null)
		{
			textura_foto = new Texture2D(  Screen.width,  Screen.height, TextureFormat.RGB24, false);
			// load image over the empty texture, this enlarges the texture automatically to the size of the incoming image
			// textura_foto contains the image now
			imgfile.LoadImageIntoTexture (textura_foto);
			// Each half of the fade lasts 0.25 s, since t is elapsed time over transicion. The
			// three-argument Color keeps alpha at one, so only the tint changes and Update's alpha
			// tests are not triggered.
			float t = 0;
			float tAcum = 0;
			float transicion = 0.25f;
			while(t<1.0f)
			{

				photo.color = Color.Lerp(new Color(1,1,1), new Color(0,0,0), t);
				yield return new WaitForEndOfFrame();
				tAcum += Time.deltaTime;
				t = tAcum/transicion;
			}
			// The photo shown before is let go, unless the thumbnail or a newer browse shows it.
			if (photo.texture != previewButton.texture && photo.texture != textura_foto) Destroy (photo.texture);
			photo.texture = textura_foto;
			t = 0;
			tAcum = 0;
			transicion = 0.25f;
			while(t<1.0f)
			{
				
				photo.color = Color.Lerp(new Color(0,0,0), new Color(1,1,1), t);
				yield return new WaitForEndOfFrame();
				tAcum += Time.deltaTime;
				t = tAcum/transicion;
			}
				
		} else {
			Debug.Log(imgfile.error);
		}
	}
}
