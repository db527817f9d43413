using UnityEngine;

public class oneInstance : MonoBehaviour {

	public static oneInstance instance = null;
	static bool created = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void Awake()
	{
		// The first instance survives scene loads, and any later copy destroys itself.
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

}
