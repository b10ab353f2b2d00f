/*
 * Marks one team button as the current preset with a green background sprite, or as not current
 * with a white one; it needs a UISprite on the same object.
 */
using UnityEngine;
using GameServer.Models.Configuration;


public class CSurvivalTeamButton : MonoBehaviour
{
    private void Awake()
    {
    }
    //-------------------------------------------------------------
	public void set_current_active_state(bool is_current)
	{
		if(is_current == true)
		{
			GetComponent<UISprite>().spriteName = "menu_back_green";
		}
		else
		{
			GetComponent<UISprite>().spriteName = "menu_back_white";
		}
    }
}
