/*
 * Drives the menu buttons. Each of the five buttons sets a list type on CMainList and opens it,
 * and the same buttons carry new markers and tutorial pointers. Update recomputes the pointers
 * every frame, and each one hides while the list panel it points to is open. The hire and upgrade
 * pointers each appear only while the other is not visible. refresh also lights the team and item
 * markers from the counts of cached new heroes and items.
 */
using UnityEngine;

public class CMenuButton : MonoBehaviour
{
    //new icon
    private UISprite hero_new_icon;
    private UISprite team_new_icon;
    private UISprite item_new_icon;
    private UISprite lab_new_icon;
    private UISprite shop_new_icon;

    //tutorial
    private CTutorialHire tutorial_hire;
    /// <summary>
    /// Several tutorial components share one button: hire, upgrade and skill info on the hero
    /// button, team and equip on the team button, repair and disassemble on the item button.
    /// </summary>
    private CTutorialUpgrade tutorial_upgrade;
    private CTutorialSkillInfo tutorial_skillinfo;
    private CTutorialTeam tutorial_team;
    private CTutorialRepair tutorial_repair;
    private CTutorialDisassemble tutorial_disassemble;
    private CTutorialEquip tutorial_equip;

    void Awake()
    {
        // Each name string must match one of the private handlers below, since the event calls the
        // method by that name on this object.
        CUIManager.add_button_event(this.transform.Find("button_hero").gameObject, this.gameObject, "on_hero");
        CUIManager.add_button_event(this.transform.Find("button_team").gameObject, this.gameObject, "on_team");
        CUIManager.add_button_event(this.transform.Find("button_item").gameObject, this.gameObject, "on_item");
        CUIManager.add_button_event(this.transform.Find("button_lab").gameObject, this.gameObject, "on_lab");
        CUIManager.add_button_event(this.transform.Find("button_shop").gameObject, this.gameObject, "on_shop");

        this.hero_new_icon = this.transform.Find("button_hero").Find("new").GetComponent<UISprite>();
        this.hero_new_icon.enabled = false;
        this.team_new_icon = this.transform.Find("button_team").Find("new").GetComponent<UISprite>();
        this.team_new_icon.enabled = false;
        this.item_new_icon = this.transform.Find("button_item").Find("new").GetComponent<UISprite>();
        this.item_new_icon.enabled = false;
        this.lab_new_icon = this.transform.Find("button_lab").Find("new").GetComponent<UISprite>();
        this.lab_new_icon.enabled = false;
        this.shop_new_icon = this.transform.Find("button_shop").Find("new").GetComponent<UISprite>();
        this.shop_new_icon.enabled = false;

        this.tutorial_hire = this.transform.Find("button_hero").gameObject.AddComponent<CTutorialHire>();
        this.tutorial_upgrade = this.transform.Find("button_hero").gameObject.AddComponent<CTutorialUpgrade>();
        this.tutorial_skillinfo = this.transform.Find("button_hero").gameObject.AddComponent<CTutorialSkillInfo>();
        this.tutorial_team = this.transform.Find("button_team").gameObject.AddComponent<CTutorialTeam>();
        this.tutorial_repair = this.transform.Find("button_item").gameObject.AddComponent<CTutorialRepair>();
        this.tutorial_disassemble = this.transform.Find("button_item").gameObject.AddComponent<CTutorialDisassemble>();
        this.tutorial_equip = this.transform.Find("button_team").gameObject.AddComponent<CTutorialEquip>();
    }

    public void refresh()
    {
        //new icon
        this.team_new_icon.enabled = CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Count > 0 ? true : false;
        this.item_new_icon.enabled = CSingletonMonobehaviour<CDataManager>.Instance.game_data.caching_new_item.Count > 0 ? true : false;

        //tutorial
        this.refresh_tutorial_hire();
        this.refresh_tutorial_skillinfo();
    }

