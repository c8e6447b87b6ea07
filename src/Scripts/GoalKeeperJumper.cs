/*
 * Sits as a trigger on a child of a goalkeeper and decides whether a ball entering it makes the
 * keeper dive. It skips 1 entry in 5 at random and ignores balls moving along the goal's forward
 * direction. It also ignores balls behind the keeper or any ball while the keeper is walking back.
 * Otherwise it predicts where the ball will pass and sets the dive distance, side and height.
 */
using UnityEngine;

public class GoalKeeperJumper : MonoBehaviour {

	GoalKeeper goalKeeper;

	CoreGame coreGame;

	GameObject cube;
	
	


	// Use this for initialization
	void Start () {
		// The parent must carry a GoalKeeper component.
		goalKeeper = transform.parent.GetComponent<GoalKeeper>();
		coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider coll){

		if (coll.tag == "Ball"){
			
			// Range over ints excludes 5, so values are 0–4 and 0 means a 20% skip.
			int randomInt = UnityEngine.Random.Range(0, 5);
			
			if (randomInt == 0){
				return;
			}
			
			Vector3 direction = coll.rigidbody.velocity.normalized;
			
			float theta = Vector3.Angle(goalKeeper.goal.transform.forward, direction);
			
			if (theta < 90){
				return;
			}


			if (goalKeeper.transform.InverseTransformPoint(coll.gameObject.transform.position).z<0 || goalKeeper.GetState() == GoalKeeper.GoalKeeper_State.GO_ORIGIN_GOALKEEPER){
				return;
			}

			Vector3 ballVelocity = coll.rigidbody.velocity;
			

			Transform ball = coll.gameObject.transform;

			float distance_to_ball = (goalKeeper.transform.position - coll.rigidbody.position).magnitude;

			// The predicted point lies along the ball's path at one unit less than its current
			// distance to the keeper.
			Vector3 estimated_pos_ball = ball.position + ballVelocity.normalized *(distance_to_ball - 1);

			Vector3 newPosInit = goalKeeper.transform.InverseTransformPoint(estimated_pos_ball);
			goalKeeper.distanceToJump = newPosInit.magnitude * 2;
			float maxDistance = 0f;

			if (coreGame.difficulty == CoreGame.LevelOfDifficulty.EASY){
				maxDistance = 1f;
			}
			else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.MEDIUM){
				maxDistance = 3f;
			}
			else if (coreGame.difficulty == CoreGame.LevelOfDifficulty.HARD){
				maxDistance = 5f;
			}


			// The value is never negative, so this caps it at 1, 3 or 5 by difficulty; an unknown
			// difficulty gives 0 and no slide.
			goalKeeper.distanceToJump = Mathf.Clamp(goalKeeper.distanceToJump, -maxDistance, maxDistance);

			if (ballVelocity.magnitude > 6 && coreGame.CheckIfGKisFlying(goalKeeper) == false
			    && (coll.gameObject.GetComponent<Ball>().owner == null)){

				// Example: a predicted local point of (-1.5, 0.6, 2) is left of -0.4 and below 1,
				// so it starts a low left dive. Points within ±0.4 in x start no dive.
				if (newPosInit.x < -0.4f){
					
					goalKeeper.transform.rotation = goalKeeper.goal.transform.rotation;
					
					if (newPosInit.y < 1f){
						goalKeeper.gameObject.animation.Play ("gk_clear_left_down");	
						goalKeeper.SetState(GoalKeeper.GoalKeeper_State.JUMP_LEFT_RASO);
					}
					else{
						goalKeeper.gameObject.animation.Play ("gk_clear_left_up");	
						goalKeeper.SetState(GoalKeeper.GoalKeeper_State.JUMP_LEFT);
					}
					
					
				}
				
				if (newPosInit.x > 0.4f){
					
					goalKeeper.transform.rotation = goalKeeper.goal.transform.rotation;
					
					
					if (newPosInit.y < 1f){
						goalKeeper.gameObject.animation.Play ("gk_clear_right_down");	
						goalKeeper.SetState(GoalKeeper.GoalKeeper_State.JUMP_RIGHT_RASO);
					}
					else{
						goalKeeper.gameObject.animation.Play ("gk_clear_right_up");	
						goalKeeper.SetState(GoalKeeper.GoalKeeper_State.JUMP_RIGHT);
					}
					
				}

			}


		}
	}
}
