/*
 * Drives one player from named input axes, moving through the rigidbody, lifting it over time for
 * jumps, and running an ability chosen by playerNumber. Player 1 switches to a first-person look
 * that freezes movement, 2 spawns a fading light, 3 cycles through nearby layer-8 objects and
 * swaps places on release, and 4 sends DestroyCheck to layer-10 objects. SucessfulDestroy advances
 * the stage by resetting players, moving and rescaling the level root, fading the floor and
 * releasing that stage's blocks.
 */
using UnityEngine;

public class SimpleCharacterController : MonoBehaviour
{
	public int playerNumber = 1;
	public string AxisHorizontal = "P1Horizontal";
	public string AxisVertical = "P1Vertical";
	public string AxisLookX = "P1LookX";
	public string AxisLookY = "P1LookY";
	public string ButtonJump = "P1Jump";
	public string ButtonAbility = "P1Ability";
	public float speed = 3.0f;
	public float jumpSpeed = 20.0f;
	public float rotSpeed = 90.0f;
	public float minimumY = -30.0f;
	public float maximumY = 60.0f;
	public float jumpHeight = 0.5f;
	public AudioClip jumpAudio;
	
	private enum CameraMode {
		FirstPerson = 0,
		ThirdPerson = 1
	}
	private CameraMode cMode = CameraMode.ThirdPerson;
	private bool blockMovement = false;
	private bool jumping = false;
	/// <summary>
	/// Set by a jump and cleared only by a landing in OnCollisionEnter; while set, further jumps
	/// and all abilities are refused.
	/// </summary>
	private bool jumpLock = false;
	private float jumpTarget = 0;
	public Camera camFirstPerson;
	public Camera camThirdPerson;
	private Vector3 moveTarget;
	private float rotationY;
	/// <summary>
	/// Cooldown in seconds before player 2 can spawn another light; the ability fires only at
	/// exactly 0.
	/// </summary>
	private float lightOn = 0.0f;
	public float lightDuration = 3.0f;
	public float lightDelay = 1.0f;
	public AudioClip lightAudio;
	public GameObject objLightPrefab;
	public GameObject objFloor;
	public float swapRadius = 10.0f;
	public AudioClip swapAudio;
	public float swapSwitchDelay = 2.0f;
	/// <summary>
	/// Countdown until the swap highlight moves to the next candidate.
	/// </summary>
	private float swapSwitch = 0.0f;
	private Collider[] objCurSwapList;
	private int curSwapIndex = 0;
	public GameObject objP1;
	public GameObject objP2;
	public GameObject objP3;
	public GameObject objOrigin;
	public Color origColor = Color.red;
	public GameObject objLevelRoot;
	public int curStage = 0;
	public GameObject particles;
	public float destroyRadius = 2.0f;

	// Use this for initialization
	void Start (){
	}
	
