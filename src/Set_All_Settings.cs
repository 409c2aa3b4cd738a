/*
 * Applies the saved ball, environment and stadium choices to a scene when it starts. Start reads
 * the three selection indices from PlayerPrefs, copies each into its Current_ field, then calls
 * the three Set_ methods, which read only those Current_ fields. The ball index picks directly
 * from Tex_Balls. Environment 0 and 1 give the day and sunshine looks, and any other value gives
 * night. Stadium 1 to 3 pick their textures, and any other value gives the fourth.
 */
using UnityEngine;
using System.Collections.Generic;

public class Set_All_Settings : MonoBehaviour {
	[Header("Ball Selection")]
	public GameObject Ball;
	public List<Texture> Tex_Balls;
	public int Current_Ball;
	public int Selected_Ball;
	[Header("Environment Selection")]
	public int Selected_Environment;
	public int Current_Environment;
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
    public int Current_Stadium;
    public int Selected_Stadium;
    public Renderer R_Ground;
    public Renderer R_Stadium;
    public Texture Tex_Stadium_1;
    public Texture Tex_Stadium_2;
    public Texture Tex_Stadium_3;
    public Texture Tex_Stadium_4;
    public Light Sun;
	// Use this for initialization
	void Start () {
		Selected_Ball = PlayerPrefs.GetInt ("Selected_Ball", 0);
		Selected_Environment = PlayerPrefs.GetInt ("Selected_Environment", 0);
        // Stadium numbers start at 1, so the default here is 1, the same default the store uses.
        Selected_Stadium = PlayerPrefs.GetInt("Selected_Stadium", 1);
        Current_Ball = Selected_Ball;
		Current_Environment = Selected_Environment;
        Current_Stadium = Selected_Stadium;
		Set_Ball();
		Set_Environment ();
        Set_Stadium();
	}

	private void Set_Ball()
	{
		// material gives this renderer its own copy, so only this ball changes. An index outside
		// Tex_Balls throws.
		Ball.GetComponent<Renderer>().material.mainTexture = Tex_Balls [Current_Ball];
	}
		
	private void Set_Environment()
	{
				     if (Current_Environment == 0) {//Day
						RenderSettings.skybox = Skybox_Day;
						RenderSettings.ambientSkyColor = Ambient_Day;
		Sun.color = Sun_Day;
					}
				else if (Current_Environment == 1) {//SunShine
						RenderSettings.skybox = Skybox_SunShine;
						RenderSettings.ambientSkyColor = Ambient_SunShine;
		Sun.color = Sun_SunShine;
					}
		        else {//Night
						RenderSettings.skybox = Skybox_Night;
						RenderSettings.ambientSkyColor = Ambient_Night;
		Sun.color = Sun_Night;
					}
	}

    private void Set_Stadium()
    {
        if(Current_Stadium == 1 )
        {
            // sharedMaterial changes the material asset itself, so any other renderer using that
            // material changes too.
            R_Ground.sharedMaterial.mainTexture = Tex_Stadium_1;
            R_Stadium.sharedMaterial.mainTexture = Tex_Stadium_1;
        }
        else if(Current_Stadium ==2)
        {
            R_Ground.sharedMaterial.mainTexture = Tex_Stadium_2;
            R_Stadium.sharedMaterial.mainTexture = Tex_Stadium_2;
        }
        else if (Current_Stadium == 3)
        {
            R_Ground.sharedMaterial.mainTexture = Tex_Stadium_3;
            R_Stadium.sharedMaterial.mainTexture = Tex_Stadium_3;
        }
        else
        {
            R_Ground.sharedMaterial.mainTexture = Tex_Stadium_4;
            R_Stadium.sharedMaterial.mainTexture = Tex_Stadium_4;
        }
    }
}
