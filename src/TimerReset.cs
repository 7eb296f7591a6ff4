using UnityEngine;

public class TimerReset : MonoBehaviour {
	
	public float delay = 10.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down from scene load, then returns to the Start scene.
		delay = delay - Time.deltaTime;
		if (delay <= 0.0f){
			Application.LoadLevel("Start");
		}
	}
}
