using UnityEngine;

/// <summary>
/// Turns Target on and off every Interval seconds between Start_Blink and Stop_Blink. It sits beside
/// the AudioSource that plays the final sound.
/// </summary>
public class Blink_Script : MonoBehaviour {

	public GameObject Target;
	public float Interval = 0.5f;
	bool blinking = false;

	public void Start_Blink()
	{
		blinking = true;
		Invoke("Blink", Interval);
	}

	public void Stop_Blink()
	{
		blinking = false;
		Target.SetActive(true);
	}

	void Blink()
	{
		if(blinking)
		{
			Target.SetActive(!Target.activeSelf);
			Invoke("Blink", Interval);
		}
	}
}
