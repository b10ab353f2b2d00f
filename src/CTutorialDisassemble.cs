/*
 * Disassemble tutorial pointer. Awake takes a pooled pointer and sets its panel depth to 25. show
 * attaches it as an arrow only when the equip and repair tutorials are both done, disassemble is
 * not, and the user has a broken item. complete is public so the caller decides when the step is
 * done; it records the step, hides the pointer, disables the component and saves.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer.UserClasses;
using GameServer;

public class CTutorialDisassemble : MonoBehaviour 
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
        if (is_initialized == true)
            return;

        pointer = CTutorialPointer.pop();

        // The depth is written on the pointer's UIPanel directly rather than through update_depth.
        this.pointer.GetComponent<UIPanel>().depth = 25;
        is_initialized = true;
    }
    //-------------------------------------------------------------
    public void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.disassemble);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void show()
    {
        this.initialize();
        // Each failed check returns without hiding the pointer, so a pointer that is already shown
        // stays as it is.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.equip) == false)
        {
            return;
        }

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.repair) == false)
        {
            return;
        }

        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.disassemble) == true)
        {
            return;
        }

        // The broken-item check uses find_lowest_rarity_broken_item, and a null result means there
        // is nothing to point at.
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.items.find_lowest_rarity_broken_item() == null)
        {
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
    //-------------------------------------------------------------
    public void update_depth(int depth)
    {
        this.initialize();
        this.pointer.update_depth(depth);
    }
}
