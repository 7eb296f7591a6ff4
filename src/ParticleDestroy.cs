using UnityEngine;

public class ParticleDestroy : MonoBehaviour {
	
	private ParticleSystem ps;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the object once it and its child systems have no live particles.
		if (!ps.IsAlive()){
			Destroy(this.gameObject);
		}
	}
}
