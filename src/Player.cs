/*
 * Drives one outfield footballer through a per-frame state machine in Update, which moves, turns
 * and animates the player according to its Player_State. The "PlayerTeam1" player in CONTROLLING
 * follows stick and button input, while automatic players chase, attack, hold position or tackle.
 * Possession lives on the shared Ball object (owner, inputPlayer, passingDest): collision
 * callbacks grant it, and the animation events registered in Start (_eventPass, _eventShoot,
 * _eventTackle) release and launch the ball partway through each clip. Update and the movement
 * helpers share currentAcceleration and stamina, which scale every move. LateUpdate then pins
 * height and tilt, aims the head and shifts the formation anchor, and OnGUI draws the shot-power
 * and stamina bars.
 */
using UnityEngine;
using System.Collections.Generic;

//PLAYER
public class Player : Photon.MonoBehaviour {

	public AudioClip skid;
	public AudioClip pass_sound;
	
	public string Name;

	public TypePlayer type;

	/// <summary>
	/// Counted down in Update; while it is zero or above, temporallyUnselectable stays true and
	/// OnCollisionStay will not give this player the ball.
	/// </summary>
	[HideInInspector] public float timeToBeSelectable = 1;

	/// <summary>
	/// Multiplier in every movement formula below, together with stamina and currentAcceleration.
	/// </summary>
	public float Speed;
	
	public enum Player_State {
		PREPARE_TO_KICK_OFF,
		KICK_OFFER,
		RESTING,
		GO_ORIGIN,
		CONTROLLING,
		PASSING,
		SHOOTING,
		MOVE_AUTOMATIC,
		ONE_STEP_BACK,
		STOLE_BALL,
		OPONENT_ATTACK,
		PICK_BALL,
		CHANGE_DIRECTION,
		SAQUE_BANDA,
		SAQUE_CORNER,
		TACKLE,
		WAITING_FOR_PASS,
		CELEBRATION,
		SAD
	}
	
	public Ball Ball;

	/// <summary>
	/// In MOVE_AUTOMATIC, being farther than this from initialPosition sends the player back with
	/// PlayerComeBack; MoveInsideLimits also uses it as the reach of its target point.
	/// </summary>
	public float maxDistanceFromPosition = 20;
	float timeToRemove= 3 ;
	/// <summary>
	/// Countdown for the AI carrier's periodic pass in Case_Oponent_Attack, re-rolled to 1 to 3
	/// seconds each time it runs out.
	/// </summary>
	float timeToPass = 1;
	
	public enum  TypePlayer
	{
		DEFENDER,
		MIDDLER,
		ATTACKER
	}
	/// <summary>
	/// Snapshots of the tagged objects taken in Start; they include this player when its tag
	/// matches, which is why _eventPass skips itself.
	/// </summary>
	List<GameObject> players;	
	List<GameObject> oponents;	

	/// <summary>
	/// Kept in [0.3, 1] by Update; scales run speed, picks tired animations below 0.5 or 0.6 and
	/// sets the stamina bar width.
	/// </summary>
	public float stamina = 1;

	Vector3 resetPosition;
	/// <summary>
	/// Formation anchor that automatic movement returns to; LateUpdate moves its z while the own
	/// team has the ball and restores it from originalPosition otherwise.
	/// </summary>
	public Vector3 initialPosition;
	Vector3 originalPosition;
	
	/// <summary>
	/// Displacement applied this frame by the controlled and coasting movement code.
	/// </summary>
	Vector3 actualVelocityPlayer = Vector3.zero;
	Vector3 oldVelocityPlayer = Vector3.zero;
	
	float inputSteer;
	
	/// <summary>
	/// Goal the AI carrier turns toward; its local frame also decides the forced pass near the line
	/// and the minimum depth for a shot.
	/// </summary>
	public Transform goalPosition;
	
	/// <summary>
	/// Found by bone name in Start; LateUpdate turns it toward the ball and OnGUI anchors both bars
	/// above it.
	/// </summary>
	public Transform headTransform;
	[HideInInspector] public bool	temporallyUnselectable;
	/// <summary>
	/// Distance from goal at which the AI carrier shoots, re-rolled between 7 and 10 after each
	/// shot.
	/// </summary>
	float randomDistanceToShoot;
	
	/// <summary>
	/// The stamina bar is stamina * 64 pixels wide, so a full bar is 64 px and the 0.3 floor gives
	/// about 19 px.
	/// </summary>
	const float STAMINA_DIVIDER  = 64f;
	const float STAMINA_MIN = 0.5f;
	const float STAMINA_MAX = 1f;
	/// <summary>
	/// Upper clamp on pass speed in _eventPass; the lower clamp is 10.
	/// </summary>
	const float MAX_PASS_SPEED = 20f;
	
	/// <summary>
	/// Capsule height read in Awake and written back whenever a shot, tackle or loss of the ball
	/// ends.
	/// </summary>
	public float originalCapsuleHeight;

	//BEGIN - METODOS Y VARIABLES PARA CONTROLAR EL ESTADO DEL JUGADOR------------------
	
	private Player_State state;
	/// <summary>
	/// Only SetState records this; the many direct writes to state elsewhere leave it unchanged, so
	/// it holds the state before the last SetState call.
	/// </summary>
	private Player_State prevState;
	
	public Player_State GetState()
	{
		return this.state;
	}
	
	/// <summary>
	/// Saves the current state as prevState before switching, so OnCollisionStay can return a
	/// WAITING_FOR_PASS player to what it was doing.
	/// </summary>
	public void SetState(Player_State _state)
	{
		this.prevState = this.state;
		this.state = _state;		
	}
	
	//END - METODOS Y VARIABLES PARA CONTROLAR EL ESTADO DEL JUGADOR--------------------
	
	public Transform hand_bone; 
	
	/// <summary>
	/// Supplies difficulty, competition kind, the axes that stick input is mapped onto, and the
	/// lastTouched record.
	/// </summary>
	public CoreGame coreGame;
	
	public Texture barTexture;
	public Texture barStaminaTexture;
	
	/// <summary>
	/// Shot power in pixels, set in OnGUI from shoot-button hold time and capped at 63; _eventShoot
	/// turns it into ball speed and Case_Controlling uses it to pick the shot clip.
	/// </summary>
	int barPosition;

	/// <summary>
	/// Rest pose of the head relative to the body, captured in Start and reapplied on top of the
	/// look-at rotation in LateUpdate.
	/// </summary>
	Quaternion initialRotation;
	
	/// <summary>
	/// Kept in [0, 1] by Update, which subtracts 1 per second; the helpers add accelerationValue
	/// (3) per second while moving, for a net gain of 2 per second, so full speed takes about half
	/// a second.
	/// </summary>
	public float currentAcceleration = 0;
	public float accelerationValue = 3.0f;

	/// <summary>
	/// First particle system found under the player, if any; it plays while running and stops when
	/// idle, passing or shooting.
	/// </summary>
	ParticleSystem smoke;
	
