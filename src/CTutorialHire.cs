/*
 * Hire tutorial pointer. show attaches an arrow only while the character with reference index 2
 * can be hired and the hire tutorial is not complete. Update polls the hero list and completes the
 * tutorial as soon as a hero with reference index 2 exists; completion records the step, hides the
 * pointer, disables the component and saves. is_visible reports whether the pointer is currently
 * drawn.
 */
using UnityEngine;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer;

public class CTutorialHire : MonoBehaviour 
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
    private void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.hire);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    private void Update()
    {
        // This check runs every frame, and disabling the component in complete is what stops
        // repeated completion and saving.
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.exists((obj) => { return obj.ref_char_idx == 2; }))
        {
            this.complete();
            return;
        }
    }
    //-------------------------------------------------------------
    public void show()
    {
        this.initialize();

        // The hire check comes first, so when hiring is not possible the pointer is left as it is,
        // even if the tutorial is done.
        if(CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_hire(2) == false)
        {
            return;
        }
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.hire) == true)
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
    //-------------------------------------------------------------
    public bool is_visible()
    {
        // Returns false while no pointer has been popped, instead of dereferencing null.
        if (this.pointer == null)
            return false;
        return this.pointer.is_visible();
    }
}
