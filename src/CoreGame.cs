/*
 * Runs a match. On load it reads the saved match settings. It then either dresses the scene's two
 * squads from team XML files or, for an online game, replaces them with four networked players and
 * a networked ball. Each frame it drives a state machine that only steps while timeToChangeState
 * is below zero. A goal zeroes that timer and sets PRE_GOAL, and the frames then run PRE_GOAL,
 * GOAL (a four-second wait), PREPARE_TO_KICK_OFF and KICK_OFF back to PLAYING. While PLAYING it
 * hands control to the local player nearest the ball, sends the nearest opponent to press, and
 * ends the match when the clock reaches zero, freezing time on a draw or loss until On_Video_NO
 * answers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using System.IO;
using UnityEngine.UI;

public class CoreGame : Photon.MonoBehaviour {

	public enum InGameState { CAMERA_SHOW, PLAYING, TRAINING, TRAINING_FINISH, PREPARE_TO_KICK_OFF, KICK_OFF, PRE_GOAL, GOAL };
	
    public enum LevelOfDifficulty { EASY, MEDIUM, HARD };

    public enum eKindCompetition { FRIENDLY = 0, ONLINE = 1 };

	/// <summary>
	/// Update reads this only when timeToChangeState is below zero; Goal sets it to PRE_GOAL,
	/// either through SetState or through the Ball.
	/// </summary>
	private InGameState state = InGameState.PLAYING;

	public Player[] playersLocal;
	public Player[] playersVisit;

	public Material localTeam;
	public Material visitTeam;

	/// <summary>
	/// Goal sets one of these two flags when a goal counts. PRE_GOAL reads them to pick who
	/// celebrates, and PREPARE_TO_KICK_OFF reads them to place the restart and then clears both.
	/// </summary>
	[HideInInspector]
	public bool scoredbylocal = false;
	[HideInInspector]
	public bool scoredbyvisiting = false;

	public List<GameObject> players = new List<GameObject>();

	public List<GameObject> oponents = new List<GameObject>();
	
	GameObject goalkeeper;
	
	GameObject GoalKeeper_Opponent;
	
	public GameObject lastTouched = null;
	
	/// <summary>
	/// Counts down every frame and is never raised again here, so once it is below zero the state
	/// machine runs every frame. Goal writes zero to make it fire on the next frame.
	/// </summary>
	public float timeToChangeState;

	/// <summary>
	/// Seconds spent in GOAL before PREPARE_TO_KICK_OFF. It is put back to four on each expiry, so
	/// the next goal waits just as long.
	/// </summary>
	private float timeToKickOff = 4.0f;
	
	public Ball Ball;

	public Transform center;

	private string whoLastTouched;

	public GameObject areaCorner; 
	
	public GameObject goalKeeper;
	
	public GameObject lastCandidate;
	
	public int score_local = 0;
	
	public int score_visiting = 0;
	
	public Transform target_oponent_goal;
	
	public ScorerTimeHUD scorerTime;
	
	/// <summary>
	/// The end-of-match check in PLAYING runs only while this is 0; Start sets it to 0.
	/// </summary>
	public int bFirstHalf;

	public eKindCompetition kindCompetition = eKindCompetition.FRIENDLY;
	
	/// <summary>
	/// LoadTeams fills these from the team XML. Index i colors material i of each player's mesh, so
	/// a file with more than eight color nodes throws.
	/// </summary>
	Color[] colorsTeamLocal = new Color[8];
	Color[] colorsTeamVisit = new Color[8];

	public Image spriteShieldLocal;

	public Image spriteShieldVisit;

	public AudioClip finalSound;
	private bool playedFinalSound = false;

	public LevelOfDifficulty difficulty = LevelOfDifficulty.EASY;

	public InGameState GetState()
	{
		return state;
	}

	public void SetState(InGameState _state)
	{
		state = _state;
	}
	
	void Awake()
	{
        // Extra time continues the earlier score, which the end-of-match branch of Update saved
        // under these same keys on a draw or a loss.
        if (PlayerPrefs.GetInt("IsExtraTime", 0) == 1)
        {

            score_local = PlayerPrefs.GetInt("Score_Home", 0);
            score_visiting = PlayerPrefs.GetInt("Score_Opponents", 0);
        }

		PhotonNetwork.isMessageQueueRunning = true;
		// Start is what sets kindCompetition from PlayerPrefs, so the saved kind is read here.
		if(PhotonNetwork.connected == false && PlayerPrefs.GetString("KindCompetition") == "Online")
		{
            Application.LoadLevel("MainMenu");
            // Disabled, Start never runs, so nothing is spawned over the missing connection.
            enabled = false;
		}

        if (PlayerPrefs.HasKey("LevelOfDifficulty") == false)
        {
            PlayerPrefs.SetString("LevelOfDifficulty", "Easy");
        }

        // Any nonzero stored level gives MEDIUM; for example, 1 and 2 both end up MEDIUM.
        int level = PlayerPrefs.GetInt("Difficulty_Level", 0);
        print("Diff : " + level);
        if (level == 0)
        {
            difficulty = LevelOfDifficulty.EASY;
        }
        else
        {
            difficulty = LevelOfDifficulty.MEDIUM;
        }
        
		string countryOne = PlayerPrefs.GetString("Local");
		string countryTwo = PlayerPrefs.GetString("Visit");

		if(countryOne == string.Empty && countryTwo == string.Empty) {

			countryOne = "EEUU";
			countryTwo = "Germany";
		}
		 
		// Scene objects are gathered by tag, so squad order follows what FindGameObjectsWithTag
		// returns. For an online match, Start destroys these objects and refills the lists.
		players = new List<GameObject>(GameObject.FindGameObjectsWithTag("PlayerTeam1"));
		oponents = new List<GameObject>(GameObject.FindGameObjectsWithTag("OponentTeam"));

		goalkeeper = GameObject.FindGameObjectWithTag("GoalKeeper");
		GoalKeeper_Opponent = GameObject.FindGameObjectWithTag("GoalKeeper_Opponent");
		// Obtenemos el tipo de partido y se establecen los equipos
		 
		if(PlayerPrefs.GetString("KindCompetition") != "Training" && PlayerPrefs.GetString("KindCompetition") != "Online")
		{
			// Friendly and other offline kinds dress the scene squads from the saved team names.
			// Training keeps the scene as it is. Online stores the team names Player_1 and
			// Player_2, which Start's SetTeamColorsToPlayer calls pass to load team files.
			LoadTeams(PlayerPrefs.GetString("Local"),PlayerPrefs.GetString("Visit"));
		}
		else if(PlayerPrefs.GetString("KindCompetition") == "Online")
		{
			PlayerPrefs.SetString("Local", "Player_1");
			PlayerPrefs.SetString("Visit","Player_2");
				
		}

		// Seeds the one-second timer that PLAYING uses to call Ball.SetTime in an online match.
		timeToChangeTimeMatch = 1.0f;
	}
	
	// Use this for initialization
	void Start () {
	
		// Only Friendly and Online change kindCompetition; any other stored kind keeps the
		// inspector value.
		string kind = PlayerPrefs.GetString("KindCompetition");
		if(kind == "Friendly")
		{
			kindCompetition = eKindCompetition.FRIENDLY;
		    PlayerPrefs.SetString("NeverPlayed","Yes");
		}
		if(kind == "Online")
		{ 

			kindCompetition = eKindCompetition.ONLINE;

			// The scene ball and squads are removed so that only networked objects take part. The
			// lists are cleared so that no destroyed entries remain in them.
			Destroy(Ball.gameObject);
			
			foreach (GameObject _go in players)
			{
				DestroyImmediate(_go);
			}
			foreach(GameObject _go in oponents)
			{
				DestroyImmediate(_go);
			}
			
			players.Clear();
			oponents.Clear();
				
			// Each client spawns its own four players through Photon. Slot i takes position
			// onlinePostionPlayers[i], role onlineTypePlayers[i] and shirt onlineNumbers[i], so
			// all three arrays need at least four entries.
			for(int i = 0; i < 4; i++)
			{
				GameObject go = null;
				
				if(PhotonNetwork.isMasterClient)
				{
					go = PhotonNetwork.Instantiate("Player_Online",new Vector3(0,0,4),Quaternion.identity,0);
					players.Add(go);
				}
				else
				{
					go = PhotonNetwork.Instantiate("Player_Online",new Vector3(0,0,-4),Quaternion.identity,0);
					players.Add(go);
				}


				go.transform.position = onlinePostionPlayers[i];
				go.GetComponent<Player>().type = onlineTypePlayers[i];
				
				if(!PhotonNetwork.isMasterClient)
				{
					// The second client mirrors each slot across z to play on the opposite side to
					// the master; for example, a slot at (3, 0, 8) becomes (3, 0, -8).
					go.transform.position = new Vector3(go.transform.position.x,go.transform.position.y, -go.transform.position.z);
				}
					
				if(PhotonNetwork.isMasterClient)
				{
					SetTeamColorsToPlayer(go,"Player_1",onlineNumbers[i]);
				}
				else
				{
					SetTeamColorsToPlayer(go,"Player_2",onlineNumbers[i]);
				}
					
				// players holds only this client's own spawns, so the selection in Update steers
				// only them.
				go.tag = "PlayerTeam1";
					
					
					
			}
			
			// Only the master creates the networked ball. The other client uses whichever Ball
			// object FindObjectOfType returns when its Start runs.
			if(PhotonNetwork.isMasterClient)
			{
				GameObject goBall = PhotonNetwork.Instantiate("Ball_Online",new Vector3(-2,4,1),Quaternion.identity,0);
				this.Ball = goBall.GetComponent<Ball>();
			}
			else
			{
				this.Ball = FindObjectOfType(typeof(Ball)) as Ball;
			}
		}
	
		if(kindCompetition == eKindCompetition.ONLINE) { state = InGameState.PLAYING; }

		bFirstHalf = 0;
	}
	
	/// <summary>
	/// Waits 0.1 s of scaled time before loading, so the wait would not end while Time.timeScale is
	/// zero.
	/// </summary>
	IEnumerator LoadScene(string _name)
	{
		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(_name);
	}
	
	void Nothing()
	{
		
	}
	
	/// <summary>
	/// When the other player leaves, this client drops its own connection as well and returns to
	/// the menu.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		PhotonNetwork.Disconnect();
		Application.LoadLevel("MainMenu");
	}

	float timeToChangeTimeMatch
	{
		get;
		set;
	}

	/// <summary>
	/// Online slot table: slot 0 is an attacker wearing 2, slot 1 a defender wearing 3, and slots 2
	/// and 3 are midfielders wearing 4 and 9.
	/// </summary>
	public Player.TypePlayer[] onlineTypePlayers = {Player.TypePlayer.ATTACKER, Player.TypePlayer.DEFENDER, Player.TypePlayer.MIDDLER, Player.TypePlayer.MIDDLER};
	public string[] onlineNumbers = {"2","3","4","9"};
	
	/// <summary>
	/// Switches the Blink_Script's AudioSource to the looping final clip; the full-time branch of
	/// Update stops it.
	/// </summary>
	private IEnumerator PlayFinalSound()
    {
        BS.GetComponent<AudioSource>().clip = finalSound;
        BS.GetComponent<AudioSource>().loop = true;
		BS.GetComponent<AudioSource>().Play();
		
		yield return null;
	}

	public Vector3[] onlinePostionPlayers;

    public Text T_Score_Home;

    public Text T_Score_Away;

    /// <summary>
    /// True while any of the four gk_clear animations is playing. GOAL uses this to leave such a
    /// keeper alone rather than force RESTING mid-animation.
    /// </summary>
    public bool CheckIfGKisFlying(GoalKeeper gk)
    {
        if (gk.gameObject.GetComponent<Animation>().IsPlaying("gk_clear_right_up")
             || gk.gameObject.GetComponent<Animation>().IsPlaying("gk_clear_right_down")
             || gk.gameObject.GetComponent<Animation>().IsPlaying("gk_clear_left_up")
             || gk.gameObject.GetComponent<Animation>().IsPlaying("gk_clear_left_down"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Answers the video prompt shown at full time. It resumes time and reports a draw or a loss
    /// from the current scores. A win never opens the prompt, so it has no branch here.
    /// </summary>
    public void On_Video_NO()
    {
        if(score_local == score_visiting)
        {
            Time.timeScale = 1.0f;
            IGU.On_Draw();
        }
        else if(score_local < score_visiting)
        {
            Time.timeScale = 1.0f;
            IGU.On_Lose();
        }
    }

    public In_Game_UI IGU;

    public Ad_Test AT;

    // Update is called once per frame
    void Update () {

        // Both score labels are optional; the texts are updated only when both are assigned.
        if (T_Score_Away && T_Score_Home)
        {
            T_Score_Away.text = score_visiting.ToString();
            T_Score_Home.text = score_local.ToString();
        }

		timeToChangeState -= Time.deltaTime;

		// PRE_GOAL, PREPARE_TO_KICK_OFF and KICK_OFF each last one frame before moving on. GOAL
		// waits out timeToKickOff. PLAYING and the training states stay until something outside
		// sets a new state.
		if( timeToChangeState < 0.0f) {
			switch(state)
			{
			
			case InGameState.TRAINING: // NO SE HACE NADA

			break;
			case InGameState.TRAINING_FINISH:
			
			break;
			
			case InGameState.PLAYING:

				// The local player nearest the ball takes the input; the opponent nearest it presses
				// while his team hasn't got the ball.
				if(Ball)
				{
					lastCandidate = SearchPlayerNearBall(players);
					// presser is null while an opponent holds the ball, which sends every pressing
					// opponent back to MOVE_AUTOMATIC in the loop below.
					GameObject presser = Ball.owner && Ball.owner.tag == "OponentTeam" ? null : SearchPlayerNearBall(oponents);
					foreach (GameObject _go in players)
					{
						PutInPlay(_go, _go == lastCandidate, Player.Player_State.CONTROLLING);
					}
					foreach(GameObject _go in oponents)
					{
						PutInPlay(_go, _go == presser, Player.Player_State.STOLE_BALL);
					}
					// Input follows the candidate only if PutInPlay actually left it in
					// CONTROLLING. A candidate in another state, such as CELEBRATION, leaves
					// inputPlayer unchanged.
					if(lastCandidate && lastCandidate.GetComponent<Player>().GetState() == Player.Player_State.CONTROLLING)
					{
						Ball.inputPlayer = lastCandidate;
					}
				}

			    timeToChangeTimeMatch -= Time.deltaTime;
				// Pushes the online clock through the Ball once per second; for example, at 60 fps
				// about sixty frames drain the 1.0 timer before it refills.
				if(kindCompetition == eKindCompetition.ONLINE && timeToChangeTimeMatch < 0.0f)
				{
					Ball.SetTime();
					timeToChangeTimeMatch = 1.0f;
				}
			 
				// The first frame with the clock under ten starts the blink and the looping final
				// sound. playedFinalSound keeps this to once per match.
				if(scorerTime.Minutes < 10.0f && !playedFinalSound) { 
					BS.Start_Blink();
					playedFinalSound = true;
					StartCoroutine(PlayFinalSound());
				}

				// At zero the result is decided. A win goes straight to On_Win. A draw or a loss
				// saves the score, freezes time and opens the video prompt that On_Video_NO
				// answers. Disabling the clock and this component keeps the check from firing
				// again.
				if(scorerTime.Minutes == 0 && bFirstHalf == 0) {
						 
					 
					if(kindCompetition == eKindCompetition.FRIENDLY ||
					   kindCompetition == eKindCompetition.ONLINE)
					{  
                        BS.Stop_Blink();
                        BS.GetComponent<AudioSource>().Stop();

                        if (score_local > score_visiting)
                        {
                            IGU.On_Win();
                        }
                        else if (score_local == score_visiting)
                        {
                            IGU.Stop_GUI();
                            PlayerPrefs.SetInt("Score_Home", this.score_local);
                            PlayerPrefs.SetInt("Score_Opponents", this.score_visiting);
                            PlayerPrefs.Save();

                            Time.timeScale = 0.0f;

                            AT.Video_Prompt.SetActive(true);
                        }
                        else if (score_local < score_visiting)
                        {
                            IGU.Stop_GUI();
                            PlayerPrefs.SetInt("Score_Home", this.score_local);
                            PlayerPrefs.SetInt("Score_Opponents", this.score_visiting);
                            PlayerPrefs.Save();

                            Time.timeScale = 0.0f;

                            AT.Video_Prompt.SetActive(true);
                        }
                        scorerTime.enabled = false;
                        this.enabled = false;
				  }
				}

			break;
			
			case InGameState.PRE_GOAL:

				// GESTIONAR LOS VENCEDORES
				if(kindCompetition != eKindCompetition.ONLINE)
				{
					// Offline only: every player goes to rest, and scoredbylocal decides which
					// side celebrates and which is sad. Online matches skip these reactions but
					// still move on to GOAL.
					foreach (GameObject _go in players)
					{

						_go.GetComponent<Animation>().Play("rest");
						if(scoredbylocal)
						{
							_go.GetComponent<Player>().SetState(Player.Player_State.CELEBRATION);
						}
						else
						{
							_go.GetComponent<Player>().SetState(Player.Player_State.SAD);
						}
					}
					
					foreach(GameObject _go in oponents)
					{

						_go.GetComponent<Animation>().Play("rest");
						if(scoredbylocal)
						{
							_go.GetComponent<Player>().SetState(Player.Player_State.SAD);
						}
						else
						{
							_go.GetComponent<Player>().SetState(Player.Player_State.CELEBRATION);
						}
					}
				}
				state = InGameState.GOAL;
				
			break;
			
			case InGameState.GOAL:
			if(kindCompetition == eKindCompetition.ONLINE)
			{ 
			}
			else
			{
				// Each frame of GOAL puts the keepers in RESTING unless they are still in a
				// clearing animation, so a diving keeper finishes first.
				if(GoalKeeper_Opponent && CheckIfGKisFlying(GoalKeeper_Opponent.GetComponent<GoalKeeper>()) == false) 
				{
					GoalKeeper_Opponent.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.RESTING);
				}
				if(goalkeeper && CheckIfGKisFlying(goalkeeper.GetComponent<GoalKeeper>()) == false) 
				{
					goalkeeper.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.RESTING);
				}
			}

				// This wait also runs online; for example, with 4.0 seconds and 0.02 s frames,
				// about 200 frames pass before PREPARE_TO_KICK_OFF.
				timeToKickOff -= Time.deltaTime;
				if(timeToKickOff < 0.0f)
				{
					timeToKickOff = 4.0f;
				    
					state = InGameState.PREPARE_TO_KICK_OFF;
				}
			break;
			case InGameState.KICK_OFF:
				
				// Everyone is snapped to the initialPosition stored on their Player and given
				// automatic movement. PLAYING's PutInPlay then picks the controlling and pressing
				// players again.
				foreach (GameObject _go in players)
				{
					_go.GetComponent<Player>().SetState(Player.Player_State.MOVE_AUTOMATIC);
					_go.transform.position = _go.GetComponent<Player>().initialPosition;
				}

				foreach(GameObject _go in oponents)
				{
					_go.GetComponent<Player>().SetState(Player.Player_State.MOVE_AUTOMATIC);
					_go.transform.position = _go.GetComponent<Player>().initialPosition;
				}

				state = InGameState.PLAYING;
			break;
			
			case InGameState.PREPARE_TO_KICK_OFF:
				if(kindCompetition == eKindCompetition.ONLINE)
				{
					// Online, the ball is placed 10 units from center along z: at -10 after a
					// local goal and at +10 otherwise.
					if(scoredbylocal)
					{
						Ball.transform.position = center.position + new Vector3(0,0,-10);	
					}
					else
					{
						Ball.transform.position = center.position + new Vector3(0,0,+10);
					}
					
					scoredbylocal = false;
					scoredbyvisiting = false;
				}
				else
				{ 
					foreach (GameObject _go in players)
					{
						_go.transform.LookAt(Ball.transform);
					}
					
					foreach(GameObject _go in oponents)
					{
						_go.transform.LookAt(Ball.transform);
					}
					
					// Offline, the conceding side's keeper restarts play. The keeper takes
					// ownership of the ball, the ball's Rigidbody turns kinematic so physics stops
					// moving it, and the keeper plays the throw and enters PASS_HAND.
					if(scoredbyvisiting)
					{
						Ball.owner = goalkeeper;
						Ball.GetComponent<Rigidbody>().isKinematic = true;
						goalkeeper.GetComponent<Animation>().Play("gk_throw_up");
						goalkeeper.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.PASS_HAND);
					}
					if(scoredbylocal)
					{
						Ball.owner = GoalKeeper_Opponent;
						Ball.GetComponent<Rigidbody>().isKinematic = true;
						GoalKeeper_Opponent.GetComponent<Animation>().Play("gk_throw_up");
						GoalKeeper_Opponent.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.PASS_HAND);
					}
					// Clearing both flags here means the next goal starts with both sides at
					// false.
					scoredbylocal = false;
					scoredbyvisiting = false;
				
				}
				
				state = InGameState.KICK_OFF;
			break;
			
			}	
		}
		
	}
	
	/// <summary>
	/// Resets both shield images to unit scale.
	/// </summary>
	void finishShieldTween()
	{
        spriteShieldLocal.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		spriteShieldVisit.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Returns the nearest selectable object, or null when the list is empty or every entry is
	/// temporallyUnselectable. Distance is measured in the ball's local space, so it scales with
	/// the ball's transform: with a ball scaled 0.5, a player 10 world units away measures 20. On a
	/// tie the earlier entry is kept, and nothing 1000 or more away is picked.
	/// </summary>
	GameObject SearchPlayerNearBall(List<GameObject> arrayPlayers)
	{
		GameObject bestPlayer = null;
		float bestDistance = 1000.0f;
		foreach(GameObject _pl in arrayPlayers)
		{ 
			if(_pl.GetComponent<Player>().temporallyUnselectable == false)
			{
				Vector3 direction = Ball.transform.InverseTransformPoint(_pl.transform.position);
				float distance = direction.magnitude;
				

				if(distance < bestDistance)
				{
					bestDistance = distance;
					bestPlayer = _pl;
				}
			}
		}
		
		return bestPlayer;
	}

	// A player still waiting for kick-off comes into play; the chosen one takes the role, and one
	// that pressed but is no longer chosen goes back to position.
	void PutInPlay(GameObject _pl, bool chosen, Player.Player_State role)
	{
		Player player = _pl.GetComponent<Player>();
		Player.Player_State current = player.GetState();
		// Example: an opponent in STOLE_BALL that is no longer the presser drops to
		// MOVE_AUTOMATIC, while the new presser in MOVE_AUTOMATIC becomes STOLE_BALL. Players in
		// any other state, such as CONTROLLING or SAD, are left untouched.
		if(current == Player.Player_State.PREPARE_TO_KICK_OFF || (chosen && current == Player.Player_State.MOVE_AUTOMATIC)
		   || (!chosen && current == Player.Player_State.STOLE_BALL))
		{
			player.SetState(chosen ? role : Player.Player_State.MOVE_AUTOMATIC);
		}
	}

	/// <summary>
	/// Moves every player of the given type to a random point inside the x and z bounds of
	/// areaCorner's BoxCollider, keeping each player's height.
	/// </summary>
	void PutPlayersInCornerArea(List<GameObject> arrayPlayers , Player.TypePlayer type)
	{
		foreach(GameObject _pl in arrayPlayers)
		{
			if(_pl.GetComponent<Player>().type == type)
			{
				float boundsXMin = areaCorner.GetComponent<BoxCollider>().bounds.min.x;
				float boundsXMax = areaCorner.GetComponent<BoxCollider>().bounds.max.x;
				
				float boundsZMin = areaCorner.GetComponent<BoxCollider>().bounds.min.z;
				float boundsZMax = areaCorner.GetComponent<BoxCollider>().bounds.max.z;
				
				float rndX = UnityEngine.Random.Range(boundsXMin, boundsXMax);
				float rndZ = UnityEngine.Random.Range(boundsZMin, boundsZMax);
				
				_pl.transform.position = new Vector3(rndX, _pl.transform.position.y, rndZ);
			}
		}
	}
	
	/// <summary>
	/// Colors one player from Resources/Teams/&lt;team&gt;. The colors children of the second
	/// top-level XML node give 0–255 RGB values, so red="255" becomes 1.0. Material i gets color i,
	/// together with the number texture named by number.
	/// </summary>
	public void SetTeamColorsToPlayer(GameObject _player, string _team, string number)
	{
		TextAsset xml = Resources.Load("Teams/" + _team) as TextAsset;
		
		XmlDocument xmlDoc = new XmlDocument();
		
		xmlDoc.Load(new StringReader(xml.text));
		
		Color[] colors = new Color[8];
		
		int countColor = 0;
		
		XmlNodeList listOfColors = xmlDoc.ChildNodes[1].SelectSingleNode("colors").ChildNodes;
		foreach(XmlNode color in listOfColors)
		{
			float red = float.Parse(color.Attributes["red"].Value);
			float green = float.Parse(color.Attributes["green"].Value);
			float blue = float.Parse(color.Attributes["blue"].Value);
			
		    colors[countColor] = new Color(red / 255.0f, green / 255.0f, blue / 255.0f);
			countColor++;
		}
		
		
		Texture tex = Resources.Load("Textures/Numbers/" + number) as Texture2D;
			
		// Material slots past the parsed colors receive the default all-zero Color.
		Material[] materliales = _player.GetComponentInChildren <SkinnedMeshRenderer>().materials;
		int count = 0;
		foreach(Material mat in materliales)
		{
			
			mat.SetColor("_Color", colors[count]);
			mat.SetColor("_UnlitColor", colors[count]);
			mat.SetTexture("_DetailMaskTex", tex);
			count++;
		}
	}
	
	
	/// <summary>
	/// Dresses the local squad and then the visiting squad with the same steps: read the colors,
	/// then walk the player nodes. A missing Local or Visit key falls back to EEUU or Germany.
	/// Player node k, for k of 1 or more, sets up slot k-1, so node 0 is read but applied to no
	/// one; for example, the third node sets playersLocal[1]'s name, type, shirt texture and Speed.
	/// </summary>
	void LoadTeams(string _localTeam, string _visitTeam)
	{
		
		TextAsset xml;
		 
		if(PlayerPrefs.HasKey("Local") == false)
		{
			xml = Resources.Load("Teams/" + "EEUU") as TextAsset;
		}
		else
		{
			 
			xml = Resources.Load("Teams/" + _localTeam) as TextAsset;
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		
		 
		xmlDoc.Load(new StringReader(xml.text));
		
		XmlNodeList listOfPlayers = xmlDoc.ChildNodes[1].SelectSingleNode("players").ChildNodes;
		
		int countPlayer = 0;
		XmlNodeList listOfColors = xmlDoc.ChildNodes[1].SelectSingleNode("colors").ChildNodes;
		foreach(XmlNode color in listOfColors)
		{
			float red = float.Parse(color.Attributes["red"].Value);
			float green = float.Parse(color.Attributes["green"].Value);
			float blue = float.Parse(color.Attributes["blue"].Value);
			
			colorsTeamLocal[countPlayer] = new Color(red / 255.0f, green / 255.0f, blue / 255.0f);
			countPlayer++;
		}
		
		
		countPlayer = 0;
		foreach(XmlNode player in listOfPlayers)
		{
			string name = player.Attributes["name"].Value;
			string skin = player.Attributes["skin"].Value;
			float speed = float.Parse(player.Attributes["speed"].Value);
			string type = player.Attributes["type"].Value;
			
			GameObject plr = null;
			ChoosePlayerSingle(countPlayer,name,skin, type, ref plr);
			if(countPlayer != 0)
			{
				playersLocal[countPlayer - 1].Speed = speed;
			}
                                   
			countPlayer = countPlayer + 1;
		}
		
		
		
		
		if(PlayerPrefs.HasKey("Visit") == false)
		{
			xml = Resources.Load("Teams/" + "Germany") as TextAsset;
		}
		else
		{
			xml = Resources.Load("Teams/" + _visitTeam) as TextAsset;
		}
		
		xmlDoc = new XmlDocument();
		
		xmlDoc.Load(new StringReader(xml.text));
		
		listOfPlayers = xmlDoc.ChildNodes[1].SelectSingleNode("players").ChildNodes;
		
		countPlayer = 0;
		listOfColors = xmlDoc.ChildNodes[1].SelectSingleNode("colors").ChildNodes;
		foreach(XmlNode color in listOfColors)
		{
			float red = float.Parse(color.Attributes["red"].Value);
			float green = float.Parse(color.Attributes["green"].Value);
			float blue = float.Parse(color.Attributes["blue"].Value);
			
			colorsTeamVisit[countPlayer] = new Color(red / 255.0f, green / 255.0f, blue / 255.0f);
			countPlayer++;
		}
		
		countPlayer = 0;
		foreach(XmlNode player in listOfPlayers)
		{
			string name = player.Attributes["name"].Value;
			string skin = player.Attributes["skin"].Value;
			float speed = float.Parse(player.Attributes["speed"].Value);
			string type = player.Attributes["type"].Value;
			
			GameObject plr = null;
			ChooseOponentSingle(countPlayer,name,skin, type, ref plr);
			
			if(countPlayer != 0)
			{
				playersVisit[countPlayer - 1].Speed = speed;
			}
			countPlayer = countPlayer + 1;
		}
	}
	
	/// <summary>
	/// Switches the first two materials to the Specular shader with a light grey color, a white
	/// highlight and zero shininess.
	/// </summary>
	void ChangeMaterialMacOX(GameObject _go)
	{
		 	
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[0].shader = Shader.Find("Specular");
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[1].shader = Shader.Find("Specular");

		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[0].SetColor("_Color", new Color(0.8f,0.8f,0.8f));
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[0].SetColor("_SpecColor", new Color(1.0f,1.0f,1.0f));
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[0].SetFloat("_Shininess", 0.0f);


		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[1].SetColor("_Color", new Color(0.8f,0.8f,0.8f));
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[1].SetColor("_SpecColor", new Color(1.0f,1.0f,1.0f));
		_go.GetComponentInChildren <SkinnedMeshRenderer>().materials[1].SetFloat("_Shininess", 0.0f);
		
	}
	
	/// <summary>
	/// Does nothing for index 0, matching LoadTeams. The skin attribute names the number texture,
	/// and a type other than Striker, Middler or Defender leaves the slot's type as it was.
	/// </summary>
	void ChoosePlayerSingle(int i, string name, string skin,string type, ref GameObject player)
	{
		
		
		if(i != 0)
		{
			Texture tex = Resources.Load("Textures/Numbers/" + skin) as Texture2D;
			
			Material[] materliales = playersLocal[i-1].gameObject.GetComponentInChildren <SkinnedMeshRenderer>().materials;
			int count = 0;
			foreach(Material mat in materliales)
			{
				
				mat.SetColor("_Color", colorsTeamLocal[count]);
				mat.SetColor("_UnlitColor", colorsTeamLocal[count]);
				mat.SetTexture("_DetailMaskTex", tex);
				count++;
			}
			
			if(type == "Striker")
			{
				playersLocal[i-1].type = Player.TypePlayer.ATTACKER;
			}
			if(type == "Middler")
			{
			    playersLocal[i-1].type = Player.TypePlayer.MIDDLER;
			}
			if(type == "Defender")
			{
				playersLocal[i-1].type = Player.TypePlayer.DEFENDER;
			}
			
			
			playersLocal[i-1].Name = name;
			
		}
		
	}
	
	/// <summary>
	/// Works like ChoosePlayerSingle, but fills playersVisit using colorsTeamVisit.
	/// </summary>
	void ChooseOponentSingle(int i, string name, string skin,string type, ref GameObject player)
	{ 
		if(i != 0)
		{
			Texture tex = Resources.Load("Textures/Numbers/" + skin) as Texture2D;
			
			Material[] materliales = playersVisit[i - 1].gameObject.GetComponentInChildren <SkinnedMeshRenderer>().materials;
			
			int count = 0;
			foreach(Material mat in materliales)
			{
				
				mat.SetColor("_Color", colorsTeamVisit[count]);
				mat.SetColor("_UnlitColor", colorsTeamVisit[count]);
				mat.SetTexture("_DetailMaskTex", tex);
				count++;
			}
			
			if(type == "Striker")
			{
				playersVisit[i-1].type = Player.TypePlayer.ATTACKER;
			}
			if(type == "Middler")
			{
				playersVisit[i-1].type = Player.TypePlayer.MIDDLER;
			}
			if(type == "Defender")
			{
				playersVisit[i-1].type = Player.TypePlayer.DEFENDER;
			}
			
			playersVisit[i -1].Name = name;
		}
		
	}

    /// <summary>
    /// Its AudioSource carries the final-minutes sound; the blink starts when the clock drops under
    /// ten and stops at full time.
    /// </summary>
    public Blink_Script BS;

}
