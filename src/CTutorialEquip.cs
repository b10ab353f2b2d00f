/*
 * Equip tutorial pointer with two show overloads. The parameterless one checks whether the user
 * has anything to equip at all and draws at depth 15. The other checks a given equipment group and
 * character and draws at depth 9. Both hide the pointer when the equip tutorial is already
 * complete, and both return without change when nothing can be equipped. complete records the
 * step, hides the pointer, disables the component and saves.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer.UserClasses;
using GameServer;

public class CTutorialEquip : MonoBehaviour 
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
        if (this.is_initialized == true)
        {
            return;
        }
        this.pointer = CTutorialPointer.pop();
        this.is_initialized = true;
    }
	//-------------------------------------------------------------
	public void complete()
	{
		CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.equip);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show()
    {
        // This hide call comes before initialize in this method, so it relies on Awake having
        // already popped the pointer.
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == true)
        {
            this.pointer.hide();
            return;
        }

        if(CSingletonMonobehaviour<CDataManager>.Instance.user.exist_any_item_to_equip() == false)
        {
            return;
        }
        this.initialize();
        this.pointer.attach(this.transform);
        this.pointer.show_arrow(true);
        this.pointer.update_depth(15);
    }
    //-------------------------------------------------------------
    public void show(EQUIP_GROUP group, int ref_char_idx)
    {
        // Unlike the parameterless overload, this one also disables the component when the
        // tutorial is done.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == true)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.items.exist_any_item_to_equip(group, ref_char_idx) == false)
        {
            return;
        }
        this.initialize();
        this.pointer.attach(this.transform);
        this.pointer.show_arrow(true);
        this.pointer.update_depth(9);
    }
    //-------------------------------------------------------------
    public void hide()
    {
        this.initialize();
        this.pointer.hide();
    }
}
