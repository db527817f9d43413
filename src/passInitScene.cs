/*
 * Starts the manager and waits frame by frame for manager.init. It then shows the canvas on first
 * run or when bShow was set, and otherwise fades to capture.
 */
using UnityEngine;
using System.Collections;
using System.IO;
public class passInitScene : MonoBehaviour {

	public GameObject	canvas;
	public static bool	bShow = false;
	IEnumerator Start () {


		manager.initManager ();
		while(!manager.init)
		{
			yield return new WaitForEndOfFrame();
		}

		if(File.Exists(manager.filepathInitHelp) == false ||  bShow == true)
		{
			bShow = false;
			canvas.SetActive(true);
		} else {
			autoFade.loadLevel ("capture",0.1f, 0.5f, Color.black);
		}

	
		yield return new WaitForEndOfFrame();
	}
	

}
