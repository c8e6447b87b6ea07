/*
 * Drives a goalkeeper as a state machine ticked in Update. OnCollisionStay enters the catch
 * states, and GoalKeeperJumper enters the dive states through SetState. Each path ends in a hand
 * throw (PASS_HAND), a walk back to initial_Position and RESTING, or a chase of the ball
 * (STOLE_BALL). Ball.owner, the ball's isKinematic flag, currentAcceleration and despeje are
 * shared across these steps. LateUpdate runs after animation to turn the head toward the ball and
 * keep the body upright at its starting height.
 */
using UnityEngine;

public class GoalKeeper : MonoBehaviour {

	
	
	/// <summary>
	/// SAQUE_PUERTA has no per-frame work in Update and blocks catching in OnCollisionStay; the
	/// JUMP_* states are only entered from GoalKeeperJumper.
	/// </summary>
	public enum GoalKeeper_State {
		RESTING,
		GO_ORIGIN_GOALKEEPER,
			STOLE_BALL,
			GET_BALL,
			GET_BALL_DOWN,
			GET_BALL_UP,
			UP_WITH_BALL,
			PASS_HAND,
			SAQUE_PUERTA,
			JUMP_LEFT,
			JUMP_RIGHT,
			JUMP_LEFT_RASO,
			JUMP_RIGHT_RASO
	};
	
	public AudioClip hitGround;

	public AudioClip kick;
	
	public string Name;
	
	private GoalKeeper_State state;
	
	/// <summary>
	/// Set in OnCollisionStay when the ball touches the keeper during a dive; Update then carries
	/// the ball and ends the dive with a throw instead of a chase. It is cleared when the dive
	/// animation ends.
	/// </summary>
	private bool despeje;
	
	
	public Goal goal;
	
	public  float accelerationValue = 3f;

	public Transform centro_campo;

	public Ball Ball;

	public Vector3 initial_Position;
	
	public Transform hand_bone;
	
	private CapsuleCollider capsuleCollider;
	
	public Transform headTransform;
	
	/// <summary>
	/// Kept in 0..1: it decays by 1 per second in Update, grows by accelerationValue per second
	/// while chasing or returning, and is zeroed by a collision with a player. It scales movement
	/// and the running animation speed.
	/// </summary>
	private float currentAcceleration;

	private ParticleSystem smoke;

	/// <summary>
	/// Countdown used only in UP_WITH_BALL; catches and dives store a random 1–2 value here that
	/// UP_WITH_BALL then counts down.
	/// </summary>
	private float timeToSacar = 1f;

	private float radiusCapsule;

	private Quaternion initialRotation;

	public CoreGame coreGame;

	private float altura;

	/// <summary>
	/// Written by GoalKeeperJumper before a dive; it is the sideways speed in units per second
	/// during the first 45% of the dive clip.
	/// </summary>
	public float distanceToJump;

	public GameObject[] players;

	public GameObject[] oponents;

	public GoalKeeper_State GetState(){

		return state;
	}

	public void SetState(GoalKeeper_State _state){
		state = _state;
	}


	
	void  Awake () {
		// Needs a ParticleSystem on this object or a child; otherwise smoke is null and this call
		// throws.
		smoke = GetComponentInChildren<ParticleSystem>();
		smoke.Stop();
	}

	/// <summary>
	/// Depth-first search that checks the node itself first and returns the first match, or null if
	/// none is found.
	/// </summary>
	Transform SearchHierarchyForBone(Transform current, string name)
	{
		if(current.name == name)
			return current;
		
		for(int i=0; i < current.childCount;i++)
		{
			Transform found = SearchHierarchyForBone(current.GetChild(i), name);
			if(found != null)
				return found;
		}
		
		return null;
	}

