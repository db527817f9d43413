/*
 * Keeps one instance across scene loads and destroys later copies. In the Windows editor,
 * releasing 9 saves a screenshot named by seconds since startup to three decimals.
 */
using UnityEngine;

public class screeshotEditor : MonoBehaviour {

	public static screeshotEditor instance = null;
	static bool created = false;

	void Start () {
	
	}

	void Awake()
	{
		if(!created)
		{
			DontDestroyOnLoad(this.transform.gameObject);
			instance = this;
			created = true;
		} else
		{
			Destroy(this.gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.WindowsEditor && Input.GetKeyUp (KeyCode.Alpha9)) {
				Application.CaptureScreenshot ("../shots/Screenshot" + Time.realtimeSinceStartup.ToString ("0.000") + ".png");
		}
	}
}
