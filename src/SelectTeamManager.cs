using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Browses the store's teams. index is the team on view; Save_Team makes it the local team of the next
/// match.
/// </summary>
public class SelectTeamManager : MonoBehaviour {

	public string[] Teams = {"EEUU", "Germany", "Brazil", "Spain", "Italy", "France", "Argentina", "England"};
	public int index;
	public Text T_Team_Name;

	void Awake()
	{
		index = PlayerPrefs.GetInt("Local_index", 0);
		Show_Team();
	}

	public void On_Next_Team()
	{
		index = (index + 1) % Teams.Length;
		Show_Team();
	}

	public void On_Previous_Team()
	{
		index = (index + Teams.Length - 1) % Teams.Length;
		Show_Team();
	}

	public void Save_Team()
	{
		PlayerPrefs.SetString("Local", Teams[index]);
		PlayerPrefs.SetInt("Local_index", index);
		PlayerPrefs.Save();
	}

	void Show_Team()
	{
		T_Team_Name.text = Teams[index];
	}
}
