/*
 * Turns a block into a loose physics body with a random push when SetDestroy names its level, then
 * destroys it once a countdown run by Update ends.
 */
using UnityEngine;

public class BlockScript : MonoBehaviour {
	
	public float timeToDestroy = 10.0f;
	public int thisLevel = 0;
	public float curTimeForDestroy = 0.0f;
	private bool timerStarted = false;
	public float explosionForce = 100.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (timerStarted) {
			curTimeForDestroy = curTimeForDestroy - Time.deltaTime;
			if (curTimeForDestroy <= 0.0f) {
				Destroy (this.gameObject);
			}
		}
	}
	
	public void SetDestroy(int level) {
		if (level == thisLevel) {
			timerStarted = true;
			curTimeForDestroy = timeToDestroy;
			this.rigidbody.isKinematic = false;
			this.gameObject.layer = 12;
			this.transform.parent = null;
			// Random strength up to explosionForce, from a point one unit above the block shifted
			// up to 0.5 sideways.
			this.rigidbody.AddExplosionForce(Random.value*explosionForce,this.transform.position+new Vector3(Random.value*1-0.5f,1,Random.value*1-0.5f),1);
		}
	}
}
