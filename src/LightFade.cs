using UnityEngine;

public class LightFade : MonoBehaviour {
	
	private float fadeStep = 0.0f;
	private float fadeDuration = 100.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		fadeDuration -= Time.deltaTime;
		this.light.intensity -= Time.deltaTime*fadeStep;
		if (this.light.intensity <= 0.0f){
			Destroy(this.gameObject);
		}
	}
	
	public void SetFade(float duration) {
		fadeDuration = duration;
		// Intensity drops 8/duration per second, so with a 3 s duration it loses about 2.67 each
		// second.
		fadeStep = 8.0f/duration;
	}
}
