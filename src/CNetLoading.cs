/*
 * Shows and hides the UI_STATE.NET_LOADING screen through a cached CUIManager, and does nothing
 * when no CUIManager exists in the scene.
 */
using UnityEngine;

public class CNetLoading : MonoBehaviour
{
    private static CUIManager ui_manager;


    private static CUIManager find_uimanager()
    {
        // Unity's == treats a destroyed manager as null, so in that case a new search follows.
        if (ui_manager != null)     return ui_manager;

        ui_manager = FindObjectOfType<CUIManager>();


        return ui_manager;
    }
    
    
    public static void show()
    {
        if (find_uimanager() == null)   return;

        find_uimanager().show(UI_STATE.NET_LOADING);
    }
    public static void hide()
    {
        if (find_uimanager() == null)   return;

        find_uimanager().hide(UI_STATE.NET_LOADING);
    }
}
