/*
 * When clicked, shows the lab screen whose index equals the tabs value and hides all others; for
 * example, TS_BODY shows labScreen[1].
 */
using UnityEngine;

public class LoadLabs : MonoBehaviour {
	
	public enum TABSCREEN
	{
		TS_HEAD,
		TS_BODY,
		TS_TORSO,
		TS_LEGS,
		TS_ARMS,
		TS_MAX
	}
	
	public GameObject[]		labScreen;
	public TABSCREEN		tabs;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
		
	void OnClick()
	{
		if( labScreen != null )
		{
			for( int i = 0; i < labScreen.Length; i++ )
			{
				if( i == (int)tabs ) 
					labScreen[i].SetActive(true);
				else
					labScreen[i].SetActive(false);
			}
		}
	}
}
