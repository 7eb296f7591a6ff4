using UnityEngine;

public class RootScript : MonoBehaviour {
	
	public float[] lScale;
	public float[] lMove;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// X and Z take lScale[level] and Y stays 1; level must index the array.
	/// </summary>
	public void SetScale(int level) {
		this.transform.localScale = new Vector3(lScale[level],1,lScale[level]);
	}
	
	public void SetMove(int level) {
		this.transform.position += Vector3.down * lMove[level];
	}
}
