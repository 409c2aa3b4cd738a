using UnityEngine;

/// <summary>
/// The match ball. It reads the human's input for the player that Ball.inputPlayer names, stays at its
/// owner's feet (a keeper's: in its hand) while owned, and, online, carries the match's RPCs.
/// </summary>
public class Ball : Photon.MonoBehaviour {

	public GameObject owner;
	public GameObject inputPlayer;
	public GameObject playerPressing;

	public float fHorizontal;
	public float fVertical;
	public bool bPassButton;

	// On-screen buttons of the phone build set these.
	public bool pressiPhonePassButton;
	public bool pressiPhoneShootButton;
	public bool pressiPhoneShootButtonEnded;
	public float timeShootButtonPressed;

	public bool isPassing;
	public Transform passingDest;

	CoreGame coreGame;
	bool passHeld;
	bool shootHeld;

	void Start()
	{
		coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;

		// A networked ball takes the place of the scene's ball for the match and everyone that plays it.
		if(photonView && coreGame)
		{
			coreGame.Ball = this;
			foreach(Player _pl in FindObjectsOfType(typeof(Player)))
			{
				_pl.Ball = this;
			}
			foreach(Goal _goal in FindObjectsOfType(typeof(Goal)))
			{
				_goal.Ball = this;
			}
		}
	}

	void Update()
	{
		fHorizontal = Input.GetAxis("Horizontal");
		fVertical = Input.GetAxis("Vertical");

		// The pass key counts once per press.
		bool pass = Input.GetKey(KeyCode.Space);
		bPassButton = (pass && !passHeld) || pressiPhonePassButton;
		passHeld = pass;

		// Holding shoot charges the shot of the input player who owns the ball; letting go fires it.
		bool shoot = Input.GetKey(KeyCode.X) || pressiPhoneShootButton;
		if(shoot && owner && owner == inputPlayer)
		{
			if(!shootHeld)
			{
				pressiPhoneShootButtonEnded = false;
			}
			timeShootButtonPressed += Time.deltaTime;
			playerPressing = owner;
		}
		else if(!shoot && shootHeld && timeShootButtonPressed > 0)
		{
			pressiPhoneShootButtonEnded = true;
		}
		shootHeld = shoot;
	}

	void LateUpdate()
	{
		if(owner)
		{
			if(owner.GetComponent<GoalKeeper>())
			{
				transform.position = owner.transform.TransformPoint(new Vector3(0, 1.2f, 0.4f));
			}
			else
			{
				Vector3 feet = owner.transform.position + owner.transform.forward * 0.6f;
				transform.position = new Vector3(feet.x, owner.transform.position.y + 0.2f, feet.z);
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
		}
	}

	public void SetScorer(int local, int visiting)
	{
		photonView.RPC("RPC_SetScorer", PhotonTargets.Others, local, visiting);
	}

	[RPC]
	void RPC_SetScorer(int local, int visiting)
	{
		coreGame.score_local = local;
		coreGame.score_visiting = visiting;
	}

	public void ChangeStateInGame(CoreGame.InGameState state)
	{
		photonView.RPC("RPC_ChangeStateInGame", PhotonTargets.All, (int)state);
	}

	[RPC]
	void RPC_ChangeStateInGame(int state)
	{
		coreGame.SetState((CoreGame.InGameState)state);
	}

	public void SetTime()
	{
		photonView.RPC("RPC_SetTime", PhotonTargets.Others, coreGame.scorerTime.Minutes);
	}

	[RPC]
	void RPC_SetTime(float minutes)
	{
		coreGame.scorerTime.Minutes = minutes;
	}

	public void ChangeOwnerPhoton()
	{
		photonView.RequestOwnership();
	}

	public void SetOtherOwnerNull()
	{
		photonView.RPC("RPC_SetOwnerNull", PhotonTargets.Others);
	}

	[RPC]
	void RPC_SetOwnerNull()
	{
		owner = null;
	}
}
