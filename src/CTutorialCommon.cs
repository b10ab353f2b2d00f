/*
 * Reusable tutorial pointer that any button can carry. It takes one pooled pointer at depth 25,
 * attaches it as an arrow on show and hides it on hide. On complete it records the given tutorial
 * type once, hides the pointer, disables itself and saves.
 */
using UnityEngine;

public class CTutorialCommon : MonoBehaviour 
{
    private const int DEFAULT_DEPTH = 25;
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
        // This guard lets show, hide and update_depth be called before Awake and stops repeated
        // calls from popping a second pointer.
        if(this.is_initialized == true)
        {
            return;
        }

        this.pointer = CTutorialPointer.pop();
        // update_depth runs the pointer's own setup first, so this 25 replaces the pointer's
        // default of 20 instead of being overwritten by it.
        this.pointer.update_depth(DEFAULT_DEPTH);
        this.is_initialized = true;
    }
    //-------------------------------------------------------------
    public void show()
    {
        this.initialize();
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
    public void complete(TutorialState.TYPE type)
    {
        // A type that is already complete returns at once, so calling complete on every press
        // records and saves only the first time and leaves the pointer and component untouched
        // afterwards.
        if(CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(type) == true)
        {
            return;
        }
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(type);
        this.pointer.hide();
        this.enabled = false;
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }
    //-------------------------------------------------------------
    public void update_depth(int depth)
    {
        this.initialize();
        this.pointer.update_depth(depth);
    }
}