	void Start () {

		altura = transform.position.y;

		hand_bone = SearchHierarchyForBone(this.transform, "Bip001 R Hand");

		// headTransform must be found, or the initialRotation line below throws.
		headTransform = SearchHierarchyForBone(this.transform, "Bip001 Head");

		radiusCapsule = GetComponent<CapsuleCollider>().radius;

		capsuleCollider = GetComponent<CapsuleCollider>();
		
		initial_Position = transform.position;
		
		state = GoalKeeper_State.RESTING;
		
		animation["running"].speed = 1f;
		animation["gk_clear_right_up"].speed = 1f;
		animation["gk_clear_left_up"].speed = 1f;
		animation["gk_clear_right_down"].speed = 1f;
		animation["gk_clear_left_down"].speed = 1f;


		// Each dive clip gets an event 0.6 seconds in that calls _eventHitGround to play the
		// landing sound.
		AnimationEvent evt = new AnimationEvent();
		evt.time = 0.6f;
		evt.functionName = "_eventHitGround";
		
		animation["gk_clear_right_up"].clip.AddEvent(evt);

		evt = new AnimationEvent();
		evt.time = 0.6f;
		evt.functionName = "_eventHitGround";
		animation["gk_clear_right_down"].clip.AddEvent(evt);

		evt = new AnimationEvent();
		evt.time = 0.6f;
		evt.functionName = "_eventHitGround";
		animation["gk_clear_left_up"].clip.AddEvent(evt);

		evt = new AnimationEvent();
		evt.time = 0.6f;
		evt.functionName = "_eventHitGround";
		animation["gk_clear_left_down"].clip.AddEvent(evt);

		// Offset applied after the look rotation in LateUpdate so the head bone keeps its rest
		// orientation relative to the body.
		initialRotation = transform.rotation * headTransform.rotation;

		// The team lists are gathered once here, so objects tagged later are not seen by
		// SetPlayerToPassWithHand.
		players = GameObject.FindGameObjectsWithTag("PlayerTeam1");
		
		oponents = GameObject.FindGameObjectsWithTag("OponentTeam");
	}



	void _eventHitGround(){
		audio.clip = hitGround;
		audio.Play ();
	}



	//Control the rotation of the player
	private void TurnControlPlayer (Vector3 target) {
		// The turn rate and braking both come from a quarter of the angle to the target. Example:
		// a target 90° off gives 22.5, multiplies acceleration by 1 − 22.5/180 = 0.875, and
		// rotates 562.5° per second toward the side given by the target's local x. The angle is at
		// most 180, so the factor never drops below 0.75.
		var targetAngle = Vector3.Angle(target - transform.position, transform.forward) / 4;
		
		currentAcceleration *= 1.0f - Mathf.Clamp(targetAngle / 180, 0.0f, 0.5f);
		
		if (transform.InverseTransformPoint(target).x > 0.0f) {
			transform.Rotate(0.0f, targetAngle * Time.deltaTime * 25.0f, 0.0f);
		} else{
			transform.Rotate(0.0f, -targetAngle * Time.deltaTime * 25.0f, 0.0f);
		}
	}

	/// <summary>
	/// A keeper tagged "GoalKeeper" passes to the PlayerTeam1 list; any other keeper passes to
	/// OponentTeam. If no one qualifies, the first entry is used, so an empty list throws. The
	/// receiver is set to WAITING_FOR_PASS and its position is the throw target.
	/// </summary>
	private Vector3 SetPlayerToPassWithHand(){

		if (gameObject.tag == "GoalKeeper"){
			GameObject newPlayer = SearchPlayerNearBall(players);

			if (newPlayer==null){
				newPlayer = players[0];
			}

			newPlayer.GetComponent<Player>().SetState(Player.Player_State.WAITING_FOR_PASS);
			return newPlayer.transform.position;


		}
		else{

			GameObject newPlayer = SearchPlayerNearBall(oponents);

			if (newPlayer==null){
				newPlayer = oponents[0];
			}
			
			newPlayer.GetComponent<Player>().SetState(Player.Player_State.WAITING_FOR_PASS);
			return newPlayer.transform.position;

		}
	}