	Ray ray;
	float radiusCapsule;
	CapsuleCollider capsuleCollider ;
	
	/// <summary>
	/// Runs before Start and caches CoreGame and Ball. A network copy not owned here gets
	/// PlayerOnline_Script and disables this component, so Update and Start do not run for it; the
	/// rest of Awake still executes.
	/// </summary>
	void Awake()
	{
		//find the core game object to be used in the player
		coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;
		this.Ball = FindObjectOfType(typeof(Ball)) as Ball;
		
		if(GetComponent<PhotonView>() &&  !GetComponent<PhotonView>().isMine)
		{
			//EXCEPCION: caso no controlado de situacion
			gameObject.AddComponent(typeof(PlayerOnline_Script));
			this.enabled = false;
		}
		
		GetComponent<Animation>().Stop();
		

		this.temporallyUnselectable = false;
		
		this.smoke = GetComponentInChildren<ParticleSystem>();
		
		if(this.smoke){
			this.smoke.Stop();	
		}

		this.originalCapsuleHeight = GetComponent<CapsuleCollider>().height;
		
		// Remote copies also lose their capsule collider while connected, so only the owning side
		// touches the ball through this player.
		if(PhotonNetwork.connected){
			if(GetComponent<PhotonView>() &&  !GetComponent<PhotonView>().isMine)
			{
				GetComponent<CapsuleCollider>().enabled = false;
				this.enabled = false;										
				
			}
		}

		// An upgraded local player has stamina forced to STAMINA_MAX every LateUpdate.
		if(this.IsMyPlayer && PlayerPrefs.GetInt("IsPurchaseUpgradedPlayers",0) == 1)
		{
			IsUpgraded = true;
		}
	}
	
	public bool Show_Stamina  = false;
	
	/// <summary>
	/// Depth-first search that checks the node itself before its children and returns the first
	/// transform with a matching name, or null when none matches.
	/// </summary>
	Transform SearchHierarchyForBone(Transform current, string name)
	{
		if( current.name == name)
			return current;
		
		for(int i=0; i< current.childCount; i++) 
		{
			Transform found = SearchHierarchyForBone(current.GetChild(i), name);
			
			if(found != null) 
				return found;
		}
		
		return null;
	}
		
	/// <summary>
	/// Found by tag in Start; STOLE_BALL aims relative to this keeper's initial_Position.
	/// </summary>
	GoalKeeper goalKeeperOponent;
	
	/// <summary>
	/// Attack speed applies while the AI carries the ball and plain speed while it chases in
	/// STOLE_BALL; both stay 0 for a difficulty other than the three handled.
	/// </summary>
	float speedOfOponentAttack;
	float speedOfOponent ;
	Vector3 dirGeneral;

	void Start() 
	{
		
		//non optimal - find tag al principio
		if(GameObject.FindGameObjectWithTag("GoalKeeper_Opponent"))
		{
			goalKeeperOponent = GameObject.FindGameObjectWithTag("GoalKeeper_Opponent").GetComponent<GoalKeeper>();
		}
		
		
		// For example, HARD multiplies the attacking AI by 5 where EASY uses 2.25, more than twice
		// as fast at equal stamina and acceleration.
		if(this.coreGame.difficulty == CoreGame.LevelOfDifficulty.EASY)
		{						
			speedOfOponentAttack = 2.25f;
			speedOfOponent =  1.75f;
		}else if(this.coreGame.difficulty == CoreGame.LevelOfDifficulty.MEDIUM)
		{						
			speedOfOponentAttack = 3.7f;
			speedOfOponent =  3.2f; 
		}else if(this.coreGame.difficulty == CoreGame.LevelOfDifficulty.HARD)
		{						
			speedOfOponentAttack = 5;
			speedOfOponent =  4.5f; 
		}
		
		
		SetRandomDistanceToShoot();
		
		// Ground height that LateUpdate writes back every frame, cancelling vertical drift from
		// the animations.
		this.altura = transform.position.y;
	
		hand_bone = SearchHierarchyForBone(transform,"Bip001 R Hand");
		headTransform = SearchHierarchyForBone(transform,"Bip001 Head");
		
		radiusCapsule = GetComponent<CapsuleCollider>().radius;
		capsuleCollider = GetComponent<CapsuleCollider>();
		
		players = new List<GameObject>(GameObject.FindGameObjectsWithTag("PlayerTeam1"));
		oponents = new List<GameObject>(GameObject.FindGameObjectsWithTag("OponentTeam"));
		
		resetPosition = transform.position;
			
		// Both tags record the same starting spot; a player with any other tag keeps whatever
		// initialPosition it had and a zero originalPosition.
		if(gameObject.tag  == "PlayerTeam1")
		{
			initialPosition = transform.position;
			originalPosition = transform.position;
		}
		
		if(gameObject.tag  == "OponentTeam")
		{
			initialPosition = transform.position;
			originalPosition = transform.position;
		}
		
		GetComponent<Animation>()["retroceder_bucle"].speed = 1.5f;
		GetComponent<Animation>()["start-run"].speed = 1;
		GetComponent<Animation>()["arranque_balon"].speed = 1;	
		GetComponent<Animation>()["running"].speed = 1.2f;
		GetComponent<Animation>()["pass"].speed = 2.8f;
		GetComponent<Animation>()["rest"].speed = 1;		
		GetComponent<Animation>()["change-direction"].speed = 1.3f;
		GetComponent<Animation>()["tackle"].speed = 2;
		
		// Events fire at clip time, so with the tackle clip at speed 2 the 0.5 s event comes about
		// 0.25 s after the tackle starts; _eventTackle is called by name on this object.
		AnimationEvent event_tackle = new AnimationEvent();
		event_tackle.time= 0.5f;		
		event_tackle.functionName= "_eventTackle";			
		GetComponent<Animation>()["tackle"].clip.AddEvent(event_tackle);		
		
		
		GetComponent<Animation>()["shoot"].speed = 1.5f;
		
		// At speed 1.5 the shot event at clip time 0.4 arrives after about 0.27 s; for shoot2 at
		// speed 3, clip time 1.3 is about 0.43 s.
		AnimationEvent event_normal_shoot = new AnimationEvent();
		event_normal_shoot.time= 0.4f;
		event_normal_shoot.functionName= "_eventShoot";			
		GetComponent<Animation>()["shoot"].clip.AddEvent(event_normal_shoot);		
		
		GetComponent<Animation>()["shoot2"].speed = 3f;
		
		AnimationEvent event_throw = new AnimationEvent();
		event_throw.time= 1.3f;
		event_throw.functionName= "_eventShoot";			
		GetComponent<Animation>()["shoot2"].clip.AddEvent(event_throw);
		
		// This overrides the 2.8 set above, so the pass plays at double speed and _eventPass fires
		// about 0.25 s in.
		GetComponent<Animation>()["pass"].speed = 2;		
		AnimationEvent event_pass = new AnimationEvent();
		event_pass.time= 0.5f;
		event_pass.functionName= "_eventPass";
		GetComponent<Animation>()["pass"].clip.AddEvent(event_pass);
		
		
		if(PhotonNetwork.connected && photonView.isMine)
		{
			//SE CREA UN BUG SI NO SE PONE  - SI NO SE COMENTA EL CODIGO - CUANDO SE HACE UN TACKLE o SHOOT o cualquier animacion por el enemigo - SALTAN  en tu movil... los metodos esos _event
			PhotonNetwork.RemoveRPCs(photonView);
		}
		
		//EXCEPCION: caso no controlado de situacion online
		if(PhotonNetwork.connected && GetComponent<PhotonView>() &&  !GetComponent<PhotonView>().isMine)
		{						
			event_pass.functionName = null;
			event_normal_shoot.functionName= null;
			event_throw.functionName = null;
		}
		
		GetComponent<Animation>().Play("rest");
		
		// Head rotation expressed in the body's frame, so it stays valid however the body is
		// turned later.
		this.initialRotation = Quaternion.Inverse(transform.rotation) * headTransform.rotation;
	}
	
