/*
 * Survival entry popup: Awake binds the survival button to on_survival, binds both the background
 * and the exit button to close, and caches the stage image. The static show opens the popup
 * through the UI manager and then calls refresh on its component. Pressing survival sends a start
 * request, and the popup closes only when the server callback arrives, which then passes the
 * returned survival state to the game manager.
 */
using UnityEngine;

public class CPopupSurvival : MonoBehaviour {

    private UISprite stage_img;

	private void Awake() 
	{
		// The strings are the names of handler methods in this class, so renaming a handler means
		// changing the matching string here.
		CUIManager.add_button_event(transform.Find("b_survival").gameObject	, this.gameObject, "on_survival");
		CUIManager.add_button_event(transform.Find("bg").gameObject				, this.gameObject, "close");
		CUIManager.add_button_event(transform.Find("b_exit").gameObject			, this.gameObject, "close");
        this.stage_img = transform.Find("img").GetComponent <UISprite>();
	}
    //-------------------------------------------------------------
    public void refresh()
    {
        stage_img.spriteName = "img_stage1";
    }
    //-------------------------------------------------------------
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_SURVIVAL);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupSurvival>().refresh();
    }
    //-------------------------------------------------------------
    private void on_survival()
    {
        // The popup stays open while the request is pending; on_survival_started runs only from
        // the request's callback.
        CMirotraApiSender.start_survival(on_survival_started);
    }
    //-------------------------------------------------------------
    private void on_survival_started(GameServer.Models.userdata.SurvivalState survival_state)
    {
		// The popup is hidden first, and then the game manager receives the state the start
		// request returned.
		close();
		CSingletonMonobehaviour<CGameManager>.Instance.on_survival_started(survival_state);
	}
	//-------------------------------------------------------------
	private void close()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_SURVIVAL);		
	}
	//-------------------------------------------------------------
	private void on_backbutton()
	{
		close();
	}
}
