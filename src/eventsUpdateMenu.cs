using UnityEngine;

public class eventsUpdateMenu : MonoBehaviour 
{
	void OnApplicationPause(bool pauseStatus)
	{

	}
	// Update is called once per frame
	void Update () {
		// Android's back button arrives as Escape, so both keys quit.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
