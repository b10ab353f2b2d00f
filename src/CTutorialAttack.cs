/*
 * Attack tutorial. Awake takes a pooled pointer and shows it as a finger at a fixed screen
 * position, unless the attack tutorial is already complete. Update polls stage progress and
 * completes the tutorial once the player is past wave 1 or stage 1. Completion records the step,
 * hides the pointer, disables this component so Update stops, and saves.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer;
using GameServer.Models.UserClasses;

public class CTutorialAttack : MonoBehaviour 
{
    private CTutorialPointer pointer;
    //-------------------------------------------------------------
    public CTutorialAttack()
    {

    }
    //-------------------------------------------------------------
    private void Awake()
    {
        this.pointer = CTutorialPointer.pop();
        this.show();
    }
    //-------------------------------------------------------------
	private void Update()
	{
        // Either check alone completes the tutorial, for example at stage 1 wave 2 or at stage 2
        // wave 1.
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage > 1)
        {
            this.complete();
            return;
        }

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave > 1)
        {
            this.complete();
            return;
        }
    }
    //-------------------------------------------------------------
    private void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.att);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show()
    {
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.att) == true)
        {
            return;
        }

        // Finger mode shows the pointer's contents and hides its arrow.
        this.pointer.show_finger(true);
        this.pointer.update_depth(2);
        // The pointer is placed at a fixed position through the UI manager instead of being
        // attached to a target.
        CSingletonMonobehaviour<CUIManager>.Instance.set_position_on_screen(
            this.pointer.gameObject, new Vector3(3.76f, 0, 11)
        );
    }
}
