/*
 * Skill-use tutorial. Awake takes a pooled pointer and subscribes to the game's skill-use event,
 * and any skill use completes the tutorial, recording it, hiding the pointer, disabling the
 * component and saving. show attaches an arrow only after the attack tutorial is done, while skill
 * use is not yet done, and when there is enough mana for the given skill.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer;
using GameServer.Models.userdata;

public class CTutorialSkillAttack : MonoBehaviour 
{
    private CTutorialPointer pointer;

    //-------------------------------------------------------------
    private void Awake()
    {
        this.pointer = CTutorialPointer.pop();

        // Removing the handler before adding it means this instance is never registered twice on
        // the event.
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_use_skill -= this.on_use_skill;
        CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_use_skill += this.on_use_skill;
    }
    //-------------------------------------------------------------
    private void on_use_skill()
    {
        this.complete();
    }
    //-------------------------------------------------------------
    private void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.skill_use);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show(int ref_skill_idx)
    {
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.att) == false)
        {
            return;
        }
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.skill_use) == true)
        {
            return;
        }

        // The mana check uses the skill index passed in, so the arrow appears only for a skill
        // that can be cast now.
        if(CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.is_enough_mana(ref_skill_idx) == false)
        {
            return;
        }

        this.pointer.attach(this.transform);
        this.pointer.show_arrow(true);
        this.pointer.update_depth(2);
    }
}
