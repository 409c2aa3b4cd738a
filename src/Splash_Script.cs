/*
 * Waits Delay seconds of scaled time, then loads build-index scene 1.
 */
using UnityEngine;

public class Splash_Script : MonoBehaviour {

	public float Delay = 3f;
	// Use this for initialization
	void Start () {
	     Invoke("Load_Now",Delay);
	}


	void Load_Now()
	{
		Application.LoadLevel (1);
	}
}