	/// <summary>
	/// Fired by the pass clip. If this player still owns the ball, it releases it and picks the
	/// teammate in front (local z &gt; 0) with the smallest angle from its facing, using 1000 as
	/// the "none found" marker. The ball is then launched toward that mate, or straight ahead when
	/// nobody is in front.
	/// </summary>
	void _eventPass()
	{
		if(coreGame.kindCompetition == CoreGame.eKindCompetition.ONLINE)
		{
			if(GetComponent<PhotonView>() &&  !GetComponent<PhotonView>().isMine)
			{
				return;
			}
		}
		
		if(Ball.owner == this.gameObject)
		{		
			GetComponent<AudioSource>().clip = pass_sound;
			GetComponent<AudioSource>().Play();
			
			Ball.owner = null;
			
			GameObject receiver = null;
			
			float min_angle = 1000;
			
			if(this.gameObject.tag == "PlayerTeam1")
			{
				foreach(GameObject player in players)
				{
					if( player != this.gameObject)
					{
						Vector3 relativePos = transform.InverseTransformPoint( player.transform.position );
						float angle = Vector3.Angle(transform.forward,player.transform.position - transform.position);
						if(relativePos.z > 0 && angle < min_angle)
						{
							min_angle = angle;
							receiver = player;
						}
						
					}
				}
			}else
			{
				foreach(GameObject oponent in oponents)
				{
					if( oponent != this.gameObject )
					{
						Vector3 relativePos = transform.InverseTransformPoint(  oponent.transform.position );
						float angle = Vector3.Angle(transform.forward,oponent.transform.position - transform.position);
						if(relativePos.z > 0 && angle < min_angle)
						{
							min_angle = angle;
							receiver = oponent;
						}
						
					}
				}
				
			}
			
			// Any teammate in front has an angle of at most 90, so 1000 survives only when no one
			// qualifies.
			if(min_angle !=  1000)
			{
				transform.LookAt(receiver.transform.position);
				Player mate = receiver.GetComponent<Player>();
				
				// Written directly rather than through SetState, so the mate's prevState is left
				// as it was; OnCollisionStay later restores that prevState when the ball touches
				// the waiting mate.
				mate.state = Player_State.WAITING_FOR_PASS;
			
				// Moves input control to the receiver, since Case_Controlling only acts for
				// Ball.inputPlayer.
				Ball.inputPlayer = receiver;

				Vector3 destinationPlayer = ( receiver.transform.position - Ball.transform.position).normalized;
				
				// Speed is 2.5 per unit of distance, clamped to 10..20. Example: 6 units gives 15,
				// so horizontal speed 10 and lift 3.75; at 2 units the clamp gives 10, horizontal
				// 6.67, lift 2.5.
				float passSpeed = (receiver.transform.position - Ball.transform.position).magnitude* 2.5f;
				passSpeed = Mathf.Clamp(passSpeed,10,MAX_PASS_SPEED);

				Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(destinationPlayer.x*passSpeed/1.5f,passSpeed/4f, destinationPlayer.z*passSpeed/1.5f);			
				Ball.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-1000f,1000f), Random.Range(-1000f,1000f), Random.Range(-1000f,1000f)));
				Ball.isPassing = true;
				Ball.passingDest = receiver.transform;
			}else
			{
				// Loose pass: 10 units/s along the facing direction with an upward component of 3.
				Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x,0.3f,transform.forward.z) *10;	
				Ball.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-1000f,1000f), Random.Range(-1000f,1000f), Random.Range(-1000f,1000f)));
				Ball.isPassing = false;
				Ball.passingDest = null;
			}
		}
	}
		
	
	
	/// <summary>
	/// Fired by both shot clips. The owning player releases the ball and launches it with a small
	/// random yaw and spin; a shot event without possession only clears the power bar.
	/// </summary>
	void _eventShoot()
	{				
		if(Ball && Ball.owner == this.gameObject)
		{	
			
				GetComponent<AudioSource>().clip = pass_sound;
				GetComponent<AudioSource>().Play();
				Ball.owner = null;
			
				if(this.gameObject.tag == "PlayerTeam1")
				{
					// Human power comes from the bar: barPosition 45 gives 15, and the 63 cap
					// gives 21, so with this clamp speeds run from 10 to 21. Lift is random
					// between 4 and half the speed, e.g. 4 to 7.5 at speed 15.
					float velocity = barPosition / 3.0f;
								
					velocity = Mathf.Clamp(velocity,10,25);		
			
				
					float height = Random.Range(4,velocity/2);
						
					// The player turns before the velocity is built, so the ±5 degree jitter
					// changes the shot direction.
					transform.Rotate((new Vector3(0,Random.Range(-5f,5f),0)));
					Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x * velocity, height,transform.forward.z*velocity);			
					Ball.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-1000f,1000f), Random.Range(-1000f,1000f), Random.Range(-1000f,1000f)));
					barPosition= 0;
				}else
				{
					// The AI has no bar, so its speed is rolled between 10 and 25.
					float velocity = Random.Range(10f,25f);							
					float height = Random.Range(4,velocity/2);
					
					transform.Rotate((new Vector3(0,Random.Range(-5f,5f),0)));	
					Ball.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(transform.forward.x * velocity, height, transform.forward.z*velocity);				
					Ball.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-1000f,1000f), Random.Range(-1000f,1000f), Random.Range(-1000f,1000f)));			
				}
			
				
		}else if(Ball){
			barPosition= 0;
		}
	}	
	
	
	/// <summary>
	/// Fired by the tackle clip; a tackler that has picked up the ball on contact knocks it away
	/// with an impulse 25 forward and 20 up.
	/// </summary>
	void _eventTackle()
	{				
		if(Ball.owner == this.gameObject)
		{
			//player lose his control			
			Ball.owner = null;
			Ball.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward*25 + new Vector3(0,20,0), ForceMode.Impulse);						
		}			
	}
	

	//////////////////////////////////
	//CONTROLADORES ORIENTACION LOCAL
	void TurnControlPlayer(Vector3 target)
	{
	    // This is a quarter of the angle to the target. It sets the turn rate and also damps
	    // acceleration. Example: at 90 degrees, quarterAngle is 22.5, acceleration is scaled by 0.875,
	    // and the turn rate is 22.5*15 = 337.5 degrees per second.
	    float quarterAngle = Vector3.Angle( (target-transform.position),transform.forward) / 4f;	    
		currentAcceleration *= 1f-Mathf.Clamp(quarterAngle/180f, 0, 0.5f);
			
		// A positive local x means the target is to the right, which needs a positive yaw.
		if(transform.InverseTransformPoint(target).x > 0 )
		{			
			transform.Rotate (0, quarterAngle * Time.deltaTime * 15,0);	
		}else
		{			
			transform.Rotate (0, -quarterAngle * Time.deltaTime * 15,0);
		}			
	}
	
	/// <summary>
	/// Idle clip chosen by stamina: below 0.6 the player looks tired.
	/// </summary>
	void Reposo ()
	{
		if(stamina < 0.6)
		{
			GetComponent<Animation>().CrossFade("tired");
	
		}else
		{
			GetComponent<Animation>().CrossFade("rest");
		}
	}
		
	/// <summary>
	/// Human control for the selected player, mapping the stick onto CoreGame's right and forward
	/// axes rather than the player's own, then handling pass, shot and tackle buttons. A player
	/// that is no longer Ball.inputPlayer drops back to MOVE_AUTOMATIC.
	/// </summary>
	void Case_Controlling ()
	{
		if(Ball.inputPlayer == this.gameObject)
		{				
			if(Ball.fVertical != 0 || Ball.fHorizontal != 0)
			{

				if(this.smoke && !this.smoke.isPlaying){
					this.smoke.Play();	
				}				
				
				// Stick magnitude drives acceleration: a full diagonal (1,1) gives about 1.41,
				// adding 4.24 per second before Update's decay and clamp.
				float result = Mathf.Sqrt(Ball.fHorizontal*Ball.fHorizontal+Ball.fVertical*Ball.fVertical);
				currentAcceleration += result*this.accelerationValue * Time.deltaTime;
				
				oldVelocityPlayer = actualVelocityPlayer;
				
				Vector3 right = coreGame.transform.right;
				Vector3 forward = coreGame.transform.forward;
				
				right =  right*Ball.fHorizontal;
				forward =  forward*Ball.fVertical;
				
				Vector3 target = transform.position+right + forward ;
				
				// The target is flattened so the turn angle ignores height.
				target.y = transform.position.y;
				
				TurnControlPlayer(target);
								
				if( Ball.owner == this.gameObject)
				{
					SelectWalkOrPlay(currentAcceleration);
				}else
				{
					SelectWalkOrPlay(currentAcceleration);
				}
				
				// Carrying the ball costs 30% of speed: with Speed 1, stamina 1 and full
				// acceleration that is 4.2 units/s with the ball and 6 without.
				if( Ball.owner && Ball.owner == this.gameObject)					
					actualVelocityPlayer= transform.forward* 6 * Time.deltaTime * stamina * (Speed *0.7f) * currentAcceleration;
				else
					actualVelocityPlayer= transform.forward* 6 * Time.deltaTime * stamina * (Speed * 1f)* currentAcceleration;
								
				transform.position += actualVelocityPlayer;

			}else
			{
				// With no input, the player coasts on leftover acceleration, which Update drains
				// to zero within a second.
				if(currentAcceleration > 0)
				{					
					
					actualVelocityPlayer= transform.forward* Time.deltaTime *2* Speed * currentAcceleration;
					transform.position += actualVelocityPlayer;					
					
					SelectWalkOrPlay(currentAcceleration);
				}else
				{
					Reposo ();
					
					if(this.smoke && this.smoke.isPlaying){
						this.smoke.Stop();	
					}
				}
			}
			
			
			
			// Starts the pass clip only; the ball is released at the clip's event in _eventPass.
			// The 2 second timer stops this player from grabbing the ball straight back.
			if(Ball.bPassButton && Ball.owner == this.gameObject)
			{			
				Ball.timeShootButtonPressed = 0;
				GetComponent<Animation>().Play("pass");
				timeToBeSelectable = 2;
				state = Player_State.PASSING;		
				
				Ball.pressiPhonePassButton = false;
			}
			
			// Shoots when the shot button is released: a bar above 32 (about a quarter second of
			// hold) uses shoot2, otherwise shoot.
			if(Ball.pressiPhoneShootButtonEnded && Ball.owner == this.gameObject && Ball.playerPressing == this.gameObject)
			{
				GetComponent<Animation>().Play(barPosition >32 ? "shoot2" : "shoot");
				timeToBeSelectable = 2;
				state = Player_State.SHOOTING;			
				Ball.pressiPhoneShootButtonEnded = false;
			}
			
			
			// The same button without the ball becomes a tackle; the ownership tests make this and
			// the pass branch mutually exclusive.
			if(Ball.bPassButton && Ball.owner != this.gameObject)
			{
				GetComponent<AudioSource>().clip = skid;
				GetComponent<AudioSource>().Play();
				GetComponent<Animation>().Play("tackle");
				state = Player_State.TACKLE;		
				Ball.pressiPhonePassButton = false;
			}

					
		}else
		{
			state = Player_State.MOVE_AUTOMATIC;								
		}
	}
	
	/// <summary>
	/// True if any listed object lies ahead of this player; the player itself sits at local z 0, so
	/// it never counts, and an empty list gives false.
	/// </summary>
	bool SomeoneInFront (List<GameObject> team_players)
	{
		//check is there is someone is front of you
		foreach(GameObject player in team_players)
		{		
			Vector3 relativePos = transform.InverseTransformPoint(  player.transform.position );
				
			if(relativePos.z > 0 )
			{
				return true;
			}	
		}
		
		return false;
	}
	
	
	/// <summary>
	/// AI carrier for the opponent side: it accelerates toward goalPosition, passes every 1 to 3
	/// seconds when a teammate is ahead, is forced to pass once at or past the goal's line, and
	/// shoots when close, in front and roughly on target.
	/// </summary>
	void Case_Oponent_Attack ()
	{
		//animation || effects controller
		if(this.smoke && !this.smoke.isPlaying){
			this.smoke.Play();	
		}

		currentAcceleration += accelerationValue * Time.deltaTime;
		SelectWalkOrPlay(currentAcceleration);
		
		//turn controller ATTACKING
		TurnControlPlayer(goalPosition.position);
		
		//walk to the goal controller
		if( Ball.owner && Ball.owner == this.gameObject)			
			transform.position += transform.forward *speedOfOponentAttack* Time.deltaTime * stamina * (Speed*0.7f) * currentAcceleration;
		else
			transform.position += transform.forward *speedOfOponentAttack* Time.deltaTime * stamina * (Speed*1f) * currentAcceleration;
		
		
		//perform pass from time to time									
		this.timeToPass -=  Time.deltaTime;
		
		if(this.timeToPass < 0 )
		{
			
			if(SomeoneInFront(oponents))//and there is someone
			{
				this.timeToPass = Random.Range(1f,3f);
				state = Player_State.PASSING;
				GetComponent<Animation>().Play("pass");
				timeToBeSelectable = 2;	
			}else
			{
				this.timeToPass = Random.Range(1f,3f);
			}
		}			

		//shoot if you are confident
		float distance = (goalPosition.position - transform.position).magnitude;
		Vector3 relativePos = transform.InverseTransformPoint(goalPosition.position);
		float angle = Vector3.Angle(transform.forward,goalPosition.position - transform.position);
		
		//throw normal
		if(goalPosition.InverseTransformPoint(transform.position).z < 1)
		{
			this.timeToPass = Random.Range(1f,3f);
			GetComponent<Animation>().Play("pass");
			timeToBeSelectable = 1;	
			SetState(Player_State.PASSING);
		}
		
		// Shoots when nearer than the rolled distance, with the goal in front and within 20
		// degrees of facing.
		if(distance < randomDistanceToShoot && relativePos.z > 0 && angle < 20 ) //throw...
		{

			if(goalPosition.InverseTransformPoint(transform.position).z > 4)
			{
				
				// The distance is re-rolled before the clip is chosen, so the new roll (above 8)
				// decides between shoot2 and shoot.
				SetRandomDistanceToShoot();
				
				state = Player_State.SHOOTING;			
				GetComponent<Animation>().Play(randomDistanceToShoot > 8 ? "shoot2" : "shoot");
				timeToBeSelectable = 1;	
				temporallyUnselectable = true;
			}
			
		}
	}	
	
	/// <summary>
	/// Gives a threshold between 7 and 10 units.
	/// </summary>
	void SetRandomDistanceToShoot()
	{
		randomDistanceToShoot = Random.Range(7f,10f);
	}
	
	//////////////////////////////////////////-
	// LATE UPDATE - final
	private float altura;
		
	/// <summary>
	/// Runs after Update: restores the capsule when not carrying, slides the formation anchor with
	/// the own-team carrier, aims the head at the ball, and pins height and tilt.
	/// </summary>
	void LateUpdate () 
	{
		//our animations give us a position in y that isnt desired
		
		if(Ball)
		{
			// Capsule height is restored every frame the player is not the carrier.
			if((!Ball.owner ||Ball.owner != this.gameObject))
			{
				GetComponent<CapsuleCollider>().height = this.originalCapsuleHeight;
			}
			
			if(Ball.owner && Ball.owner.tag == this.gameObject.tag){
				// Only a player with stamina above 0.6 shifts its anchor, and only along z: with
				// the carrier at z 10 facing +z, attackers move to 15, midfielders to 12 and
				// defenders to 8. Below that stamina the anchor keeps its last value.
				if(this.stamina > 0.6)
				{
					if(type == TypePlayer.ATTACKER)
					{
						initialPosition.z = Ball.owner.transform.position.z + (Ball.owner.transform.forward.z)*5;	
					}
					
					if(type == TypePlayer.MIDDLER)
					{
						initialPosition.z = Ball.owner.transform.position.z + (Ball.owner.transform.forward.z)*2;	
					}
					
					if(type == TypePlayer.DEFENDER)
					{
						initialPosition.z = Ball.owner.transform.position.z + (Ball.owner.transform.forward.z)*-2;	
					}
				}
				
			}else
			{
				// With the other team or nobody on the ball, the anchor returns to the starting
				// spot.
				initialPosition = originalPosition;
			}
			
		}
		
		
		if(Ball)
		{
			Vector3 relativePos = transform.InverseTransformPoint(Ball.gameObject.transform.position);
			// The head follows the ball only when it is more than 1 unit ahead and the player is
			// not in STOLE_BALL.
			if( relativePos.z > 1  && GetState() != Player_State.STOLE_BALL)
			{
				// Aims 1 unit above the ball, then reapplies the rest offset and forces the z
				// angle to -90.
				Quaternion rotation = Quaternion.LookRotation(Ball.transform.position + new Vector3(0,1,0) - headTransform.position);
				headTransform.rotation = rotation * initialRotation;
							
				headTransform.eulerAngles = new Vector3(headTransform.eulerAngles.x, headTransform.eulerAngles.y,-90);	
			}
		}
		
		
		// Pins height to the value from Start and keeps only yaw, so movement and animation cannot
		// lift or tilt the body.
		transform.position = new Vector3(transform.position.x,altura, transform.position.z);
		transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y,0);
		
		
		if(IsUpgraded)
		{
			stamina = STAMINA_MAX;
		}
		
		
	}
	
	
	/// <summary>
	/// Target point is the anchor pushed maxDistanceFromPosition toward the ball, e.g. anchor
	/// (0,0,0), range 20 and ball due +x gives (20,0,0). With the ball farther than 5 the player
	/// heads there; between 2 and 5 the target is the local origin, whose zero length lets the
	/// player coast to a stop; otherwise forward_direction keeps the world-space point as it is.
	/// </summary>
	void MoveInsideLimits(float distBall)
	{
		Vector3 ballPosition = Ball.transform.position;
		Vector3 dist = (ballPosition-transform.position).normalized;	

		Vector3 initialMaxPosition = initialPosition+dist* this.maxDistanceFromPosition;
		Vector3 forward_direction = initialMaxPosition;

		
		if(distBall > 5)
		{
			forward_direction = transform.InverseTransformPoint(initialMaxPosition);
		}else if(distBall > 2 && distBall <5){
			forward_direction = transform.InverseTransformPoint(transform.position);
		}
		
		//move to the other possition
		if(forward_direction.magnitude < 1.5)
		{
			timeToRemove= 0 ;
			if(currentAcceleration  > 0)
			{				
				
				actualVelocityPlayer= transform.forward* Time.deltaTime * 2 * Speed * currentAcceleration;					
				transform.position += actualVelocityPlayer;
				
				SelectWalkOrPlay(currentAcceleration);
			}else
			{
				Reposo ();
				
				if(this.smoke && this.smoke.isPlaying){
					this.smoke.Stop();	
				}
			
			}
			
		}else
		{
			TurnControlPlayer(transform.TransformPoint(forward_direction));
			
			if(this.smoke && !this.smoke.isPlaying){
				this.smoke.Play();	
			}
			
			currentAcceleration += accelerationValue * Time.deltaTime;
			SelectWalkOrPlay(currentAcceleration);
			transform.position += transform.forward * 5.5f* Time.deltaTime *	stamina * Speed * currentAcceleration;
		}
	}
	
	/// <summary>
	/// Runs straight back to the anchor, always with the running clip whatever the stamina.
	/// </summary>
	void PlayerComeBack()
	{
		currentAcceleration += accelerationValue * Time.deltaTime;
				
		TurnControlPlayer(initialPosition);								
		GetComponent<Animation>().Play("running");
		transform.position += transform.forward * 5.5f* Time.deltaTime *	stamina * Speed * currentAcceleration;
	}
	
	void CheckRayCollision (float distance)
	{
		ray = new Ray(transform.position + capsuleCollider.center+new Vector3(0,0.5f,0)+transform.forward*(radiusCapsule+0.3f),transform.forward);
		
		RaycastHit myRayHit;
		
		if (Physics.Raycast( ray,out myRayHit, distance, 1<<LayerMask.NameToLayer("Default")))
		{
			
			if(currentAcceleration > 0)
			{
				transform.position += myRayHit.normal * (distance-(myRayHit.distance));
			}
			
			currentAcceleration = 0;
		}
	}
	
	//////////////////////////.....................U P D A T E
	float timeToChangeOwnerAgain = TIME_TO_CHANGE_OWNER_ALLOWED;
	
	//semaforo para que cuando ocurre el cambio de owner en caso de que estemos en el movil no lo detecte como un cambio el owner - desde el que se cambioe
	const  float TIME_TO_CHANGE_OWNER_ALLOWED = 2.0f;
	
	public bool IsMyPlayer;
	
	public bool IsUpgraded;
	
	void Update () 
	{		
		
		// Cooldown before OnCollisionEnter may request Photon ownership again; both request sites
		// reset it to 2 seconds.
		timeToChangeOwnerAgain -=  Time.deltaTime;
		
		// Acceleration decays 1 per second and is clamped to [0,1] before any state adds to it
		// this frame.
		currentAcceleration -= 1* Time.deltaTime;
		currentAcceleration = Mathf.Clamp(currentAcceleration,0,1);
		
		// The running clip plays from 0.7 to 1.7 times speed as acceleration rises.
		GetComponent<Animation>()["running"].speed = 0.7f + currentAcceleration;
		
		
		//DECREASE PLAYER STAMINA
		if(currentAcceleration < 0.1)
		{
			stamina += 0.09f * Time.deltaTime;			
		}else
		{
			stamina -= (currentAcceleration/50f) * Time.deltaTime;	
		}	
		
		stamina = Mathf.Clamp(stamina,0.3f,STAMINA_MAX);
							
		//HANDLE PLAYER STATES
		if(state ==  Player_State.CELEBRATION)
		{
			if(this.smoke)
			{
				this.smoke.Stop();	
			}
			
			GetComponent<Animation>().Play("win");			
		}else if(state ==  Player_State.SAD)
		{
			if(this.smoke)
			{
				this.smoke.Stop();	
			}
			GetComponent<Animation>().Play("lose");	
		}else if(state == Player_State.PREPARE_TO_KICK_OFF)
		{
			if(Ball)
			{
				transform.LookAt(new Vector3(Ball.transform.position.x,transform.position.y, Ball.transform.position.z));	
			}		
		}else if(state == Player_State.KICK_OFFER)
		{
			// A human kicker waits for the pass button, while an opponent kicks off at once;
			// either way the match switches to PLAYING.
			if(Ball.bPassButton || this.gameObject.tag	== "OponentTeam")
			{
				GetComponent<Animation>().Play("pass");
				timeToBeSelectable = 2;
				state = Player_State.PASSING;
				coreGame.SetState(CoreGame.InGameState.PLAYING);		
			}				
		}else if(state == Player_State.SAQUE_BANDA)
		{			
		}else if(state == Player_State.SAQUE_CORNER)
		{
			
		}else if(state == Player_State.CHANGE_DIRECTION)
		{
			
		}else if(state == Player_State.CONTROLLING)
		{
			// Only the human team acts in CONTROLLING; a player with another tag in this state
			// does nothing here.
			if(gameObject.tag == "PlayerTeam1")			
				Case_Controlling ();
			
		}else if(state == Player_State.OPONENT_ATTACK)
		{
			Case_Oponent_Attack ();
		
		}else if(state == Player_State.PICK_BALL)
		{
			// Moves forward at 5 units/s until "entrada" is no longer playing, then opponents
			// attack and everyone else goes automatic.
			transform.position += transform.forward * Time.deltaTime *5;
			if(!GetComponent<Animation>().IsPlaying("entrada"))
			{
				state =  this.gameObject.tag == "OponentTeam" ? Player_State.OPONENT_ATTACK : Player_State.MOVE_AUTOMATIC;	
			}		
		}else if(state == Player_State.SHOOTING)
		{
			if(this.smoke)
			{
				this.smoke.Stop();	
			}
			// Shooting ends when neither shot clip plays, resetting the button hold time and
			// capsule height.
			if( !GetComponent<Animation>().IsPlaying("shoot") && !GetComponent<Animation>().IsPlaying("shoot2") ){
				
				Ball.timeShootButtonPressed =0;
				
				state = Player_State.MOVE_AUTOMATIC;
				GetComponent<CapsuleCollider>().height = originalCapsuleHeight;
			}
		}else if(state == Player_State.PASSING)
		{
			if(this.smoke)
			{
				this.smoke.Stop();	
			}
			// Ownership is cleared here whatever _eventPass did.
			if( !GetComponent<Animation>().IsPlaying("pass")){
				Ball.owner = null;
				state = Player_State.MOVE_AUTOMATIC;
			}
		}else if(state == Player_State.GO_ORIGIN)
		{
			currentAcceleration += accelerationValue * Time.deltaTime;			
			SelectWalkOrPlay(currentAcceleration);
			
			// Measured before this frame's move; the state ends once the anchor is within 1 unit.
			Vector3 forward_direction = transform.InverseTransformPoint(initialPosition);
				
			TurnControlPlayer(initialPosition);
			transform.position += transform.forward * 3* Time.deltaTime *	stamina * Speed *currentAcceleration;
			
			
			//move to the other possition
			if(forward_direction.magnitude < 1)
			{
				state = Player_State.MOVE_AUTOMATIC;
			}
		
		}
		
		else if(state == Player_State.MOVE_AUTOMATIC)//ANGLE CONTROLLER
		{			
			// Automatic play resets the steal wait, then either returns to the anchor when more
			// than maxDistanceFromPosition away or positions relative to the ball.
			timeToWaitStole= 0;
			timeToRemove+=  Time.deltaTime;						
			
			float distance = (transform.position - initialPosition).magnitude;
			float distBall = (transform.position - Ball.transform.position).magnitude;
						
			if(distance > maxDistanceFromPosition)
			{								
				PlayerComeBack();																				
			}else
			{	
				MoveInsideLimits(distBall);
			}
		}else if(state == Player_State.RESTING)
		{
			if(this.smoke)
			{
				this.smoke.Stop();	
			}
			
			// Faces the ball horizontally while resting.
			transform.LookAt(new Vector3(Ball.transform.position.x,transform.position.y, Ball.transform.position.z));			
			Reposo ();
			
		}else if(state == Player_State.ONE_STEP_BACK)
		{
			if(!GetComponent<Animation>().IsPlaying("retroceder_bucle"))
			{
				state = Player_State.MOVE_AUTOMATIC;
			}			
			 
			// Backs away at 4 units/s while the step-back clip plays.
			transform.position -= transform.forward * Time.deltaTime*4;
			
			
		}else if(state == Player_State.STOLE_BALL)
		{			
			//role of  goalkeeper 
			//round position
			Vector3 position = new Vector3(Mathf.Round(transform.position.x),transform.position.y, Mathf.Round(transform.position.z));			
			// Unit vector from this player toward the keeper's starting spot, used to place the
			// target 4 units from the carrier on that side.
			dirGeneral = ( goalKeeperOponent.initial_Position - transform.position).normalized;
			
			
			
			currentAcceleration += accelerationValue * Time.deltaTime;
			GetComponent<CapsuleCollider>().height = originalCapsuleHeight;
					
			Vector3 target  = Vector3.zero;
			
			if(Ball.owner && Ball.owner.tag == "PlayerTeam1")
			{				
				
				//your target is the player who has the ball
				target  = Ball.owner.transform.position + dirGeneral*4;//go behind																
			}else
			{
				//your target is the ball
				target  = Ball.transform.position;																
			}
			
			Vector3 local_target = transform.InverseTransformPoint(Ball.transform.position);
				
			
			//persists
			if(timeToWaitStole  > periodTimeToWaitStole)
			{
				target  = Ball.transform.position;	
			}
			
			//band
			//hold on an instant in the most important place
			
			if((target - position).magnitude  > 1)
			{
				
				// More than 1 unit from the target (measured from the rounded position), the
				// player runs there at the difficulty's chase speed.
				if(this.smoke && this.smoke.isStopped)
				{
					this.smoke.Play();
				}
				TurnControlPlayer(target);
				
				SelectWalkOrPlay(currentAcceleration);
				transform.position += transform.forward *speedOfOponent* Time.deltaTime *stamina	* Speed *currentAcceleration;
				
			}else
			{
				if(this.smoke){
					this.smoke.Stop();	
				}
				
				// At the target, wait time builds up; facing a human carrier the player stops,
				// recovers stamina at 1 per second and turns toward the carrier over 0.5 s, and
				// with a loose ball it keeps chasing.
				timeToWaitStole+= Time.deltaTime;
				
				if(Ball.owner && Ball.owner.tag == "PlayerTeam1")
				{															
					currentAcceleration = 0;
					stamina  +=  1* Time.deltaTime;
					GetComponent<Animation>().Play("alert");
					iTween.LookTo(gameObject,Ball.owner.transform.position,0.5f);
				}
				
				//waiting for ball
				
				if(!Ball.owner)
				{
					TurnControlPlayer(target);
					
				
					SelectWalkOrPlay(currentAcceleration);
					transform.position += transform.forward *speedOfOponent* Time.deltaTime *stamina	* Speed *currentAcceleration;	
				}
								
				
			}		
			
			if(Ball.owner && Ball.owner != this.gameObject && Ball.owner.tag == "PlayerTeam1")
			{
				//giving up															
				if(local_target.z > 0 &&  local_target.z < 1 && local_target.x > -2 && local_target.x  < 2 && local_target.magnitude < 1)
				{
					//new code for tackle and steel ball - number rancodm to decreaes the possibility to do it - because it is very easy to appear near the owner only
					int random = Random.Range(0,3);
					
					// Random.Range(0,3) on ints returns 0, 1 or 2, so each frame the ball is that
					// close there is a one in three chance to tackle.
					if(random == 2)
					{
						timeToWaitStole= 0;
						GetComponent<Animation>().Play("tackle");
						//audio
						GetComponent<AudioSource>().clip = skid;
						GetComponent<AudioSource>().Play();
					
						state = Player_State.TACKLE;	
					}
					
					
					
				}
				
			}				
			
		}else if(state == Player_State.TACKLE){
			if(this.smoke && !this.smoke.isPlaying){
				this.smoke.Play();	
			}
			
			if(GetComponent<Animation>().IsPlaying("tackle"))
			{
				// Slide speed fades with clip progress: 10 * (1 - normalizedTime) * acceleration
				// clamped to 0.5..1, so 5 units/s at the start with low acceleration, 0 at the
				// end; sliding costs 0.2 stamina per second.
				transform.position += transform.forward * (Time.deltaTime*(1-GetComponent<Animation>()["tackle"].normalizedTime)* 10 *Mathf.Clamp(currentAcceleration,0.5f,1));
				this.stamina-= Time.deltaTime*0.2f;
			}else{
				// When the tackle ends the ball is released and the player becomes selectable;
				// humans go automatic while the AI resumes chasing.
				Ball.owner = null;
				GetComponent<CapsuleCollider>().height = this.originalCapsuleHeight;
				Reposo ();
				this.temporallyUnselectable = false;
				
				state = gameObject.tag == "PlayerTeam1" ? Player_State.MOVE_AUTOMATIC  : Player_State.STOLE_BALL;
			}			
		}else if(state == Player_State.WAITING_FOR_PASS)
		{
			if(smoke && smoke.isPlaying)
			{
				smoke.Stop();	
			}
			
			// The first wait lasts 1.5 s and later ones 3 s, since the timer is reset to the
			// period on expiry.
			this.timeToFinishWaitForPass-=Time.deltaTime;
			
			//the player cant wait too long
			if(this.timeToFinishWaitForPass < 0 )
			{
				this.timeToFinishWaitForPass = this.periodTimeToFinishWaitForPass;
				state =  Player_State.MOVE_AUTOMATIC;
			}
			
			Vector3 relativePos = transform.InverseTransformPoint(Ball.transform.position);			
			// Turns at 180 degrees per second toward the side the ball is on.
			transform.Rotate(relativePos.x> 0 ? new Vector3(0,180*Time.deltaTime,0):new Vector3(0,-180*Time.deltaTime,0));

			GetComponent<Animation>().Play("rest");		
		}
		
		//timer
		timeToBeSelectable -=  Time.deltaTime;
		// Selectability follows the timer set by passes, shots and AI actions.
		if(timeToBeSelectable < 0 )
		{
			temporallyUnselectable = false;
		}else{
			temporallyUnselectable = true;
		}
	}	
	
	/// <summary>
	/// The period is the reload value for the pass wait; the field below holds the first wait.
	/// </summary>
	float periodTimeToFinishWaitForPass = 3.0f;
	float timeToFinishWaitForPass = 1.5f;
	
	
	/// <summary>
	/// Wait at the steal target before STOLE_BALL goes for the ball directly.
	/// </summary>
	float periodTimeToWaitStole = 3.0f;
	float timeToWaitStole = 0;
	
	
	///////////////////////////
	//--on collition white the ball
	void OnCollisionStay(Collision coll) 
	{			
		// Takes possession on touch unless temporarily unselectable. Online, a ball view owned
		// elsewhere is claimed first. Any touch ends a pass in flight and records lastTouched; a
		// ball below 0.55 in local height becomes owned unless the player is waiting for a pass.
		if(coll.collider.transform.gameObject.tag == "Ball" && !temporallyUnselectable)
		{

			if(coreGame.kindCompetition == CoreGame.eKindCompetition.ONLINE)
			{	
				if(coll.collider.transform.gameObject.tag == "Ball" && !Ball.photonView.isMine)
				{
					//this player is controling the ball and it is not mine
					Ball.ChangeOwnerPhoton();	
					timeToChangeOwnerAgain = TIME_TO_CHANGE_OWNER_ALLOWED;
				}
			}
						
			this.Ball.isPassing = false;
			this.Ball.passingDest = null;
			
			
			coreGame.lastTouched = this.gameObject;
					
			if(state == Player_State.TACKLE){				
				// A tackling player shoves the ball 1 unit along its facing on every contact
				// frame.
				Ball.transform.position += transform.forward;
			}
			
		
			Vector3 relativePos = transform.InverseTransformPoint(Ball.gameObject.transform.position);
			
			if(GetState() != Player_State.WAITING_FOR_PASS)
			{
				if(relativePos.y < 0.55)
				{
					
					coll.rigidbody.rotation = Quaternion.identity;
				
					GameObject other = coll.collider.transform.gameObject;											
					other.GetComponent<Ball>().owner = this.gameObject;
					
					if(PhotonNetwork.connected )
					{
						Ball.SetOtherOwnerNull();
					}
					
					if(gameObject.tag == "OponentTeam" &&!GetComponent<Animation>().IsPlaying("tackle"))
					{
						state = Player_State.OPONENT_ATTACK;
					}
				}
			}else
			{
				// A waiting receiver returns to its previous state instead of taking the ball, so
				// possession can pass to it on a later contact frame.
				SetState(prevState);
			}
				
			
		}
	}
	
	void OnCollisionEnter( Collision coll)
	{		
		// For a remote player, a ball arrival requests Photon ownership once the 2 second cooldown
		// has run out.
		if(coreGame.kindCompetition == CoreGame.eKindCompetition.ONLINE && timeToChangeOwnerAgain < 0 && !photonView.isMine && coll.collider.transform.gameObject.tag == "Ball")
		{
			//LLEGA BALON - CUANDO LLEGA O CHOCA EL BALON SE CAMBIA EL OWNER
			Ball.ChangeOwnerPhoton();
			timeToChangeOwnerAgain = TIME_TO_CHANGE_OWNER_ALLOWED;
		}
	
		// Any touch while a pass is in flight, even an interception, sends the intended receiver
		// back to MOVE_AUTOMATIC and ends the pass.
		if(coll.collider.transform.gameObject.tag == "Ball" &&  Ball.passingDest)
		{
			// end waiting for pass
			if(Ball.passingDest)
			{
				Ball.passingDest.GetComponent<Player >().SetState(Player_State.MOVE_AUTOMATIC);
				
				//over the moving
				Ball.isPassing = false;
				Ball.passingDest = null;
			}		
		}
		
		//colision lateral con los objetos grandes
		if(coll.collider.tag == "Scenary" || coll.collider.tag == "PlayerTeam1" || coll.collider.tag == "OponentTeam"  )
		{
			// Pushes out along the horizontal contact normal by the overlap plus 0.1, only while
			// moving: radius 0.5 and separation 0.45 give 0.15.
			ContactPoint contact = coll.contacts[0];
			
			Vector3 normal_direction = new Vector3(	contact.normal.x,0,contact.normal.z);				
			
			Vector3 position_corrected = new Vector3(	transform.position.x + capsuleCollider.center.x,contact.point.y,transform.position.z + capsuleCollider.center.z);				
			
			float separation = (contact.point  - position_corrected).magnitude;
			
			
			if(currentAcceleration > 0)
			{
				transform.position += normal_direction* ((radiusCapsule- separation)+0.1f);								
			}

			
			// Scenery stops the player dead, and a carrier hitting it loses the ball.
			if(coll.collider.tag == "Scenary"){
				currentAcceleration= 0;
			}
			
			if(Ball.owner == this.gameObject && coll.collider.tag == "Scenary")//BORDES
			{
				//pierde el owner
				Ball.owner = null;
			}
		}
	}
	
	
	/// <summary>
	/// Above 0.5 acceleration the player runs, tiredly below 0.5 stamina; otherwise it walks.
	/// </summary>
	void SelectWalkOrPlay(float result)
	{
		if(result > 0.5f)
		{
			if(stamina < 0.5)
			{
				GetComponent<Animation>().CrossFade("runtired");
			}else
			{
				GetComponent<Animation>().CrossFade("running");
			}
						
		}else
		{
			GetComponent<Animation>().CrossFade("walk");
		}		
	}
	
	/// <summary>
	/// The power bar shows while the carrier holds shoot (or X): barPosition = hold time * 128,
	/// capped at 63 after about 0.49 s, e.g. 0.25 s gives 32. It is drawn before being updated, so
	/// it shows the previous call's value.
	/// </summary>
	void OnGUI()
	{				
		if(Ball && Ball.timeShootButtonPressed > 0 && Ball.owner == this.gameObject && Ball.inputPlayer == this.gameObject)
		{
			if(Ball.pressiPhoneShootButton || Input.GetKey(KeyCode.X))
			{
				Vector3 positionPlayer = Camera.main.WorldToScreenPoint(headTransform.position + new Vector3(0,0.8f,0));
				GUI.DrawTexture(new Rect(positionPlayer.x-30,Screen.height-positionPlayer.y,barPosition,10),barTexture);
				barPosition = (int) (Ball.timeShootButtonPressed * 128);
				
				if(barPosition >= 63) barPosition =63;
			}					
		}
		
		if(Ball.owner == this.gameObject|| Ball.inputPlayer == this.gameObject)
		{
			Vector3 positionPlayer = Camera.main.WorldToScreenPoint(headTransform.position + new Vector3(0,1,0));
			
			// Stamina of exactly 0.7 or 0.4 matches no band and keeps the previous GUI color.
			if(stamina > 0.7)
			{
				GUI.color = Color.green;
			}else if(stamina <0.7 && stamina >0.4)
			{
				GUI.color = Color.yellow;
			}else if(stamina <0.4)
			{
				GUI.color = Color.red;
			}
			
			if(this.Show_Stamina)
			{
				print("Yes Its Showing");
			}
			
			GUI.DrawTexture(new Rect(positionPlayer.x-30,Screen.height-positionPlayer.y,(int)(stamina * STAMINA_DIVIDER),4),barStaminaTexture);
		}
	}
}
