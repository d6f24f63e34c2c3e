/*
 * Moves the player character with a CharacterController: it runs forward on a grid of 3-unit
 * cells, and in Run mode it is also steered and jumped by input. Each frame Update tracks leaving
 * and reaching the ground to switch animations, builds vertical speed from gravity, jumps and
 * pads, and raycasts ahead to turn, bounce or die before it moves. Kill replaces the body with a
 * posed ragdoll and destroys this object. GameManager uses IntroFall, SwitchMode and Reset to
 * place and prepare it.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour {
	public Transform ragdollPrefab;
	public CharacterController controller;
	public GameObject runningParticles;
	public enum Mode {Chamber, Run};
	public Mode mode;
	public float runSpeed;
	public float chamberRunSpeed;
	public float turnSpeed;
	public float leanAmount;
	
	public Transform visual;
	
	private bool jumping;
	
	public float jumpPadForce3;
	public float jumpPadForce2;
	
	public float gravity;
	public float userJumpForce;
	
	public Transform currentCellPrefab;
	/// <summary>
	/// Marker for the current cell, hidden while airborne and snapped to the cell grid in Chamber
	/// mode.
	/// </summary>
	private Transform gridCellDummy;
	
	public LayerMask predictLayerMask;
	
	public float terminalVelocity;
	
	/// <summary>
	/// Velocity applied by controller.Move each frame; x and z are rebuilt from the heading, and y
	/// carries over between frames.
	/// </summary>
	private Vector3 forcesOnCharacter;
	private bool previouslyGrounded;
	private float actualRunSpeed;
	private float airTime;
	
	
	private Transform ragdoll;
	
	private bool dead;
	
	/// <summary>
	/// Frame counter for how long something blocks the way ahead; it rises on a hit and falls by
	/// one on each clear frame.
	/// </summary>
	private float colliderCount;
	
	public AudioClip landing;
	public AudioClip jumpingSound;
	
	public AudioClip jumpPadSound;
	
	protected void Start () {
		gridCellDummy = (Transform)Instantiate (currentCellPrefab);
		gridCellDummy.gameObject.SetActiveRecursively(false);
		visual.animation["run"].speed = 2;
		visual.animation["trooper_jump"].speed = 2;
		visual.animation["trooper_landing"].speed = 2;
		controller = GetComponent<CharacterController>();
	}
	
	public void IntroFall(){
		actualRunSpeed = 0;
		forcesOnCharacter = Vector3.zero;
		visual.animation.CrossFade("trooper_fallingIdle");
		// Adding 10 seconds of air time makes the next touchdown count as a hard landing and play
		// Landing.
		airTime += 10;
	}
	
	protected void OnControllerColliderHit(ControllerColliderHit hit){
		if(hit.collider.tag == "KillSwitch"){
			// A KillSwitch is handled as if this player's own collider had entered the Killer's
			// trigger.
			hit.gameObject.GetComponent<Killer>().OnTriggerEnter(collider);
		}
	}
	
	protected void Update () {
		// Once the controller is disabled, the player gets no input, movement or checks.
		if(!controller.enabled){
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.X)){
			Kill (actualRunSpeed);
		}
		
		if(gridCellDummy != null){
			if(mode == Mode.Chamber){
				// Snaps x to 3k+1.5 and z to multiples of 3; e.g. x 4.2 gives (2.7/3 = 0.9 rounds
				// to 1) 4.5, and z 7.4 gives 6.
				gridCellDummy.position = new Vector3(Mathf.Round((transform.position.x - 1.5f) / 3)*3 + 1.5f, 1, Mathf.Round(transform.position.z / 3)*3);
			} else {
				gridCellDummy.position = new Vector3(0, 0, -1000);
			}
		}
		
		if(!controller.isGrounded && !previouslyGrounded){
			airTime += Time.deltaTime;
		}
		if(!controller.isGrounded && previouslyGrounded){
			if(gridCellDummy != null){
				gridCellDummy.gameObject.SetActiveRecursively(false);
			}
			visual.animation.CrossFade("trooper_fallingIdle");
		}
		if(controller.isGrounded && !previouslyGrounded){
			if(gridCellDummy != null){
				gridCellDummy.gameObject.SetActiveRecursively(true);
			}
			// Falls longer than 1 s stop the player briefly through Landing; short hops go
			// straight back to the run animation.
			if(airTime > 1){
				StartCoroutine(Landing());
			} else {
				visual.animation.CrossFade("run", 0.1f);
			}
			jumping = false;
			forcesOnCharacter.y = -.5f;
			airTime = 0;
		}
		previouslyGrounded = controller.isGrounded;
		
		switch(mode){
		case Mode.Chamber:
			Vector3 forwardMovement = transform.forward.normalized * actualRunSpeed;
			forcesOnCharacter = new Vector3(forwardMovement.x , forcesOnCharacter.y, forwardMovement.z);
			break;
		case Mode.Run:
			Vector3 movement = transform.forward.normalized * actualRunSpeed;
			forcesOnCharacter = new Vector3(movement.x , forcesOnCharacter.y, movement.z);
			if(controller.isGrounded ){
				transform.Rotate(0, Input.GetAxis("Horizontal") * Time.deltaTime * turnSpeed, 0);
				Vector3 angle = visual.localEulerAngles;
				angle.z = -Input.GetAxis("Horizontal") * leanAmount;
				visual.localEulerAngles = angle;
				
				if(Input.GetButtonDown("Jump")){
					audio.PlayOneShot(jumpingSound, 0.4f);
					forcesOnCharacter.y = userJumpForce;
					jumping = true;
				}
			}
			break;
		}
		
		if(!controller.isGrounded){	
			forcesOnCharacter.y -= gravity * Time.deltaTime;
		} else if(!jumping) {
			// A constant downward speed while grounded keeps the controller pressed to the floor
			// so isGrounded stays true.
			forcesOnCharacter.y = -4.5f;
		}
		
		forcesOnCharacter.y = Mathf.Clamp(forcesOnCharacter.y, -terminalVelocity, terminalVelocity);
		
		RaycastHit hit;
		if(Physics.Raycast(transform.position + Vector3.up, transform.forward.normalized, out hit, 1.5f, predictLayerMask)){
			colliderCount ++;
			// The way ahead must stay blocked for a net five frames before the player dies; turns
			// usually clear it sooner.
			if(colliderCount > 4){
				Camera.main.GetComponent<SpecialFX>().SplashOfWhite(100);
				Kill(5);
			}
			// Snapping to the cell centre before turning keeps the player on the grid lines after
			// the 90-degree turn.
			transform.position = new Vector3(Mathf.Round((transform.position.x - 1.5f) / 3)*3 + 1.5f, transform.position.y, Mathf.Round(transform.position.z / 3)*3); 
			if(hit.collider.tag == "Edge"){
				transform.Rotate(0, -90 * (int)GlobalDirectionManager.Instance.direction, 0);
			} else if(hit.collider.tag == "InsideBox"){
				transform.Rotate(0, 90 * (int)GlobalDirectionManager.Instance.direction, 0);
			} else if(hit.collider.tag == "InsideBox2"){
				transform.Rotate(0, -90 * (int)GlobalDirectionManager.Instance.direction, 0);
			} else if(hit.collider.tag == "ExitDoor"){
				if(hit.collider.GetComponent<ExitDoor>().open){ 
					GameManager.Instance.GotoRunLevel();
				}
			} else if(hit.collider.GetComponent<Placeable>()){
				Placeable placeable = hit.collider.GetComponent<Placeable>();
				switch(placeable.type){
				case Placeable.ObjectType.PlayerTurnUp:
					// For perpendicular headings this always ends facing 0: from 270 it turns +90,
					// and from 90 it turns -90. TurnDown ends at 180, TurnLeft at 270 and
					// TurnRight at 90 in the same way.
					if(transform.localEulerAngles.y > 180){
						transform.Rotate(0, 90, 0);
					} else {
						transform.Rotate(0, -90, 0);
					}
					break;
				case Placeable.ObjectType.PlayerTurnDown:
					if(transform.localEulerAngles.y > 180){
						transform.Rotate(0, -90, 0);
					} else {
						transform.Rotate(0, 90, 0);
					}
					break;
				case Placeable.ObjectType.PlayerTurnLeft:
					if(transform.localEulerAngles.y > 90){
						transform.Rotate(0, 90, 0);
					} else {
						transform.Rotate(0, -90, 0);
					}
					break;
				case Placeable.ObjectType.PlayerTurnRight:
					if(transform.localEulerAngles.y > 90){
						transform.Rotate(0, -90, 0);
					} else {
						transform.Rotate(0, 90, 0);
					}
					break;
				case Placeable.ObjectType.JumpPad3X:
				case Placeable.ObjectType.JumpPad3XVertical:
					// Pads act only while grounded, so the single launch frame sets y and later
					// frames in the air ignore the pad.
					if(controller.isGrounded){
						audio.PlayOneShot(jumpPadSound, 0.7f);
						forcesOnCharacter.y = jumpPadForce3;
					}
					break;
				case Placeable.ObjectType.JumpPad2X:
				case Placeable.ObjectType.JumpPad2XVertical:
					if(controller.isGrounded){
						audio.PlayOneShot(jumpPadSound, 0.7f);
						forcesOnCharacter.y = jumpPadForce2;
					}
					break;
				}
			}
		} else if(colliderCount > 0){
			colliderCount --;
		}
		controller.Move(forcesOnCharacter * Time.deltaTime);
	}
	
	public void Kill(float killForce, float upModifier = 0f){
		// Kill runs once; later calls, for example from repeated blocked frames, return early.
		if(dead) return;
		Destroy (gridCellDummy.gameObject);
		dead = true;
		ragdoll = (Transform)Instantiate (ragdollPrefab, transform.position, transform.rotation);
		Transform[] bones = visual.GetComponentsInChildren<Transform>();
		Transform[] ragdollBones = ragdoll.GetComponentsInChildren<Transform>();
		// Bones are paired by index in hierarchy order, which assumes the ragdoll prefab mirrors
		// the visual's hierarchy; root-level entries are skipped.
		for(int i=0;i<bones.Length;i++){
			if(ragdollBones[i].parent == null) continue;
			ragdollBones[i].localPosition = bones[i].localPosition;
			ragdollBones[i].localRotation = bones[i].localRotation;
		}
		// On the ground one rigidbody gets a forward velocity change; in the air every rigidbody
		// receives the current movement as an impulse.
		if(controller.isGrounded){
			ragdoll.GetComponentInChildren<Rigidbody>().AddForce(transform.forward.normalized * killForce + Vector3.up * upModifier, ForceMode.VelocityChange);
		} else {
			foreach(Rigidbody ragdollPhysics in ragdoll.GetComponentsInChildren<Rigidbody>()){
				ragdollPhysics.AddForce(forcesOnCharacter, ForceMode.Impulse);
			}
		}
			
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Halts the run for 0.6 s: the landing animation plays fast for 0.2 s, then at normal speed,
	/// before the mode's run speed returns.
	/// </summary>
	private IEnumerator Landing(){
		audio.PlayOneShot(landing);
		actualRunSpeed = 0;
		visual.animation["trooper_landing"].normalizedTime = .1f;
		visual.animation.CrossFade("trooper_landing", 0.05f);
		visual.animation["trooper_landing"].speed = 3.5f;
		yield return new WaitForSeconds(0.2f);
		visual.animation["trooper_landing"].speed = 1f;
		yield return new WaitForSeconds(0.4f);
		visual.animation.CrossFade("run");
		actualRunSpeed = mode == Mode.Chamber ? chamberRunSpeed : runSpeed;
	}
	
	public void SwitchMode(Mode newMode){
		// Returning early when the mode is unchanged keeps actualRunSpeed as it is, for example at
		// 0 after IntroFall.
		if(this.mode == newMode){
			return;
		}
		this.mode = newMode;
		switch(mode){
		case Mode.Chamber:
			runningParticles.active = false;
			actualRunSpeed = chamberRunSpeed;
			break;
		case Mode.Run:
			runningParticles.active = true;
			actualRunSpeed = runSpeed;
			break;
		}
		
	}
	
	public void Reset(){
		// Only stops coroutines such as Landing; position and mode are set by GameManager
		// afterwards.
		StopAllCoroutines ();
	}
}
