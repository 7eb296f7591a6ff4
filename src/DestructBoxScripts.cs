using UnityEngine;

public class DestructBoxScripts : MonoBehaviour {
	
	public int thisStage = 0;
	public int maxLevel = 2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only the box for the player's current stage reacts, and the last stage also loads the finish
	/// scene.
	/// </summary>
	public void DestroyCheck(SimpleCharacterController player) {
		if (player.curStage == thisStage){
			if (thisStage == maxLevel){
				Application.LoadLevel("Finish");
			}
			player.SucessfulDestroy();
		}
	}
}
