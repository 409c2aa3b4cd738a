/*
 * Runs the store screen, where the player browses and buys balls, teams, a player upgrade,
 * environments and stadiums with in-game money. Each category keeps a Current_ index for the item
 * on show and a Selected_ index for the equipped one. A Set_ method compares the two and reads the
 * item's purchase flag in PlayerPrefs to choose which of the purchase button, select button, lock
 * and price sprite are visible. Purchase handlers check Current_Money, deduct the price, write the
 * money and the flag to PlayerPrefs, then refresh. Select handlers save the Current_ index as the
 * selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Store_Script : MonoBehaviour {
    
    [Header("Ball Selection")]
    public GameObject Ball;
    /// <summary>
    /// Ball textures indexed by ball number. Price_Balls and S_Price_Balls are read with the same
    /// index, so they need at least as many entries as this list.
    /// </summary>
    public List<Texture>  Tex_Balls;
    public List<int> Price_Balls;
    public List<Sprite> S_Price_Balls;
    public GameObject Lock_Ball;
    /// <summary>
    /// Current_Ball is the ball on show while browsing. Selected_Ball is the equipped one, stored
    /// under the Selected_Ball key.
    /// </summary>
    public int Current_Ball;
    public int Selected_Ball;
    public GameObject Button_Purchase_Ball;
    public GameObject Button_Select_Ball;
    public Image Text_Price_Ball;
    [Header("Team Selection")]
    public Image Text_Price_Team;
    public GameObject Button_Purchase_Team;
    public GameObject Button_Select_Team;
    /// <summary>
    /// One price covers every team. The team being viewed comes from STM.index.
    /// </summary>
    public int Price_Team;
    public int Selected_Team;
    public GameObject Lock_Team;
    public Sprite S_Price_Team;
    public SelectTeamManager STM;

    [Header("Player Selection")]
    public Image Im_Player_Type;
    public Sprite S_Players_Basic;
    public Sprite S_Players_Upgrade;
    public Sprite S_Price_Upgraded;
    public GameObject Lock_Player_Type;
    public int Current_Player_Type;
    public int Selected_Player_Type;
    public int Upgrade_Player_Price;
    public GameObject Button_Purchase_Player_Type;
    public GameObject Button_Select_Player_Type;
    public Image Text_Price_Player_Type;

    [Header("Environment Selection")]
    public Image Text_Price_Environment;
    public GameObject Button_Purchase_Environment;
    public GameObject Button_Select_Environment;
    /// <summary>
    /// Environment indices are 0 day, 1 sunshine and 2 night. Day has no price because it never
    /// needs buying.
    /// </summary>
    public int Price_Environment_Sunshine;
    public int Price_Environment_Night;
    public Sprite S_Price_Environment_Sunshine;
    public Sprite S_Price_Environment_Night;
    public int Selected_Environment;
    public int Current_Environment;
    public GameObject Lock_Environment;
    public Image Im_Environment;
    public Sprite S_Env_Day;
    public Sprite S_Env_Sunshine;
    public Sprite S_Env_Night;
    public Color Sun_Day;
    public Color Sun_SunShine;
    public Color Sun_Night;
    public Color Ambient_Day;
    public Color Ambient_SunShine;
    public Color Ambient_Night;
    public Material Skybox_Day;
    public Material Skybox_SunShine;
    public Material Skybox_Night;

    [Header("Stadium Selection")]
    public Image Im_Stadium;
    /// <summary>
    /// Stadium lists are indexed by stadium number, which the browse buttons keep between 1 and 4.
    /// Each list therefore needs at least five entries, and entry 0 is not reached by browsing.
    /// </summary>
    public List<Sprite> S_Stadium;
    public GameObject Lock_Stadium;
    public int Current_Stadium;
    public int Selected_Stadium;
    public List<int> Stadium_Price;
    public GameObject Button_Purchase_Stadium;
    public GameObject Button_Select_Stadium;
    public Image Text_Price_Stadium;
    public List<Sprite> S_Price_Stadium;
    public Renderer R_Ground;
    public Renderer R_Stadium;
    public List<Texture> Tex_Stadium;
    public Light Sun;

    [Header("Toggle Panels")]
	public GameObject Panel_1;
	public GameObject Panel_2;
	public Image Im_Panel;
	public Sprite S_Panel_1;
	public Sprite S_Panel_2;
    [Header("Global")]
    public int Current_Money = 0;
    public Sprite S_Selected;
	public Text T_Money;
    public bool Reset_All = false;
    public Sprite S_Blank;

    public GameObject Button_Purchase_All;
    public GameObject Loading_Screen;
	void Start () {
        Ad.Show_Banner();
        // Hides the buy-everything button once that purchase has been recorded.
        if (PlayerPrefs.GetInt("Is_Purchase_All", 0) == 1)
            Button_Purchase_All.SetActive(false);

		Panel_1.SetActive(true);
		Panel_2.SetActive (false);
		Im_Panel.sprite = S_Panel_1;
		// Marks ball 0, stadium 1 and team 0 as owned on every visit. A fresh install therefore
		// shows them as owned rather than for sale.
		PlayerPrefs.SetInt ("Is_Purchase_Ball_0", 1);
		PlayerPrefs.SetInt ("Is_Purchase_Stadium_1", 1);
		PlayerPrefs.SetInt ("Is_Purchase_Team_0", 1);
		PlayerPrefs.Save ();

        Selected_Ball  = PlayerPrefs.GetInt ("Selected_Ball", 0);
		// The team selection is read from the Local_index key.
		Selected_Team = PlayerPrefs.GetInt ("Local_index", 0);
        Selected_Player_Type = PlayerPrefs.GetInt("Selected_Player", 0);
        Selected_Environment = PlayerPrefs.GetInt ("Selected_Environment", 0);
        Selected_Stadium = PlayerPrefs.GetInt("Selected_Stadium", 1);
        Current_Ball = Selected_Ball;
        Current_Player_Type = Selected_Player_Type;
        Current_Environment = Selected_Environment;
        Current_Stadium = Selected_Stadium;
		// Each Set_ call needs both its Current_ and Selected_ values filled first, because it
		// compares them to choose the buttons.
		Set_Ball();
		On_Team_Change ();
		Set_Environment ();
        Set_Stadium();
        // The player type read above is replaced by the purchase flag: the upgrade is equipped if
        // it is owned, and basic is used otherwise. Set_Player_Type runs only after this, so its
        // display uses these final values.
        if (PlayerPrefs.GetInt ("IsPurchaseUpgradedPlayers", 0) == 1) {
			Current_Player_Type = 1;
			Selected_Player_Type = 1;
		} else {
			Current_Player_Type = 0;
			Selected_Player_Type = 0;
		}
        Set_Player_Type();
        // Money is loaded last because the Set_ calls above don't read it.
        Current_Money = PlayerPrefs.GetInt("Current_Money", 0);
        // Reset_All clears progress after the screen was built, so the shown items stay stale
        // until browsed again; the money shows 0 at once.
        if(Reset_All)
        {
            Reset_Data();
        }

    }

	/// <summary>
	/// Restores first-launch state in PlayerPrefs and in Current_Money. Only ball 0, team 0 and
	/// stadium 1 stay owned, and the environment and upgrade purchases are cleared. Selections go
	/// back to their defaults, the all-unlock and ad-removal flags are cleared, and money becomes
	/// 0.
	/// </summary>
	void Reset_Data()
	{
		PlayerPrefs.SetInt ("Is_Purchase_Ball_0", 1);
		PlayerPrefs.SetInt ("Is_Purchase_Ball_1", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Ball_2", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Ball_3", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Ball_4", 0);

		PlayerPrefs.SetInt ("Is_Purchase_Team_0", 1);
		PlayerPrefs.SetInt ("Is_Purchase_Team_1", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_2", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_3", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_4", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_5", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_6", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Team_7", 0);

		PlayerPrefs.SetInt ("IsPurchaseUpgradedPlayers", 0);

		PlayerPrefs.SetInt ("IsPurchaseNight", 0);
		PlayerPrefs.SetInt ("IsPurchaseSunShine", 0);

		PlayerPrefs.SetInt ("Is_Purchase_Stadium_1", 1);
		PlayerPrefs.SetInt ("Is_Purchase_Stadium_2", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Stadium_3", 0);
		PlayerPrefs.SetInt ("Is_Purchase_Stadium_4", 0);

		PlayerPrefs.SetInt ("Selected_Ball", 0);
		PlayerPrefs.SetInt ("Local_index", 0);
		PlayerPrefs.SetInt ("Selected_Player", 0);
		PlayerPrefs.SetInt ("Selected_Environment", 0);
		PlayerPrefs.SetInt ("Selected_Stadium", 1);
        PlayerPrefs.SetInt("Is_Purchase_All", 0);
        PlayerPrefs.SetInt("Purchase_No_Ads", 0);
        PlayerPrefs.SetInt("Current_Money", 0);
        Current_Money = 0;
		PlayerPrefs.Save ();
	} 


	/// <summary>
	/// Swaps which of the two panels is active and shows the matching tab sprite. Whenever Panel_1
	/// is inactive, Panel_1 is the one shown.
	/// </summary>
	public void Toggle_Panels()
	{
		if (Panel_1.activeSelf) {
			Panel_1.SetActive (false);
			Panel_2.SetActive (true);
			Im_Panel.sprite = S_Panel_2;
		} else {
			Panel_1.SetActive (true);
			Panel_2.SetActive (false);
			Im_Panel.sprite = S_Panel_1;
		}
	}

	void Update()
	{
        // Rebuilds the label every frame, so a change to Current_Money appears without an explicit
        // refresh. For example, 250 shows as "You Have : $250".
        T_Money.text = "You Have : $" + Current_Money.ToString();

    }

    /// <summary>
    /// Wraps forward through Tex_Balls. With five textures, index 4 steps to 5, which resets to 0.
    /// </summary>
    public void On_Next_Ball()
    {
        Current_Ball++;
        if(Current_Ball == Tex_Balls.Count)
        {
            Current_Ball = 0;
        }
        Set_Ball();
    }

    public void On_Previous_Ball()
    {
        // Wraps backward: 0 becomes -1, which resets to the last index.
        Current_Ball--;
        if(Current_Ball < 0)
        {
            Current_Ball = Tex_Balls.Count - 1;
        }
        Set_Ball();
    }

    /// <summary>
    /// Shows the ball on view in one of three states. Equipped shows no buttons and the selected
    /// sprite. Owned shows only the select button. For sale shows the purchase button, the lock and
    /// that ball's price sprite.
    /// </summary>
    private void Set_Ball()
    {
        Ball.GetComponent<Renderer>().material.mainTexture = Tex_Balls[Current_Ball];
        if(Current_Ball == Selected_Ball)
        {
            Button_Purchase_Ball.SetActive(false);
            Button_Select_Ball.SetActive(false);
            Text_Price_Ball.sprite =  S_Selected;
            Lock_Ball.SetActive(false);
        }
        else
        {
            // Ownership is the Is_Purchase_Ball_N flag, where N is the ball index. A missing key
            // counts as not owned.
            if(PlayerPrefs.GetInt("Is_Purchase_Ball_"+ Current_Ball.ToString(),0) == 1)
                {
                    Button_Purchase_Ball.SetActive(false);
                    Button_Select_Ball.SetActive(true);
                    Text_Price_Ball.sprite = S_Blank;
                    Lock_Ball.SetActive(false);
                }
            else
                {
                    Button_Purchase_Ball.SetActive(true);
                    Button_Select_Ball.SetActive(false);
                    Text_Price_Ball.sprite = S_Price_Balls[Current_Ball];
                    Lock_Ball.SetActive(true);
                }
           
        }
    }

    /// <summary>
    /// Buys the ball on show if the money covers its price, and otherwise does nothing. With 500
    /// money and a price of 500, money drops to 0 and the ball becomes owned but not equipped, so
    /// the refresh shows its select button.
    /// </summary>
    public void On_Ball_Purchase()
    {
        if (Current_Money >= Price_Balls[Current_Ball])
        {
            Current_Money = Current_Money - Price_Balls[Current_Ball];
            PlayerPrefs.SetInt("Current_Money", Current_Money);
            PlayerPrefs.SetInt("Is_Purchase_Ball_" + Current_Ball.ToString(), 1);
            PlayerPrefs.Save();
            Set_Ball();
        }
    }

    /// <summary>
    /// Equips the ball on show. Set_Ball only reveals the select button for owned balls, and this
    /// refresh switches to the equipped state.
    /// </summary>
    public void On_Ball_Select()
    {
        Selected_Ball = Current_Ball;
        PlayerPrefs.SetInt("Selected_Ball", Selected_Ball);
        PlayerPrefs.Save();
        Set_Ball();
    }

    /// <summary>
    /// Uses the same three states as the ball display, for the team index held by STM. The team is
    /// equipped when it equals Selected_Team; otherwise its Is_Purchase_Team_ flag decides between
    /// owned and for sale.
    /// </summary>
    public void On_Team_Change()
    {
		if (STM.index != Selected_Team) {
                if (PlayerPrefs.GetInt ("Is_Purchase_Team_"+STM.index, 0) == 1) {
							Button_Purchase_Team.SetActive (false);
							Button_Select_Team.SetActive (true);
							Text_Price_Team.sprite = S_Blank;
							Lock_Team.SetActive (false);
						} else {
							Button_Purchase_Team.SetActive (true);
							Button_Select_Team.SetActive (false);
							Text_Price_Team.sprite = S_Price_Team;
							Lock_Team.SetActive (true);
						}
					} else {
			Button_Purchase_Team.SetActive (false);
			Button_Select_Team.SetActive (false);
			Text_Price_Team.sprite = S_Selected;
			Lock_Team.SetActive (false);
		}
    }

    /// <summary>
    /// On success it sets the owned, unequipped state directly, the same state On_Team_Change would
    /// show.
    /// </summary>
    public void On_Team_Purchase()
    {
        if(Current_Money >= Price_Team)
        {
            Current_Money = Current_Money - Price_Team;
            PlayerPrefs.SetInt("Current_Money", Current_Money);
            PlayerPrefs.SetInt("Is_Purchase_Team_"+STM.index,1);
            PlayerPrefs.Save ();
            Button_Purchase_Team.SetActive(false);
            Button_Select_Team.SetActive(true);
            Text_Price_Team.sprite = S_Blank;
            Lock_Team.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the viewed team under Selected_Team and lets STM save its own data, then redraws.
    /// Selected_Team now equals STM.index, so the equipped state is shown.
    /// </summary>
    public void On_Team_Select()
    {
        Selected_Team = STM.index;
        PlayerPrefs.SetInt("Selected_Team", Selected_Team);
        PlayerPrefs.Save();
		STM.Save_Team ();

        On_Team_Change();
    }

    /// <summary>
    /// Once the upgrade is owned, the display stays on the upgraded type. Otherwise each call flips
    /// between basic (0) and upgraded (1).
    /// </summary>
    public void On_Player_Type_Change()
    {
        if (PlayerPrefs.GetInt("IsPurchaseUpgradedPlayers", 0) == 1)
        {
            Current_Player_Type = 1;
        }
        else if (Current_Player_Type == 0)
        {
            Current_Player_Type = 1;
        }
        else
        {
            Current_Player_Type = 0;
        }
        Set_Player_Type();
    }

    /// <summary>
    /// Sets the preview image and buttons from the type on show and the upgrade flag. The last
    /// block then overrides the price sprite and the lock according to whether the shown type is
    /// the selected one.
    /// </summary>
    private void Set_Player_Type()
    {
        if (Current_Player_Type == 0)
        {
            Button_Purchase_Player_Type.SetActive(false);
            Button_Select_Player_Type.SetActive(false);
            Im_Player_Type.sprite = S_Players_Basic;
            Text_Price_Player_Type.sprite = S_Price_Upgraded;
            Lock_Player_Type.SetActive(false);
        }
        else
        {
            if (PlayerPrefs.GetInt("IsPurchaseUpgradedPlayers", 0) == 1)
            {
                Text_Price_Player_Type.sprite = S_Selected;
                Button_Purchase_Player_Type.SetActive(false);
                Button_Select_Player_Type.SetActive(false);
                Im_Player_Type.sprite = S_Players_Upgrade;
                Lock_Player_Type.SetActive(false);
            }
            else
            {
                Text_Price_Player_Type.sprite = S_Price_Upgraded;
                Button_Purchase_Player_Type.SetActive(true);
                Button_Select_Player_Type.SetActive(false);
                Im_Player_Type.sprite = S_Players_Upgrade;
                Lock_Player_Type.SetActive(true);
            }
        }

        // Example: with the upgrade not owned, Selected 0 and type 1 on show, the first block
        // shows the purchase button and lock, and this block keeps the price sprite and lock. With
        // type 0 on show and Selected 0, this block gives the selected sprite and no lock.
        if (Current_Player_Type == Selected_Player_Type)
        {
            Text_Price_Player_Type.sprite = S_Selected;
            Lock_Player_Type.SetActive(false);
        }
        else
        {
            Text_Price_Player_Type.sprite = S_Price_Upgraded;
            Lock_Player_Type.SetActive(true);
        }
    }


    /// <summary>
    /// On success the upgrade becomes owned and equipped at once. Set_Player_Type then redraws, so
    /// the button settings just below are set again there.
    /// </summary>
    public void On_Player_Purchase()
    {
        if (Current_Money >= Upgrade_Player_Price)
        {
            Current_Money = Current_Money - Upgrade_Player_Price;
            PlayerPrefs.SetInt("Current_Money", Current_Money);
            PlayerPrefs.SetInt("IsPurchaseUpgradedPlayers", 1);
            PlayerPrefs.Save();
            Button_Purchase_Player_Type.SetActive(false);
            Text_Price_Player_Type.sprite = S_Selected;
            Button_Select_Player_Type.SetActive(false);
            Selected_Player_Type = 1;
            Current_Player_Type = 1;
            Set_Player_Type();
        }
    }

    public void On_Player_Select()
    {
       
    }

    /// <summary>
    /// Environments wrap through 0, 1 and 2. The count of 3 is fixed here rather than taken from a
    /// list.
    /// </summary>
    public void On_Next_Environment()
    {
        Current_Environment++;
        if(Current_Environment == 3)
        {
            Current_Environment = 0;
        }
        Set_Environment();
    }

    public void On_Previous_Environment()
    {
        Current_Environment--;
        if (Current_Environment < 0)
        {
            Current_Environment = 2;
        }
        Set_Environment();

    }

    /// <summary>
    /// Applies the environment's skybox, ambient colour and sun colour to the live scene as a
    /// preview, then chooses the purchase state.
    /// </summary>
    private void Set_Environment()
    {
        if(Current_Environment == 0)//Day
        {
            Im_Environment.sprite = S_Env_Day;
            RenderSettings.skybox = Skybox_Day;
            RenderSettings.ambientSkyColor = Ambient_Day;
            Sun.color = Sun_Day;
        }
        else if(Current_Environment == 1)//SunShine
        {
            RenderSettings.skybox = Skybox_SunShine;
            RenderSettings.ambientSkyColor = Ambient_SunShine;
            Im_Environment.sprite = S_Env_Sunshine;
            Sun.color = Sun_SunShine;
        }
        else//Night
        {
            RenderSettings.skybox = Skybox_Night;
            RenderSettings.ambientSkyColor = Ambient_Night;
            Im_Environment.sprite = S_Env_Night;
            Sun.color = Sun_Night;
        }
        //Set Prices
        if (Current_Environment == Selected_Environment)
        {
            // The equipped check comes before the per-environment checks, so an equipped sunshine
            // or night environment shows as selected without its flag being read.
            print ("Its selected environment");
            Text_Price_Environment.sprite = S_Selected;
            Button_Select_Environment.SetActive(false);
            Button_Purchase_Environment.SetActive(false);
            Lock_Environment.SetActive(false);
        }
        else if (Current_Environment == 1)
        {
            // Sunshine ownership is the IsPurchaseSunShine flag; night uses IsPurchaseNight below.
            if (PlayerPrefs.GetInt("IsPurchaseSunShine", 0) == 1)
            {
                print ("Sunshine is purchased");
                Button_Purchase_Environment.SetActive(false);
                Lock_Environment.SetActive(false);
                Button_Select_Environment.SetActive(true);
                Text_Price_Environment.sprite = S_Blank;
            }
            else
            {
                print ("Sunshine Is Not purchased");
                Button_Purchase_Environment.SetActive(true);
                Lock_Environment.SetActive(true);
                Button_Select_Environment.SetActive(false);
                Text_Price_Environment.sprite = S_Price_Environment_Sunshine;
            }
        }
        else if (Current_Environment == 2)
        {
            if (PlayerPrefs.GetInt("IsPurchaseNight", 0) == 1)
            {
                print ("Night Is purchased");
                Button_Purchase_Environment.SetActive(false);
                Lock_Environment.SetActive(false);
                Button_Select_Environment.SetActive(true);
                Text_Price_Environment.sprite = S_Blank;

            }
            else
            {
                print ("Night Is Not purchased");
                Button_Purchase_Environment.SetActive(true);
                Lock_Environment.SetActive(true);
                Button_Select_Environment.SetActive(false);
                Text_Price_Environment.sprite = S_Price_Environment_Night;
               
            }
        }
        else if (Current_Environment == 0)
        {
            // Day never needs buying, so when it is not equipped it only offers the select button.
            Button_Purchase_Environment.SetActive(false);
            Lock_Environment.SetActive(false);
            Button_Select_Environment.SetActive(true);
            Text_Price_Environment.sprite = S_Blank;
        }
    }

    /// <summary>
    /// Saves the environment on show as the selection. The refresh reapplies the same look and
    /// shows the selected state.
    /// </summary>
    public void Select_Environment()
    {
        Selected_Environment = Current_Environment;
        PlayerPrefs.SetInt("Selected_Environment",Current_Environment);
        PlayerPrefs.Save();
        Set_Environment();
    }

    /// <summary>
    /// Only sunshine and night can be bought. For day, or when money is short, nothing is bought,
    /// but the display is still refreshed.
    /// </summary>
    public void Purchase_Environment()
    {
        if (Current_Environment == 1)
        {
            if (Current_Money >= Price_Environment_Sunshine)
            {
                print ("Sunshine Purchased");
                Current_Money = Current_Money - Price_Environment_Sunshine;
                PlayerPrefs.SetInt("Current_Money", Current_Money);
                PlayerPrefs.SetInt("IsPurchaseSunShine",1);
                PlayerPrefs.Save ();
            }
        }
        else if (Current_Environment == 2)
        {
            if(Current_Money >= Price_Environment_Night)
            {
                print ("Night Purchased");
                Current_Money = Current_Money - Price_Environment_Night;
                PlayerPrefs.SetInt("Current_Money", Current_Money);
                PlayerPrefs.SetInt("IsPurchaseNight",1);
                PlayerPrefs.Save ();
            }
        }
        Set_Environment ();
    }

    /// <summary>
    /// Stadiums are numbered 1 to 4. Stepping past 4 wraps to 1, and stepping below 1 wraps to 4.
    /// </summary>
    public void On_Stadium_Next()
    {
        Current_Stadium++;
        if(Current_Stadium ==  5)
        {
            Current_Stadium = 1;
        }
        Set_Stadium();
    }

    public void On_Stadium_Previous()
    {
        Current_Stadium--;
        if (Current_Stadium == 0)
        {
            Current_Stadium = 4;
        }
        Set_Stadium();
    }

    /// <summary>
    /// Unlike the ball, the texture is set on the shared material, so every renderer using that
    /// material shows the new stadium texture.
    /// </summary>
    private void Set_Stadium()
    {
        Im_Stadium.sprite = S_Stadium[Current_Stadium];
        R_Stadium.sharedMaterial.mainTexture = Tex_Stadium[Current_Stadium];
        if(Current_Stadium == Selected_Stadium)
        {
            Button_Purchase_Stadium.SetActive(false);
            Lock_Stadium.SetActive(false);
            Text_Price_Stadium.sprite = S_Selected;
            Button_Select_Stadium.SetActive(false);
        }
        else
        {
            // Ownership is the Is_Purchase_Stadium_N flag, with N the stadium number from 1 to 4.
            if(PlayerPrefs.GetInt("Is_Purchase_Stadium_"+Current_Stadium,0) == 1)
            {
                    Button_Purchase_Stadium.SetActive(false);
                    Button_Select_Stadium.SetActive(true);
                    Lock_Stadium.SetActive(false);
                    Text_Price_Stadium.sprite = S_Blank;
            }
            else
            {
                Button_Purchase_Stadium.SetActive(true);
                Button_Select_Stadium.SetActive(false);
                Lock_Stadium.SetActive(true);
                Text_Price_Stadium.sprite = S_Price_Stadium[Current_Stadium];
            }           
        }
    }

    public void Select_Stadium()
    {
        PlayerPrefs.SetInt("Selected_Stadium", Current_Stadium);
        PlayerPrefs.Save();
        Selected_Stadium = Current_Stadium;
        Set_Stadium();
    }

    /// <summary>
    /// Charges the Stadium_Price entry at the stadium number. The refresh then shows the select
    /// button for the newly owned stadium.
    /// </summary>
    public void Purchase_Stadium()
    {
        if(Current_Money >= Stadium_Price[Current_Stadium])
        {
            Current_Money = Current_Money - Stadium_Price[Current_Stadium];
            PlayerPrefs.SetInt("Is_Purchase_Stadium_" + Current_Stadium, 1);
            PlayerPrefs.SetInt("Current_Money", Current_Money);
            PlayerPrefs.Save();
            Set_Stadium();
        }
    }

    /// <summary>
    /// Starts the ad-removal purchase through the OpenIABTest component on the active object named
    /// IAP. GameObject.Find returns null if no such object exists, and the call then throws. This
    /// method changes no flags or money itself.
    /// </summary>
    public void On_Remove_Ads()
    {
        GameObject.Find("IAP").GetComponent<OpenIABTest>().BuyNoAds();
    }

    /// <summary>
    /// Starts the buy-everything request the same way. This method changes no flags itself.
    /// </summary>
    public void On_Purchase_All()
    {
        GameObject.Find("IAP").GetComponent<OpenIABTest>().BuyAllUnlocks();
    }

    /// <summary>
    /// Hides the banner shown in Start, shows the loading screen and loads build-index scene 1.
    /// </summary>
    public void On_Main_Menu()
    {
        Ad.Hide_Banner();
        Loading_Screen.SetActive(true);
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Sets every purchase flag and Is_Purchase_All, then redraws all categories. Ball 0 and
    /// stadium 1 are left alone because Start marks them owned on every visit. Equipped selections
    /// stay the same, except that the upgraded player type becomes equipped in memory.
    /// </summary>
    public void On_Unlock_All()
    {
        PlayerPrefs.SetInt("Is_Purchase_Ball_1", 1);
        PlayerPrefs.SetInt("Is_Purchase_Ball_2", 1);
        PlayerPrefs.SetInt("Is_Purchase_Ball_3", 1);
        PlayerPrefs.SetInt("Is_Purchase_Ball_4", 1);

        PlayerPrefs.SetInt("Is_Purchase_Team_0", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_1", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_2", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_3", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_4", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_5", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_6", 1);
        PlayerPrefs.SetInt("Is_Purchase_Team_7", 1);

        PlayerPrefs.SetInt("IsPurchaseUpgradedPlayers", 1);

        PlayerPrefs.SetInt("IsPurchaseNight", 1);
        PlayerPrefs.SetInt("IsPurchaseSunShine", 1);
         

        PlayerPrefs.SetInt("Is_Purchase_Stadium_1", 1);
        PlayerPrefs.SetInt("Is_Purchase_Stadium_2", 1);
        PlayerPrefs.SetInt("Is_Purchase_Stadium_3", 1);
        PlayerPrefs.SetInt("Is_Purchase_Stadium_4", 1);
        PlayerPrefs.SetInt("Is_Purchase_All", 1);
        PlayerPrefs.Save();
    

        Current_Player_Type = 1;
        Selected_Player_Type = 1;

        Button_Purchase_All.SetActive(false);
        Set_Ball();
        On_Team_Change();
        Set_Environment();
        Set_Stadium();
        Set_Player_Type();
    }
}
