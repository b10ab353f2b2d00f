/*
 * Repair tutorial pointer. show hides the pointer and disables this component when repair is
 * already complete or equip is not yet complete. It returns without change when the user has no
 * items or no broken item, and otherwise attaches an arrow at depth 25. complete records the
 * repair step, hides the pointer, disables the component and saves.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer;

public class CTutorialRepair : MonoBehaviour 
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
        if(this.is_initialized == true)
        {
            return;
        }
        this.pointer = CTutorialPointer.pop();
        this.is_initialized = true;
    }
    //-------------------------------------------------------------
    public void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.repair);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show()
    {
        // The hide calls in these two branches come before initialize, so they rely on Awake
        // having already popped the pointer.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair) == true)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == false)
        {
            this.pointer.hide();
            this.enabled = false;
            return;
        }

        // Each of three checks leaves the pointer untouched: an empty item list, no item in the
        // BROKEN state, or no lowest-rarity broken item found.
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_count() <= 0)
        {
            return;
        }
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.items.exists((obj) => { return obj.get_item_state() == Item.ITEM_STATE.BROKEN; }) == false)
        {
            return;
        }
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.items.find_lowest_rarity_broken_item() == null)
        {
            return;
        }
        this.initialize();
        this.pointer.attach(this.transform);
        this.pointer.show_arrow(true);
        this.pointer.update_depth(25);
    }
    //-------------------------------------------------------------
    public void hide()
    {
        this.initialize();
        this.pointer.hide();
    }
}