	// Update is called once per frame
	void Update() {
		float InputHorizontal = Input.GetAxis(AxisHorizontal);
		float InputVertical = Input.GetAxis(AxisVertical);
		float InputLookX = Input.GetAxis(AxisLookX);
		float InputLookY = Input.GetAxis(AxisLookY);

		if (jumping){
			// Rises at jumpSpeed until jumpTarget or a hit from above; with defaults, 0.5 units at
			// 20 per second take about 0.025 seconds.
			this.transform.position += Vector3.up * jumpSpeed * Time.deltaTime;
			if (this.transform.position.y >= jumpTarget){
				jumping = false;
			}
		}
		if (lightOn > 0.0f){
			lightOn = lightOn - Time.deltaTime;
			if (lightOn < 0.0f){
				// Clamped to exactly 0 because the light ability compares lightOn == 0.
				lightOn = 0.0f;
			}
		}
		if (!blockMovement){
			if (playerNumber == 1){
				moveTarget = this.transform.position + new Vector3(InputHorizontal,0,InputVertical) * Time.deltaTime * speed;
			} else {
				// Other players move relative to player 1's facing, so player 1's first-person
				// view sets their directions.
				moveTarget = this.transform.position + objP1.transform.forward*InputVertical * Time.deltaTime * speed 
				+ objP1.transform.right*InputHorizontal * Time.deltaTime * speed;

			}
			this.rigidbody.MovePosition(moveTarget);
			
		}
		if (cMode == CameraMode.FirstPerson) {
			this.transform.Rotate(0,InputLookX*Time.deltaTime*rotSpeed,0);
			rotationY += InputLookY*Time.deltaTime*rotSpeed;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			camFirstPerson.transform.localEulerAngles = new Vector3(-rotationY, 
				camFirstPerson.transform.localEulerAngles.y, 0);
		}
		if (Input.GetButtonDown(ButtonJump) && jumpLock == false && !blockMovement){
			// Taken from the current height, so each jump rises jumpHeight above its starting
			// point.
			jumpTarget = this.transform.position.y + jumpHeight;
			jumpLock = true;
			jumping = true;
		}
		if (Input.GetButtonDown(ButtonAbility) && jumpLock == false) {
			switch (playerNumber){
			case 1:
				if (cMode == CameraMode.ThirdPerson){
					blockMovement = true;
					camFirstPerson.transform.localEulerAngles = Vector3.zero;
					rotationY = 0;
					camThirdPerson.enabled = false;
					camFirstPerson.enabled = true;
					cMode = CameraMode.FirstPerson;
				} else {
					blockMovement = false;
					this.transform.rotation = Quaternion.identity;
					camThirdPerson.enabled = true;
					camFirstPerson.enabled = false;
					cMode = CameraMode.ThirdPerson;
				}
				break;
			case 2:
				if (lightOn == 0.0f){
					GameObject light = (GameObject) Instantiate(objLightPrefab,this.transform.position + Vector3.up*0.5f,this.transform.rotation);
					light.SendMessage("SetFade", lightDuration);
					lightOn = lightDelay;
				}
				break;
			case 3:
				// Mask 1<<8 keeps only layer 8; the list is used by the hold and release handling
				// below.
				objCurSwapList = Physics.OverlapSphere(this.transform.position,swapRadius,1<<8);
				curSwapIndex = 0;
				swapSwitch = 0;
				break;
			case 4:
				// Only one effect tagged ParticleDestroy may exist, so this ability waits until
				// the previous one is gone.
				GameObject[] particleCheck = GameObject.FindGameObjectsWithTag ("ParticleDestroy");
				if (particleCheck.Length < 1){
					Instantiate (particles, this.transform.position, this.transform.rotation);
					Collider[] hits = Physics.OverlapSphere(this.transform.position,destroyRadius,1<<10);
					foreach (Collider x in hits){
						x.gameObject.SendMessage("DestroyCheck", this);
					}
				}
				break;
			}
		}
		// Holding the button steps the highlight through the candidates every swapSwitchDelay
		// seconds.
		if (Input.GetButton(ButtonAbility) && playerNumber == 3 && objCurSwapList != null && objCurSwapList.Length > 0 && jumpLock == false){
			swapSwitch = swapSwitch - Time.deltaTime;
			// On the press frame swapSwitch is 0, so this already unhighlights index 0 and moves
			// to index 1, or wraps back to 0 when the list has one entry. A candidate now outside
			// swapRadius is skipped without resetting the timer, so the next frame tries the one
			// after it.
			if (swapSwitch <= 0){
				objCurSwapList[curSwapIndex].gameObject.SendMessage("HighlightForSwap", false);
				curSwapIndex++;
				if (curSwapIndex >= objCurSwapList.Length){
					curSwapIndex = 0;
				}
				if (Vector3.Distance(this.transform.position, objCurSwapList[curSwapIndex].transform.position) > swapRadius) {
					//do nothing
				} else {
					objCurSwapList[curSwapIndex].gameObject.SendMessage ("HighlightForSwap", true);
					swapSwitch = swapSwitchDelay;
				}
			}
		}
		// On release, swaps places with the highlighted candidate if it is still within
		// swapRadius.
		if (Input.GetButtonUp(ButtonAbility) && playerNumber == 3 && objCurSwapList != null && objCurSwapList.Length > 0 && jumpLock == false){
			objCurSwapList[curSwapIndex].gameObject.SendMessage("HighlightForSwap", false);
			Vector3 p1Pos = this.transform.position;
			Vector3 p2Pos = objCurSwapList[curSwapIndex].transform.position;
			if (Vector3.Distance(p1Pos, p2Pos) > swapRadius){
				//do nothing
			} else {
				this.transform.position = Vector3.up*1000;
				objCurSwapList[curSwapIndex].transform.position = p1Pos;
				this.transform.position = p2Pos;
			}
		}
	}
	
	/// <summary>
	/// Receives the HighlightForSwap messages player 3 sends; white marks the current candidate and
	/// origColor restores it.
	/// </summary>
	public void HighlightForSwap(bool onOffToggle) {
		if (onOffToggle){
			this.renderer.material.color = Color.white;
		} else {
			this.renderer.material.color = origColor;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if (jumpLock && !jumping){
			// A landing counts only when the other object's position is more than 0.45 below this
			// one.
			if (jumpLock && collision.transform.position.y < this.transform.position.y - 0.45f){
				jumpLock = false;
			}
		}
		if (jumping){
			// Hitting something more than 0.45 above ends the rise early.
			if (collision.transform.position.y > this.transform.position.y + 0.45f){
				jumping = false;
			}
		}
	}
	
	/// <summary>
	/// SetMove and SetDestroy get the stage just finished, then curStage is raised before SetScale;
	/// from stage 0, blocks of level 0 are released and lScale[1] is applied.
	/// </summary>
	public void SucessfulDestroy() {
		objP1.SendMessage("ResetOrigin");
		objP2.SendMessage("ResetOrigin");
		objP3.SendMessage("ResetOrigin");
		this.ResetOrigin();
		objLevelRoot.SendMessage("SetMove", curStage);
		objFloor.SendMessage("SetTransparent");
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		foreach (GameObject x in blocks){
			x.SendMessage("SetDestroy", curStage);
		}
		curStage++;
		objLevelRoot.SendMessage("SetScale", curStage);
	}
	
	public void ResetOrigin() {
		this.transform.position = objOrigin.transform.position;
		// Only player 1 has camera modes, so only it is returned to third person with movement
		// unblocked.
		if (playerNumber == 1){
			blockMovement = false;
			this.transform.rotation = Quaternion.identity;
			camThirdPerson.enabled = true;
			camFirstPerson.enabled = false;
			cMode = CameraMode.ThirdPerson;
		}
	}
}
