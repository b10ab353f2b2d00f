/*
 * A single skill node in a skill tree UI: it holds a skill index and toggles child sprites for the
 * selected, upgradable, locked and levelled states. Tapping it passes the node to the
 * CPopupSkilltree component. The state methods write the same sprites, so call order matters.
 * reset restores a baseline with only off shown, and on_update_skill_level hides the arrow that
 * on_can_upgrade shows.
 */
using UnityEngine;

public class CSkillTree : MonoBehaviour
{
    /// <summary>
    /// Stays 0 until initialize is called; the popup reads it from the node passed by on_tap.
    /// </summary>
    public int skill_idx { get; private set; }

    UISprite skill_icon;
    UISprite skill_select;
    UISprite skill_on;
    UISprite skill_off;
    UISprite skill_arrow;
    UILabel skill_level;

    void Awake()
    {
        // The icon sprite sits on this object itself, while the other parts are named children.
        this.skill_icon = this.transform.GetComponent<UISprite>();
        this.skill_select = this.transform.Find("select").GetComponent<UISprite>();
        this.skill_on = this.transform.Find("on").GetComponent<UISprite>();
        this.skill_off = this.transform.Find("off").GetComponent<UISprite>();
        this.skill_arrow = this.transform.Find("arrow").GetComponent<UISprite>();
        this.skill_level = this.transform.Find("no").GetComponent<UILabel>();

        CUIManager.add_button_event(this.gameObject, this.gameObject, "on_tap");
    }

    public void initialize(int skill_idx)
    {
        this.skill_idx = skill_idx;
    }

    public void reset()
    {
        this.skill_select.gameObject.SetActive(false);
        this.skill_on.gameObject.SetActive(false);
        this.skill_off.gameObject.SetActive(true);
        this.skill_arrow.gameObject.SetActive(false);
        this.skill_level.gameObject.SetActive(false);
    }

    public void on_selected(bool flag)
    {
        this.skill_select.gameObject.SetActive(flag);
    }

    public void on_can_upgrade(bool flag)
    {
        // on and off always show opposite states, and the arrow is shown whatever the flag.
        this.skill_on.gameObject.SetActive(flag);
        this.skill_off.gameObject.SetActive(!flag);
        this.skill_arrow.gameObject.SetActive(true);
    }

    public void on_unlock(bool flag)
    {
        // Only off is changed here; on keeps whatever on_can_upgrade set.
        this.skill_off.gameObject.SetActive(!flag);
    }

    public void on_update_skill_level(int level)
    {
        // A level of 0 or below changes nothing, so after reset the label and arrow stay hidden.
        if(0 < level)
        {
            this.skill_level.text = level.ToString();
            this.skill_level.gameObject.SetActive(true);
            this.skill_arrow.gameObject.SetActive(false);
        }
    }

    public void on_tap()
    {
        Debug.Log(string.Format("on_tap - skill_idx: {0}", this.skill_idx));

        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupSkilltree>().selected(this);
    }
}
