/*
 * Detects the ball entering a goal trigger, credits the right side, and starts CoreGame's goal
 * sequence. Online, this goal's own tag (GoalLocal or GoalVisit) picks the scorer, and the score
 * is sent through the Ball. Offline, the tag of the linked goalkeeper picks the scorer. Either way
 * CoreGame's timer is zeroed and its state is set to PRE_GOAL: through the Ball on the master
 * client, and directly everywhere else.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public Ball Ball;

    public GameObject goalKeeper;

    public CoreGame ingame;

    public MeshFilter red;

    private Vector3[] arrayOriginalVertices;

    public AudioClip goal_sound;

    public AudioSource Whilstle_Start;

    public AudioSource Whistle_Goal;

    /// <summary>
    /// Links the keeper back to this goal and replaces any inspector Ball with the first Ball found
    /// in the scene.
    /// </summary>
    void Start()
    {
        if (goalKeeper)
        {
            goalKeeper.GetComponent<GoalKeeper>().goal = this;
        }

        Ball = (Ball)FindObjectOfType(typeof(Ball));

        if (Whilstle_Start)
        {
            Whilstle_Start.Play();
        }
    }

    void Update()
    { 

    }

    void OnTriggerEnter(Collider other)
    {


        if(other.gameObject.tag == "Ball")
        {
            Vector3 velocity = other.gameObject.GetComponent<Rigidbody>().velocity;
            // Turning the velocity into the goal's own axes makes the test work whichever way the
            // goal faces. Moving faster than 0.5 along its -z counts as a goal, and so does a ball
            // still owned by an object with a Player component.
            velocity = transform.InverseTransformDirection(velocity);

            if (velocity.z < -0.5f || (Ball.owner && Ball.owner.GetComponent<Player>())) 
            {
                Ball.owner = null;
                if (PhotonNetwork.connected)
                {
                    if (this.gameObject.tag == "GoalLocal")
                    {
                        print("Goal Scored");
                        Whistle_Goal.Play();
                        ingame.score_visiting++;
                        ingame.scoredbylocal = false;
                        ingame.scoredbyvisiting = true;
                        GetComponent<AudioSource>().Play();
                        Ball.SetScorer(ingame.score_local, ingame.score_visiting);
                    }
                    else if (this.gameObject.tag == "GoalVisit")
                    {
                        print("Goal Scored");
                        Whistle_Goal.Play();
                        ingame.score_local++;
                        ingame.scoredbylocal = true;
                        ingame.scoredbyvisiting = false;
                        GetComponent<AudioSource>().Play();
                        Ball.SetScorer(ingame.score_local, ingame.score_visiting);
                    }
                }
                else
                {
                   
                    // Offline, while the state is already GOAL, the score is not added again.
                    if (goalKeeper && goalKeeper.tag == "GoalKeeper_Opponent" && ingame.GetState() != CoreGame.InGameState.GOAL)
                    {
                        print("Goal Scored");
                        Whistle_Goal.Play();
                        ingame.score_local++;
                        ingame.scoredbylocal = true;
                        ingame.scoredbyvisiting = false;
                        GetComponent<AudioSource>().Play();
                    }
                    if (goalKeeper && goalKeeper.tag == "GoalKeeper" && ingame.GetState() != CoreGame.InGameState.GOAL)
                    {
                        print("Goal Scored");
                        Whistle_Goal.Play();
                        ingame.score_visiting++;
                        ingame.scoredbylocal = false;
                        ingame.scoredbyvisiting = true;
                        GetComponent<AudioSource>().Play();
                    }
                }

                // Zero makes CoreGame's countdown drop below zero on the next frame, so PRE_GOAL
                // is handled at once.
                Camera.main.GetComponent<CoreGame>().timeToChangeState = 0;

                // The master sends the state change through Ball.ChangeStateInGame; an offline
                // game or the second online client sets it on its own CoreGame.
                if (PhotonNetwork.connected && PhotonNetwork.isMasterClient)
                {
                    Ball.ChangeStateInGame(CoreGame.InGameState.PRE_GOAL);
                }
                else
                {
                    Camera.main.GetComponent<CoreGame>().SetState(CoreGame.InGameState.PRE_GOAL);
                }

            }
        }
    }
}
