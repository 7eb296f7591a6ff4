using UnityEngine;

public class StartScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// All four jump buttons must be held in the same frame.
		if (Input.GetButton("P1Jump") && Input.GetButton("P2Jump") && Input.GetButton("P3Jump") && Input.GetButton("P4Jump")){
			Application.LoadLevel("Basic");
		}
	}
}
