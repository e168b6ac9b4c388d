using UnityEngine;

public class XPFormatter : MonoBehaviour
{
	void Start ()
	{
		// Needs a UILabel on the same GameObject.
		this.GetComponent<UILabel>().text = XPManager.GetTotalXP() + "/" + XPManager.XPToNextLevel();
	}
}

public class XPManager
{
	/// <summary>
	/// XP granted per action.
	/// </summary>
	private const int GENERATION_XP = 20;
	private const int SHARE_XP = 20;
	private const int PRINT_XP = 20;
	private const int ASSEMBLE_XP = 50;
	
	// returns the value of the current XP for a player
	public static int GetTotalXP()
	{
		// GetInt returns 0 when the key is unset, so a new player starts at 0.
		return PlayerPrefs.GetInt("XP");
	}
	
	// returns the XP needed to reach the next level
	public static int XPToNextLevel()
	{
		return LevelCalculator.GetNextLevelXP(GetTotalXP());
	}
	
	// Adder functions
	// each of these adds a certain amound of xp to the total in PlayerPrefs
	public static void addGenerationXP()
	{
		int totalexp = GetTotalXP();
		// Read-then-write of the stored total; each adder repeats this pattern.
		PlayerPrefs.SetInt("XP", totalexp + GENERATION_XP);
	}
	
	public static void addShareXP()
	{
		int totalexp = GetTotalXP();
		PlayerPrefs.SetInt("XP", totalexp + SHARE_XP);
	}
	
	public static void addPrintXP()
	{
		int totalexp = GetTotalXP();
		PlayerPrefs.SetInt("XP", totalexp + PRINT_XP);
	}
	
	public static void addAssembleXP()
	{
		int totalexp = GetTotalXP();
		PlayerPrefs.SetInt("XP", totalexp + ASSEMBLE_XP);
	}
}
