using UnityEngine;

public class EscToQuit : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Quit has no effect while running inside the editor.
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
