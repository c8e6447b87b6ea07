/*
 * Detects the ball entering this goal's trigger and scores it. At start it registers itself with
 * its keeper. On a qualifying entry it clears the ball's owner and, unless a goal is already in
 * progress, credits the side opposite the keeper's tag and plays the sound. It then switches the
 * game to PRE_GOAL.
 */
using UnityEngine;

public class Goal : MonoBehaviour {

	public Ball Ball;
	
	public GameObject goalKeeper;

	public CoreGame ingame;

	public MeshFilter red;

	private Vector3[]  arrayOriginalVertices;

	public AudioClip goal_sound;


	void Start () {
		if (goalKeeper != null) {
			goalKeeper.GetComponent<GoalKeeper>().goal = this;
		}
	
		Ball = (Ball)FindObjectOfType(typeof(Ball));
	}

	void Update () {
	
	}

	void OnTriggerEnter(Collider other) {

		if (other.gameObject.tag == "Ball"){

			Vector3 velocity = other.gameObject.rigidbody.velocity;

			velocity = transform.InverseTransformDirection(velocity);

			// && binds tighter than ||, so the ball counts when it moves into the goal faster than
			// 0.5 along local -z, or whenever its owner has a Player component.
			if (velocity.z < -0.5f || Ball.owner != null && Ball.owner.GetComponent<Player>() != null ){
				Ball.owner = null;

				if (goalKeeper!=null && goalKeeper.tag == "GoalKeeper_Opponent"){

					if (ingame.GetState() != CoreGame.InGameState.GOAL){
						ingame.score_local++;
						ingame.scoredbylocal = true;
						ingame.scoredbyvisiting = false;
						audio.Play();
					}
				}

				if (goalKeeper!=null && goalKeeper.tag == "GoalKeeper"){

					if (ingame.GetState() != CoreGame.InGameState.GOAL){
						ingame.score_visiting++;
						ingame.scoredbylocal = false;
						ingame.scoredbyvisiting = true;
						audio.Play();
					}
				}

				Camera.main.GetComponent<CoreGame>().timeToChangeState = 0f;
				Camera.main.GetComponent<CoreGame>().SetState(CoreGame.InGameState.PRE_GOAL);

			}
		}
	}
}
