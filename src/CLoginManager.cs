/*
 * Sets up the login scene's UI. On Awake it finds the one-button popup and the login panel under
 * the UIRoot and attaches their controller components. The popup stays hidden until
 * show_messagebox activates it and fills in its text.
 */
using UnityEngine;

public class CLoginManager : CSingletonMonobehaviour<CLoginManager>
{
	public CLoginPage loginpage{ get; private set; }		
	public CMessageBoxOneButton messagebox_one{ get; private set; }

	void Awake()
	{
		GameObject root = GetComponentInChildren<UIRoot>().gameObject;
		messagebox_one = CMirotraUtility.find_about_all_children( root, "popup_onebutton" ).AddComponent<CMessageBoxOneButton>();
		messagebox_one.gameObject.SetActive(false);

		loginpage = CMirotraUtility.find_about_all_children( root, "login" ).AddComponent<CLoginPage>();
	}
	
	public void show_messagebox( string title, string message, string positive_button )
	{
		messagebox_one.gameObject.SetActive(true);

		messagebox_one.refresh( title, message, positive_button );		
	}
}
