using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match clock: Minutes counts down with time from its inspector value and stops at exactly 0.
/// </summary>
public class ScorerTimeHUD : MonoBehaviour {

	public float Minutes = 60.0f;

	public Text T_Time;

	void Update()
	{
		Minutes -= Time.deltaTime;
		if(Minutes < 0.0f)
		{
			Minutes = 0.0f;
		}

		if(T_Time)
		{
			T_Time.text = Mathf.Ceil(Minutes).ToString();
		}
	}
}
