/*
 * Fades the material's alpha from transStart back up to opaque over transDuration seconds after
 * SetTransparent is called.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour {
	
	public float transDuration = 10.0f;
	public float transStart = 0.2f;
	private float transStep = 0.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (this.renderer.material.color.a < 1){
			this.renderer.material.color = new Color(this.renderer.material.color.r, this.renderer.material.color.g, this.renderer.material.color.b, this.renderer.material.color.a+transStep * Time.deltaTime);
		}
	}
	
	public void SetTransparent() {
		// Rate per second; with defaults (1 - 0.2) / 10 = 0.08, so alpha climbs from 0.2 to 1 in
		// ten seconds.
		transStep = (1.0f - transStart)/transDuration;
		this.renderer.material.color = new Color(this.renderer.material.color.r, this.renderer.material.color.g, this.renderer.material.color.b, transStart);
	}
}
