/*
 * Pooled pointer widget used by the tutorial behaviours. pop takes one from the multiple-UI-object
 * manager and attach parents it to a target. show_finger or show_arrow then displays one of its
 * two children and hides the other. Setup is lazy: every instance method except attach runs
 * initialize first, which caches the panel and children and sets depth 20. hide deactivates both
 * children but leaves the object itself active.
 */
using UnityEngine;

public class CTutorialPointer : MonoBehaviour
{
    private bool is_initialized = false;
    private Transform contents;
	private Transform arrow;

	private UIPanel panel;

    private void initialize()
    {
        if(is_initialized == true)
            return;

        is_initialized = true;
        this.panel = GetComponent<UIPanel>();
        // Depth 20 is applied once, on first use. update_depth calls initialize before writing, so
        // a depth set later is never overwritten by this default.
        this.panel.depth = 20;

		this.contents = transform.Find("contents");
		this.arrow = transform.Find("arrow");
    }
    //-------------------------------------------------------------
    public void update_depth(int depth)
    {
        this.initialize();
        this.panel.depth = depth;
    }
    //-------------------------------------------------------------
    public void show_finger(bool flag)
    {
        this.initialize();
        this.contents.gameObject.SetActive(flag);
		this.arrow.gameObject.SetActive(!flag);
	}
    //-------------------------------------------------------------
    public void show_arrow(bool flag)
    {
        this.initialize();
        // Unlike show_finger, this also activates the pointer object itself.
        this.gameObject.SetActive(true);
        this.arrow.gameObject.SetActive(flag);
        this.contents.gameObject.SetActive(!flag);
    }
    //-------------------------------------------------------------
    public void hide()
    {
        this.initialize();
        this.arrow.gameObject.SetActive(false);
        this.contents.gameObject.SetActive(false);
    }
    //-------------------------------------------------------------
    public void attach(Transform parent)
    {
        this.transform.parent = parent;
        this.transform.localScale = Vector3.one;
        // The pointer sits 20 units above the target's origin, with unit local scale under the new
        // parent.
        this.transform.localPosition = new Vector3(0, 20, 0);
    }
    //-------------------------------------------------------------
    public bool is_visible()
    {
        this.initialize();
        // The pointer counts as visible only when its object is active and at least one of arrow
        // or contents is active.
        if (this.gameObject.activeSelf == false)
        {
            return false;
        }

        if (this.arrow.gameObject.activeSelf == true)
        {
            return true;
        }

        if(this.contents.gameObject.activeSelf == true)
        {
            return true;
        }
        return false;
    }
    //-------------------------------------------------------------
    public static CTutorialPointer pop()
    {
        return CSingletonMonobehaviour<CMultipleUIObjectManager>.
            Instance.pop(UI_STATE.TUTORIAL_POINTER).GetComponent<CTutorialPointer>();
    }
}
