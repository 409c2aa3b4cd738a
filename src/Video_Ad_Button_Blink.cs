/*
 * Shows a pulsing video-ad button while Should_Show is true and AT reports a video ready, and
 * hides it otherwise. Change_Target re-invokes itself every Interval seconds, flipping the target
 * scale between 1 and Max_Scale. Update eases the button toward that target each frame.
 */
using UnityEngine;

public class Video_Ad_Button_Blink : MonoBehaviour {

	public Ad_Test AT;
    public bool Should_Show;
	public Transform Button_Ad;
    public float Max_Scale;
	public float Interval;
	public float Speed;
	 Vector3 Target_Scale;
	// Use this for initialization
	void Start () {
		Button_Ad.gameObject.SetActive (false);
		Invoke ("Change_Target",Interval);
		Should_Show = true;
		Target_Scale = Vector3.one;
	}

	void Change_Target()
	{
		if (Target_Scale == Vector3.one) {
			Target_Scale = Vector3.one*Max_Scale;
		} else {
			Target_Scale = Vector3.one;
		}
		Invoke ("Change_Target", Interval);
	}

    public void Disable_Me()
    {
        Should_Show = false;
    }

    public void Enable_Me()
    {
        Should_Show = true;
    }

	void Update()
	{
        if (Should_Show)
        {
            if (AT.IsVideoReady)
            {
                Button_Ad.gameObject.SetActive(true);
                // With Speed 5 and a deltaTime of 0.02, the lerp factor is 0.1, so each frame
                // covers 10% of the remaining gap and the button eases rather than snaps.
                Button_Ad.localScale = Vector3.Lerp(Button_Ad.localScale, Target_Scale, Speed * Time.deltaTime);
            }
            else
            {
                Button_Ad.gameObject.SetActive(false);
            }
        }
        else
        {
            Button_Ad.gameObject.SetActive(false);
        }
	}
}