    //임시
    void Update()
    {
        this.refresh_tutorial_hire();
        this.refresh_tutorial_upgrade();
        this.refresh_tutorial_team();
        this.refresh_tutorial_repair();
        this.refresh_tutorial_disassemble();
        this.refresh_tutorial_skillinfo();
        this.refresh_tutorial_equip();
    }

    private void on_hero()
    {
        // The type must be set before show, because CMainList.show calls refresh, which reads it
        // to pick a panel or close the list.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Hero);
        CMainList.show();

        //tutorial
        this.refresh_tutorial_hire();
        this.refresh_tutorial_upgrade();
    }

    private void on_team()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Team);
        CMainList.show();
    }

    private void on_item()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Item);
        CMainList.show();
    }

    private void on_lab()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Lab);
        CMainList.show();
    }

    private void on_shop()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().set_list_type(ListType.Shop);
        CMainList.show();
    }

    /// <summary>
    /// While the hero list is open the hire pointer hides. Otherwise it shows only if the upgrade
    /// pointer is not visible; when the upgrade pointer is visible, the hire pointer keeps its
    /// current state. If hero is still null, the open-list test is skipped.
    /// </summary>
    private void refresh_tutorial_hire()
    {
        //용병 리스트에 있는 경우
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.gameObject.activeSelf == true)
        {
            this.tutorial_hire.hide();
            return;
        }

        //강화버튼을 보여주고 있지 않은 경우
        if (this.tutorial_upgrade.is_visible() == false)
        {
            this.tutorial_hire.show();
        }
    }

    /// <summary>
    /// When can_upgrade(1) returns false, the upgrade pointer keeps its current state and is
    /// neither shown nor hidden.
    /// </summary>
    private void refresh_tutorial_upgrade()
    {
        //용병을 강화시킬수 없는경우 그대로 둔다.
        if (CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.can_upgrade(1) == false)
        {
            return;
        }
        //용병 리스트에 있는 경우
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.gameObject.activeSelf == true)
        {
            this.tutorial_upgrade.hide();
            return;
        }

        //용병 고용 탭버튼을 보여주고 있지 않은 경우
        if (this.tutorial_hire.is_visible() == false)
        {
            this.tutorial_upgrade.show();
        }
    }

    /// <summary>
    /// Unlike hire and upgrade, this pointer shows whenever the hero list is closed, whatever the
    /// other pointers do.
    /// </summary>
    private void refresh_tutorial_skillinfo()
    {
        //용병 리스트에 있는 경우
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.gameObject.activeSelf == true)
        {
            this.tutorial_skillinfo.hide();
            return;
        }

        this.tutorial_skillinfo.show();
    }

    /// <summary>
    /// Team and equip pointers both follow the team panel: hidden while it is open, shown
    /// otherwise.
    /// </summary>
    private void refresh_tutorial_team()
    {
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.gameObject.activeSelf == true)
        {
            this.tutorial_team.hide();
            return;
        }

        this.tutorial_team.show();
    }

    /// <summary>
    /// Repair and disassemble pointers both follow the item panel in the same way.
    /// </summary>
    private void refresh_tutorial_repair()
    {
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.gameObject.activeSelf == true)
        {
            this.tutorial_repair.hide();
            return;
        }

        this.tutorial_repair.show();
    }

    private void refresh_tutorial_disassemble()
    {
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().item.gameObject.activeSelf == true)
        {
            this.tutorial_disassemble.hide();
            return;
        }

        this.tutorial_disassemble.show();
    }

    private void refresh_tutorial_equip()
    {
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team != null && CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.gameObject.activeSelf == true)
        {
            this.tutorial_equip.hide();
            return;
        }

        this.tutorial_equip.show();
    }

    /// <summary>
    /// Each getter finds the button by path on every call and returns null if that child is
    /// missing.
    /// </summary>
    public Transform get_hero_button()
    {
        return this.transform.Find("button_hero");
    }
    
    public Transform get_team_button()
    {
        return this.transform.Find("button_team");
    }
    
    public Transform get_item_button()
    {
        return this.transform.Find("button_item");
    }

}
