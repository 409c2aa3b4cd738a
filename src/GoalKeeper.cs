using UnityEngine;

/// <summary>
/// Keeps one goal: resting on the goal line it faces the ball and follows it sideways within the goal,
/// dives to clear a ball coming at the goal within reach, and after a goal throws the ball out by hand.
/// </summary>
public class GoalKeeper : MonoBehaviour {

	public enum GoalKeeper_State { RESTING, DIVING, PASS_HAND };

	public Goal goal;

	public Vector3 initial_Position;

	// Half the width of the goal mouth that the keeper covers, and how far a dive reaches.
	public float goalHalfWidth = 3.0f;
	public float reach = 1.2f;
	public float speed = 3.0f;

	private GoalKeeper_State state = GoalKeeper_State.RESTING;

	CoreGame coreGame;

	public GoalKeeper_State GetState()
	{
		return state;
	}

	public void SetState(GoalKeeper_State _state)
	{
		state = _state;
	}

	void Start()
	{
		coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;
		initial_Position = transform.position;
		GetComponent<Animation>().Play("gk_rest");
	}

	void Update()
	{
		Ball ball = coreGame.Ball;
		if(!ball)
		{
			return;
		}

		if(state == GoalKeeper_State.RESTING)
		{
			transform.LookAt(new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z));

			// Sideways along the goal line only, as far as the posts.
			float x = Mathf.Clamp(ball.transform.position.x, initial_Position.x - goalHalfWidth, initial_Position.x + goalHalfWidth);
			float step = Mathf.Clamp(x - transform.position.x, -speed * Time.deltaTime, speed * Time.deltaTime);
			transform.position = new Vector3(transform.position.x + step, initial_Position.y, initial_Position.z);
			GetComponent<Animation>().CrossFade("gk_rest");

			if(!ball.owner && goal && BallComingWithinReach(ball))
			{
				Dive(ball);
			}
		}
		else if(state == GoalKeeper_State.DIVING)
		{
			if(!coreGame.CheckIfGKisFlying(this))
			{
				transform.position = new Vector3(transform.position.x, initial_Position.y, initial_Position.z);
				state = GoalKeeper_State.RESTING;
			}
		}
		else if(state == GoalKeeper_State.PASS_HAND)
		{
			if(!GetComponent<Animation>().IsPlaying("gk_throw_up"))
			{
				ThrowToNearestMate(ball);
				state = GoalKeeper_State.RESTING;
			}
		}
	}

	bool BallComingWithinReach(Ball ball)
	{
		Vector3 velocity = goal.transform.InverseTransformDirection(ball.GetComponent<Rigidbody>().velocity);
		Vector3 fromKeeper = ball.transform.position - transform.position;
		fromKeeper.y = 0;
		return velocity.z < -0.5f && fromKeeper.magnitude < reach && ball.transform.position.y < 2.4f;
	}

	void Dive(Ball ball)
	{
		Vector3 local = transform.InverseTransformPoint(ball.transform.position);
		string side = local.x > 0 ? "right" : "left";
		string height = ball.transform.position.y > 1.0f ? "up" : "down";
		GetComponent<Animation>().Play("gk_clear_" + side + "_" + height);

		// The ball is pushed back out into the field, to the side of the dive.
		Vector3 away = goal.transform.forward * 10.0f + transform.right * (local.x > 0 ? 4.0f : -4.0f) + Vector3.up * 4.0f;
		ball.GetComponent<Rigidbody>().velocity = away;
		ball.isPassing = false;
		ball.passingDest = null;
		state = GoalKeeper_State.DIVING;
	}

	void ThrowToNearestMate(Ball ball)
	{
		string mates = gameObject.tag == "GoalKeeper" ? "PlayerTeam1" : "OponentTeam";
		GameObject nearest = null;
		foreach(GameObject _pl in GameObject.FindGameObjectsWithTag(mates))
		{
			if(!nearest || (_pl.transform.position - transform.position).magnitude < (nearest.transform.position - transform.position).magnitude)
			{
				nearest = _pl;
			}
		}

		ball.owner = null;
		ball.GetComponent<Rigidbody>().isKinematic = false;
		if(nearest)
		{
			// The keeper turns to the mate and the ball leaves the hand in front of him.
			transform.LookAt(new Vector3(nearest.transform.position.x, transform.position.y, nearest.transform.position.z));
			ball.transform.position = transform.TransformPoint(new Vector3(0, 1.2f, 0.8f));
			Vector3 to = nearest.transform.position - ball.transform.position;
			to.y = 0;
			ball.GetComponent<Rigidbody>().velocity = to.normalized * Mathf.Clamp(to.magnitude * 1.5f, 6.0f, 15.0f) + Vector3.up * 3.0f;
		}
		GetComponent<Animation>().Play("gk_rest");
	}
}
