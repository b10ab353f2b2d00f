/*
 * Hosts five list panels and switches between them as a toggle. Awake attaches a component to each
 * child and scales their slide tweens for the screen. A caller sets the wanted type with
 * set_list_type; show then opens the MAIN_LIST panel and calls refresh. refresh hides any open
 * panel, then either shows the requested one or, if it matches the last one shown, closes the
 * whole list. latest_list_type keeps that last shown type between calls.
 */
using UnityEngine;

public class CMainList : MonoBehaviour
{
    public CMainListHero hero { get; private set; }
    public CMainListTeam team { get; private set; }
    public CMainListItem item { get; private set; }
    public CMainListLab lab { get; private set; }
    public CMainListShop shop { get; private set; }

    /// <summary>
    /// list_type is the requested list; latest_list_type is the one currently shown, or None after
    /// the list closes.
    /// </summary>
    private ListType list_type;
    private ListType latest_list_type;

    void Awake()
    {
        this.hero = this.transform.Find("hero").gameObject.AddComponent<CMainListHero>();
        this.team = this.transform.Find("team").gameObject.AddComponent<CMainListTeam>();
        this.item = this.transform.Find("item").gameObject.AddComponent<CMainListItem>();
        this.lab = this.transform.Find("lab").gameObject.AddComponent<CMainListLab>();
        this.shop = this.transform.Find("shop").gameObject.AddComponent<CMainListShop>();

        // Ratios up to 1 leave the tweens unchanged; larger ratios get an extra 5 percent.
        // Example: a ratio of 1.2 gives 1.26, so a tween from y 100 to y -200 becomes 126 to -252.
        // The values are multiplied in place, so this must run only once per panel.
        float ratio = (CSingletonMonobehaviour<CUIManager>.Instance.get_resize_ratio() <= 1.0f) ? 1.0f : CSingletonMonobehaviour<CUIManager>.Instance.get_resize_ratio() * 1.05f;
        this.hero.GetComponent<TweenPosition>().from.y *= ratio;
        this.hero.GetComponent<TweenPosition>().to.y *= ratio;
        this.team.GetComponent<TweenPosition>().from.y *= ratio;
        this.team.GetComponent<TweenPosition>().to.y *= ratio;
        this.item.GetComponent<TweenPosition>().from.y *= ratio;
        this.item.GetComponent<TweenPosition>().to.y *= ratio;
        this.lab.GetComponent<TweenPosition>().from.y *= ratio;
        this.lab.GetComponent<TweenPosition>().to.y *= ratio;
        this.shop.GetComponent<TweenPosition>().from.y *= ratio;
        this.shop.GetComponent<TweenPosition>().to.y *= ratio;
    }

    /// <summary>
    /// After clearing, a refresh following set_list_type with a real type shows that panel rather
    /// than closing the list.
    /// </summary>
    public void initialize()
    {
        this.list_type = ListType.None;
        this.latest_list_type = ListType.None;
    }

    public void refresh()
    {
        // Every open panel is hidden first, so at most one is visible after refresh.
        if (this.hero.gameObject.activeSelf)
        {
            this.hero.hide();
        }
        if (this.team.gameObject.activeSelf)
        {
            this.team.hide();
        }
        if (this.item.gameObject.activeSelf)
        {
            this.item.hide();
        }
        if (this.lab.gameObject.activeSelf)
        {
            this.lab.hide();
        }
        if (this.shop.gameObject.activeSelf)
        {
            this.shop.hide();
        }

        // Asking for the panel already shown closes the list. Example: pressing hero twice first
        // shows the hero panel, then hides MAIN_LIST and resets latest_list_type to None, so a
        // third press shows it again. A None request with a None latest also closes the list.
        if (this.list_type == this.latest_list_type)
        {
            this.latest_list_type = ListType.None;

            CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_LIST);
            return;
        }

        if (this.list_type == ListType.Hero)
        {
            this.latest_list_type = ListType.Hero;
            hero.show();
        }
        else if (this.list_type == ListType.Team)
        {
            this.latest_list_type = ListType.Team;
            team.show();
        }
        else if (this.list_type == ListType.Item)
        {
            this.latest_list_type = ListType.Item;
            item.show();
        }
        else if (this.list_type == ListType.Lab)
        {
            this.latest_list_type = ListType.Lab;
            lab.show();
        }
        else if (this.list_type == ListType.Shop)
        {
            this.latest_list_type = ListType.Shop;
            shop.show();
        }
        else
        {
            // Any other type records None and shows no panel.
            this.latest_list_type = ListType.None;
        }
    }

    static public void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.MAIN_LIST);
        // The panel is shown before refresh, and refresh may hide it again when the request
        // toggles.
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().refresh();
    }

    public void set_list_type(ListType type)
    {
        this.list_type = type;
    }

    /// <summary>
    /// Clears the UI manager's latest opened state, then lets the current panel handle leaving
    /// through on_exit; with a None type no panel is called.
    /// </summary>
    private void on_backbutton()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.latest_opened_ui = UI_STATE.NONE;

        if (this.list_type == ListType.Hero)
        {
            this.hero.on_exit();
        }
        else if (this.list_type == ListType.Team)
        {
            this.team.on_exit();
        }
        else if (this.list_type == ListType.Item)
        {
            this.item.on_exit();
        }
        else if (this.list_type == ListType.Lab)
        {
            this.lab.on_exit();
        }
        else if (this.list_type == ListType.Shop)
        {
            this.shop.on_exit();
        }
    }
}
