/*
 * Wires clicks on its own object to on_click; initialize, refresh and on_click have empty bodies.
 */
using UnityEngine;

public class CSkillSlot : CSlot {
    void Awake ()
    {
        CUIManager.add_button_event (this.gameObject, this.gameObject, "on_click");
    }

    public override void initialize ()
    {

    }

	public override void refresh()
	{

	}

    // event
    void on_click()
    {

    }
}
