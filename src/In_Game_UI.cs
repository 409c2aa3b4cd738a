using UnityEngine;

/// <summary>
/// The match's screens: the controls while playing, and the win, draw and lose panels at the end.
/// A win pays Win_Reward into the store's coins.
/// </summary>
public class In_Game_UI : MonoBehaviour {

	public GameObject Game_Controls;
	public GameObject Win_Panel;
	public GameObject Draw_Panel;
	public GameObject Lose_Panel;
	public int Win_Reward = 100;

	public void Stop_GUI()
	{
		Game_Controls.SetActive(false);
	}

	public void On_Win()
	{
		PlayerPrefs.SetInt("Current_Money", PlayerPrefs.GetInt("Current_Money", 0) + Win_Reward);
		Show_Result(Win_Panel);
	}

	public void On_Draw()
	{
		Show_Result(Draw_Panel);
	}

	public void On_Lose()
	{
		Show_Result(Lose_Panel);
	}

	void Show_Result(GameObject panel)
	{
		Stop_GUI();
		panel.SetActive(true);
		// The match is over, so the next one starts afresh.
		PlayerPrefs.SetInt("IsExtraTime", 0);
		PlayerPrefs.Save();
	}
}