	/// <summary>
	/// Picks the selectable player nearest the ball, considering only players more than 2 units in
	/// front of the keeper. Players 1000 or more away are ignored, and it returns null when none
	/// qualify.
	/// </summary>
	GameObject SearchPlayerNearBall(GameObject[] arrayPlayers){

		GameObject newPlayer = null;

		float distance = 1000f;

		//Choose Player nearest to the ball

		foreach (GameObject player in arrayPlayers){
			
			if (player.GetComponent<Player>().temporallyUnselectable == false){
				
				// The distance is measured in the ball's local space, which matches world distance
				// only while the ball's scale is 1.
				Vector3 v = Ball.transform.InverseTransformPoint(player.transform.position);
				
				float dist = v.magnitude;
				
				if (dist < distance){
					
					if (transform.InverseTransformPoint(player.transform.position).z > 2f){
						
						distance = dist;
						newPlayer = player;
					}
				}
			}
		}


		return newPlayer;
	}
	
	
	void  LateUpdate (){
	
		// The head only tracks the ball while it is in front of the keeper (local z > 0).
		Vector3 local = transform.InverseTransformPoint(Ball.gameObject.transform.position);

		if (local.z > 0){

			Quaternion lookRotation = Quaternion.LookRotation(Ball.transform.position + new Vector3(0f,1f,0f) - 
			                                                  headTransform.position);

			headTransform.rotation = lookRotation * initialRotation;
			headTransform.eulerAngles = new Vector3(headTransform.eulerAngles.x, headTransform.eulerAngles.y, -90f);
		}


		// Runs after animation, so every frame the height is reset to the Start value and pitch
		// and roll are removed, whatever dives or LookAt did.
		transform.position = new Vector3(transform.position.x, altura ,transform.position.z);

		transform.rotation = Quaternion.Euler(0 , transform.rotation.eulerAngles.y, 0);
	}

	
	void  Update () {

		// Without a state that adds acceleration, it falls to 0 within a second; the running
		// animation then plays between 0.7x and 1.7x speed.
		currentAcceleration -= (1.0f * Time.deltaTime);
		
		currentAcceleration = Mathf.Clamp(currentAcceleration, 0.0f, 1.0f);
		
		animation["running"].speed = 0.7f + currentAcceleration;
		
		switch (state) {

		case GoalKeeper_State.JUMP_LEFT:

			// Capsule direction 0 lays the collider along the X axis for the dive; it is set back
			// to 1 (Y) when the clip ends.
			capsuleCollider.direction = 0;

				// The keeper slides left only during the first 45% of the clip; after that the
				// time scale is set back to 1.
				if (animation["gk_clear_left_up"].normalizedTime < 0.45f){
					transform.position -= transform.right * Time.deltaTime * distanceToJump;
				}
			else{
				Time.timeScale = 1;
			}
			
			// After a touch during the dive, the ball is kinematic and pinned 0.2 units in front
			// of the hand bone.
			if (despeje){
				Ball.owner = this.gameObject;
				Ball.rigidbody.isKinematic = true;
				Ball.transform.position = hand_bone.position + hand_bone.forward * 2f/10f;
			}
			
			
			// A missed dive falls back to chasing the ball; a caught ball is thrown.
			if (!animation.IsPlaying("gk_clear_left_up")){
				if (!despeje){
					animation.Play ("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				else{
					
					timeToSacar = UnityEngine.Random.Range(1f, 2f);
					
					animation.Play ("gk_throw_up");
					state = GoalKeeper_State.PASS_HAND;
				}
				capsuleCollider.direction = 1;
				despeje = false;
			}


			break;

		// Mirror of JUMP_LEFT using the right clip and a rightward slide.
		case GoalKeeper_State.JUMP_RIGHT:

			capsuleCollider.direction = 0;

			if (animation["gk_clear_right_up"].normalizedTime < 0.45f){
				transform.position += transform.right * Time.deltaTime * distanceToJump;
			}
			else{
				Time.timeScale = 1;
			}
			
			if (despeje){
				Ball.owner = this.gameObject;
				Ball.rigidbody.isKinematic = true;
				Ball.transform.position = hand_bone.position + hand_bone.forward * 2f/10f;
			}
			
			
			if (!animation.IsPlaying("gk_clear_right_up")){
				if (!despeje){
					animation.Play ("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				else{
					
					timeToSacar = UnityEngine.Random.Range(1f, 2f);
					
					animation.Play ("gk_throw_up");
					state = GoalKeeper_State.PASS_HAND;
				}
				
				
				
				capsuleCollider.direction = 1;
				
				despeje = false;
			}

			break;

		// Low dive; besides laying the capsule down, it moves the collider center to the origin.
		// RESTING, STOLE_BALL and GO_ORIGIN_GOALKEEPER set it back to 0.91.
		case GoalKeeper_State.JUMP_LEFT_RASO:
			
			capsuleCollider.direction = 0;
			capsuleCollider.center = new Vector3(0f, 0f, 0f);
			
				if (animation["gk_clear_left_down"].normalizedTime < 0.45f){
					transform.position -= transform.right * Time.deltaTime * distanceToJump;
				}
				else{
					Time.timeScale = 1;
				}
			
			if (despeje){
				Ball.owner = this.gameObject;
				Ball.rigidbody.isKinematic = true;
				Ball.transform.position = hand_bone.position + hand_bone.forward * 2f/10f;
			}
			
			
			if (!animation.IsPlaying("gk_clear_left_down")){
				if (!despeje){
					animation.Play ("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				else{
					
					timeToSacar = UnityEngine.Random.Range(1f, 2f);
					
					animation.Play ("gk_throw_up");
					state = GoalKeeper_State.PASS_HAND;
				}
				capsuleCollider.direction = 1;
				despeje = false;
			}
			break;

		case GoalKeeper_State.JUMP_RIGHT_RASO:
			
			capsuleCollider.direction = 0;
			capsuleCollider.center = new Vector3(0f, 0f, 0f);
			
				if (animation["gk_clear_right_down"].normalizedTime < 0.45f){
					transform.position += transform.right * Time.deltaTime * distanceToJump;
				}
				else{
					Time.timeScale = 1;
				}
			
			if (despeje){
				Ball.owner = this.gameObject;
				Ball.rigidbody.isKinematic = true;
				Ball.transform.position = hand_bone.position + hand_bone.forward * 2f/10f;
			}
			
			
			if (!animation.IsPlaying("gk_clear_right_down")){
				if (!despeje){
					animation.Play ("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				else{
					
					timeToSacar = UnityEngine.Random.Range(1f, 2f);
					
					animation.Play ("gk_throw_up");
					state = GoalKeeper_State.PASS_HAND;
				}
				
				
				
				capsuleCollider.direction = 1;
				
				despeje = false;
			}


			break;
			
		case GoalKeeper_State.SAQUE_PUERTA:
			break;
		// The ball follows the hand until 65% of the throw clip. It is then released once, because
		// the release clears isKinematic and both blocks require it.
		case GoalKeeper_State.PASS_HAND:

			transform.LookAt(centro_campo);

			Ball.owner = this.gameObject;
			
			smoke.Stop();
			
			if (animation["gk_throw_up"].normalizedTime < 0.65f && Ball.gameObject.GetComponent<Rigidbody>().isKinematic){
				
				Ball.gameObject.transform.position = hand_bone.position;
				
				Ball.gameObject.transform.rotation = hand_bone.rotation;
				
			}
			
			if (animation["gk_throw_up"].normalizedTime > 0.65f && Ball.gameObject.GetComponent<Rigidbody>().isKinematic){

				Vector3 target = SetPlayerToPassWithHand();
				
				Vector3 dir = target - Ball.transform.position;


				Ball.gameObject.GetComponent<Rigidbody>().isKinematic = false;
				// normalized times magnitude is just dir, so the force is 500 times the offset.
				// Example: a receiver 20 units away gets a push of 10000.
				Ball.gameObject.GetComponent<Rigidbody>().AddForce(dir.normalized * dir.magnitude * 500f);
			}
			
			
			
			// When the throw clip ends, ownership is dropped and the keeper walks back to its
			// start point.
			if (!animation.IsPlaying("gk_throw_up")){
				
				Ball.owner = null;
				
				state = GoalKeeper_State.GO_ORIGIN_GOALKEEPER;
				
			}
			
			break;
			
			
		// While gk_raise_ball plays, the ball stays at the hand and the keeper faces centro_campo.
		// Afterwards the ball is held 0.3 units forward until timeToSacar runs out, then the
		// keeper throws and re-arms the timer at 2–3 seconds.
		case GoalKeeper_State.UP_WITH_BALL:
			
			smoke.Stop();
			
			if (!animation.IsPlaying("gk_raise_ball")){
				
				Ball.gameObject.GetComponent<Rigidbody>().isKinematic = true;
				
				Ball.gameObject.transform.position = hand_bone.position + transform.forward * 0.3f;
				
				Ball.gameObject.transform.rotation = hand_bone.rotation;

				timeToSacar -= Time.deltaTime;

				if (timeToSacar < 0){

					timeToSacar = UnityEngine.Random.Range(2f, 3f);

					animation.Play ("gk_throw_up");
					state = GoalKeeper_State.PASS_HAND;
				}


				
			}
			else{
				
				Ball.owner = this.gameObject;
				
				Ball.gameObject.transform.position = hand_bone.position;
				
				Ball.gameObject.transform.rotation = hand_bone.rotation;
				
				transform.LookAt(centro_campo.position);
				
				
			}
			
			break;
			
		// A low save holds the ball through gk_save_down, then raises it; isKinematic is set later
		// in UP_WITH_BALL.
		case GoalKeeper_State.GET_BALL_DOWN:
			
			
			Ball.gameObject.transform.position = hand_bone.position + transform.forward * 0.3f;
			
			Ball.gameObject.transform.rotation = hand_bone.rotation;
			
			Ball.owner = this.gameObject;
			
			
			if (!animation.IsPlaying("gk_save_down")){
				animation.Play("gk_raise_ball");
				state = GoalKeeper_State.UP_WITH_BALL;
			}
			
			
			break;
			
		// Middle and high saves go straight to the throw once their clip ends.
		case GoalKeeper_State.GET_BALL_UP:
			
			Ball.rigidbody.isKinematic = true;
			
			Ball.gameObject.transform.position = hand_bone.position + transform.forward * 0.1f;
			
			Ball.gameObject.transform.rotation = hand_bone.rotation;	
			
			if (!animation.IsPlaying("gk_save_up")){
				
				timeToSacar = UnityEngine.Random.Range(1f, 2f);
				
				animation.Play ("gk_throw_up");
				state = GoalKeeper_State.PASS_HAND;
			}
			
			break;
			
		case GoalKeeper_State.GET_BALL:
									
			Ball.rigidbody.isKinematic = true;
			
			Ball.gameObject.transform.position = hand_bone.position + transform.forward * 0.3f;
			
			Ball.gameObject.transform.rotation = hand_bone.rotation;
			
			if (!animation.IsPlaying("gk_save")){
				timeToSacar = UnityEngine.Random.Range(1f, 2f);
				
				
				animation.Play ("gk_throw_up");
				state = GoalKeeper_State.PASS_HAND;
				
			}
			
			break;
			
		// Resting restores the upright collider and faces the ball horizontally. Within 5 units it
		// starts a chase when the ball is loose or held by the opposing team; a ball held by the
		// keeper's own side is left alone.
		case GoalKeeper_State.RESTING:
			
			smoke.Stop();

			capsuleCollider.direction = 1;
			capsuleCollider.center = new Vector3(0f, 0.91f, 0f);
			
			if (!animation.IsPlaying("gk_guard_rest")){
				animation.Play("gk_guard_rest");
			}
			
			transform.LookAt(new Vector3(Ball.gameObject.transform.position.x, transform.position.y, Ball.gameObject.transform.position.z));
			
			Vector3 P = transform.position - Ball.gameObject.transform.position;
			
			float moduleBallPosition = P.magnitude;
			
			if (moduleBallPosition < 5){
				
				if (Ball.owner!=null && Ball.owner.tag == "OponentTeam" && gameObject.tag == "GoalKeeper"){
					animation.Play("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				
				if (Ball.owner!=null && Ball.owner.tag == "PlayerTeam1" && gameObject.tag == "GoalKeeper_Opponent"){
					animation.Play("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}

				if (Ball.owner==null){
					animation.Play("rest");
					state = GoalKeeper_State.STOLE_BALL;
				}
				
			}
			
			break;
			
		case GoalKeeper_State.STOLE_BALL:

			capsuleCollider.center = new Vector3(0f, 0.91f, 0f);
			
			SelectWalkOrRun(currentAcceleration);
				
			// With an owner, the aim point is pushed ahead along the owner's facing by the owner's
			// acceleration; this assumes the owner has a Player component.
			if (Ball.owner){
				TurnControlPlayer(Ball.gameObject.transform.position + Ball.owner.transform.forward * Ball.owner.GetComponent<Player>().currentAcceleration * 1f);
			}
			else{
				TurnControlPlayer(Ball.gameObject.transform.position);
			}
			
			float distanceMove = 0f;
			
			// Speed per difficulty is 2, 3 or 4 units per second times currentAcceleration; any
			// other difficulty leaves 0, so the keeper turns but does not advance.
			if (coreGame.difficulty == CoreGame.LevelOfDifficulty.EASY){
				distanceMove = 2f;
			}
			else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.MEDIUM){
				distanceMove = 3f;
			}
			else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.HARD){
				distanceMove = 4f;
			}
				
			transform.position += transform.forward * distanceMove * Time.deltaTime * currentAcceleration;
			
			if (!smoke.isPlaying){
				smoke.Play();
			}
			
			// Growth here is clamped back to 1 at the start of the next Update.
			currentAcceleration += accelerationValue * Time.deltaTime;
			
			
			break;
			
		// Returning makes the ball non-kinematic every frame and moves at 5 units per second times
		// acceleration.
		case GoalKeeper_State.GO_ORIGIN_GOALKEEPER:

			Ball.rigidbody.isKinematic = false;

			capsuleCollider.center = new Vector3(0f, 0.91f, 0f);
			
			SelectWalkOrRun(currentAcceleration);
			
			Vector3 v = transform.InverseTransformPoint(initial_Position);
			
			if (!coreGame.CheckIfGKisFlying(this)){
				TurnControlPlayer(initial_Position);
			}
				
			transform.position += transform.forward * 5 * Time.deltaTime * currentAcceleration;
			
			if (!smoke.isPlaying){
				smoke.Play();
			}
			
			currentAcceleration += accelerationValue * Time.deltaTime;
			
			// v is measured before this frame's move, so arrival is detected one frame later once
			// within 0.5 units of initial_Position.
			if (v.magnitude < 0.5f){
				state = GoalKeeper_State.RESTING;
			}
			
			break;
		}
	
	}

	/// <summary>
	/// Above half acceleration the keeper runs; otherwise it walks.
	/// </summary>
	private void SelectWalkOrRun(float result){
		
		if (result>0.5f){
			animation.Play("running");
		}
		else{
			animation.Play("walk");
		}
	}


	
	/// <summary>
	/// On hitting a player while moving, the keeper is pushed out along the flat contact normal
	/// until the contact lies 0.05 beyond the capsule radius. Example: radius 0.5 with contact 0.4
	/// from the axis shifts it 0.15. Any player hit also stops the keeper.
	/// </summary>
	void  OnCollisionEnter (Collision coll){

		if ((coll.collider.tag == "PlayerTeam1") || (coll.collider.tag == "OponentTeam")){ // eSTAMOS COLISIONANDO CON UN JUGADOR.
			
			ContactPoint contact = coll.contacts[0];
			
			Vector3 normal = new Vector3(contact.normal.x, 0, contact.normal.z);
			
			Vector3 point = new Vector3(transform.position.x + capsuleCollider.center.x, contact.point.y, transform.position.z + capsuleCollider.center.z);
			
			float distancia = (contact.point - point).magnitude;
			
			if (currentAcceleration > 0){
				transform.position += normal * (radiusCapsule - distancia + 0.05f);
			}
			
			
			currentAcceleration = 0f;
			
		}
		
		// The kick sound is played only for a loose, non-kinematic ball hitting at relative speed
		// above 2, outside the hold and chase states.
		if ((coll.collider.transform.gameObject.tag == "Ball") && (Ball.rigidbody.isKinematic == false) &&
		    (state != GoalKeeper_State.PASS_HAND) && (state != GoalKeeper_State.UP_WITH_BALL) && (state != GoalKeeper_State.STOLE_BALL)) {
			
			if (coll.relativeVelocity.magnitude > 2){
				audio.clip = kick;
				audio.Play();
				
			}
			
		}
		
	}

	void OnCollisionExit (Collision coll){
		
	}

	/// <summary>
	/// Runs only during PLAYING. A ball contact in a free state (RESTING, STOLE_BALL or
	/// GO_ORIGIN_GOALKEEPER) starts a catch chosen by the ball's height in the keeper's local
	/// space: low below 0.35, middle up to 1.3, high above.
	/// </summary>
	void OnCollisionStay(Collision coll){

		if (coreGame.GetState() == CoreGame.InGameState.PLAYING){
		
			if (coll.collider.transform.gameObject.tag == "Ball"){
				coreGame.lastTouched = this.gameObject;
			}
	
			
			if ((coll.collider.transform.gameObject.tag == "Ball") && (state != GoalKeeper_State.UP_WITH_BALL) && (state != GoalKeeper_State.PASS_HAND)&& (state != GoalKeeper_State.SAQUE_PUERTA)
			    && (state != GoalKeeper_State.JUMP_LEFT) && (state != GoalKeeper_State.JUMP_RIGHT) && (state != GoalKeeper_State.JUMP_LEFT_RASO) && (state != GoalKeeper_State.JUMP_RIGHT_RASO)
			    && (state != GoalKeeper_State.GET_BALL) && (state != GoalKeeper_State.GET_BALL_DOWN) && (state != GoalKeeper_State.GET_BALL_UP) ){
				
				audio.clip = kick;
				audio.Play();
	
	
				Vector3 target_position = this.transform.InverseTransformPoint(Ball.gameObject.transform.position);
	
				if (target_position.y < 0.35f){
					
					Ball.owner = this.gameObject;
					animation.Play("gk_save_down");
					state = GoalKeeper_State.GET_BALL_DOWN;
					
				}
				
				if (target_position.y > 0.34f && target_position.y < 1.3f){
					
					Ball.owner = this.gameObject;
					animation.Play("gk_save");
					state = GoalKeeper_State.GET_BALL;
					
					
				}
				
				if (target_position.y > 1.3){
					
					Ball.owner = this.gameObject;
					animation.Play("gk_save_up");
					
					state = GoalKeeper_State.GET_BALL_UP;
					
				}
			
			}
			
			// During a dive, the first ball contact marks the catch so Update carries the ball.
			if ((coll.collider.transform.gameObject.tag == "Ball") && (despeje == false)){
				
				
				if ((state == GoalKeeper_State.JUMP_LEFT) || (state == GoalKeeper_State.JUMP_RIGHT)
				    || (state == GoalKeeper_State.JUMP_LEFT_RASO) || (state == GoalKeeper_State.JUMP_RIGHT_RASO)){
				    
						despeje = true;
				}
			}
		
		}
	}
	 

}
