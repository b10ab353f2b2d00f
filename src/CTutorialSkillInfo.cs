/*
 * Skill-info tutorial pointer. show attaches an arrow only when skill info is not yet complete,
 * hire is complete and the account has at least 10 skill points. Failing any of these checks hides
 * the pointer and disables this component. complete records the step, hides the pointer, disables
 * the component and saves.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer;

public class CTutorialSkillInfo : MonoBehaviour 
{
    private bool is_initialized = false;
    private CTutorialPointer pointer;
    //-------------------------------------------------------------
    private void Awake() 
	{
        this.initialize();
    }
    //-------------------------------------------------------------
    private void initialize()
    {
        if(is_initialized == true)
            return;
        this.pointer = CTutorialPointer.pop();
        this.is_initialized = true;
    }
	//-------------------------------------------------------------
	public void complete()
	{
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.skill_info);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show()
    {
        this.initialize();
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.skill_info) == true)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.hire) == false)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }
        // With 9 skill points the pointer is hidden and the component disabled; with 10 it is
        // shown.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point < 10)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }
        this.pointer.attach(this.transform);
        this.pointer.show_arrow(true);
    }
    //-------------------------------------------------------------
    public void hide()
    {
        this.initialize();
        this.pointer.hide();
    }
}
