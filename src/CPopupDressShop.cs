/*
 * Runs the popup where the player picks one of their heroes and views, buys or equips that hero's
 * skins. Awake wires the buttons and the nine hero slots and caches labels; after that, refresh is
 * the single entry point and rebuilds everything from selected_hero_idx. The rebuild reads the
 * hero's current skin into selected_skin_idx, shows only owned heroes and recreates one dress slot
 * per skin of that hero. refresh_dress_view then sets the buttons, labels and 3D preview from
 * selected_skin_idx. Buying or equipping goes through a server call whose callback refreshes the
 * popup and respawns the hero in the game.
 */
using GameServer.Models;
using GameServer.Models.Hero;
using GameServer.Models.userdata;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero slots live for the whole life of the popup, but the dress slots are destroyed and
/// recreated on every refresh.
/// </summary>
public class CPopupDressShop : MonoBehaviour
{
    GameObject button_buy;
    GameObject button_ok;
    GameObject button_ok_gray;
    UILabel buy_cost;
    UILabel add_gold;
    UILabel skin_name;
    UILabel add_gold_percent;

    /// <summary>
    /// Drives the whole popup: every refresh starts from this hero, and it starts as NELSON in
    /// Awake.
    /// </summary>
    [SerializeField]
    public int selected_hero_idx;

    /// <summary>
    /// Skin that the buttons, labels and preview describe; routine_refresh resets it to the hero's
    /// current skin on every rebuild.
    /// </summary>
    [SerializeField]
    public int selected_skin_idx;

    Transform root_character;
    List<Slot> character_list;

    Transform root_dress;
    /// <summary>
    /// Inactive template that is cloned for each skin; the clones go into dress_list.
    /// </summary>
    GameObject orign_dress_slot;
    List<CDressSlot> dress_list;
    UIScrollView scroll_view;
    UIGrid ui_grid;

    /// <summary>
    /// The handlers are given as name strings, so renaming any on_ method below means updating its
    /// string here.
    /// </summary>
    void Awake()
    {
        CUIManager.add_button_event(transform.Find("bg").gameObject, gameObject, "on_exit");
        CUIManager.add_button_event(transform.Find("b_exit").gameObject, gameObject, "on_exit");

        CUIManager.add_button_event(transform.Find("b_buy").gameObject, gameObject, "on_buy");
        CUIManager.add_button_event(transform.Find("b_ok").gameObject, gameObject, "on_ok");

        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot01").gameObject, gameObject, "on_slot_1");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot02").gameObject, gameObject, "on_slot_2");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot03").gameObject, gameObject, "on_slot_3");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot04").gameObject, gameObject, "on_slot_4");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot05").gameObject, gameObject, "on_slot_5");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot06").gameObject, gameObject, "on_slot_6");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot07").gameObject, gameObject, "on_slot_7");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot08").gameObject, gameObject, "on_slot_8");
        CUIManager.add_button_event(transform.Find("character/Scroll view/UIGrid").Find("slot09").gameObject, gameObject, "on_slot_9");

        button_buy = transform.Find("b_buy").gameObject;
        button_ok = transform.Find("b_ok").gameObject;
        button_ok_gray = transform.Find("b_ok_gray").gameObject;
        buy_cost = transform.Find("b_buy").Find("no").GetComponent<UILabel>();
        add_gold = transform.Find("b_buy").Find("gold").GetComponent<UILabel>();
        skin_name = transform.Find("name").GetComponent<UILabel>();
        add_gold_percent = transform.Find("percent").GetComponent<UILabel>();

        selected_hero_idx = (int)Ref.CHARAC.NELSON;

        root_character = transform.Find("character/Scroll view/UIGrid");
        character_list = new List<Slot>();
        // Builds one Slot per hero index, finding the child named from the index with two digits,
        // e.g. index 3 finds "slot03", so child names must match the CHARAC values.
        for (int i = (int)Ref.CHARAC.NELSON; i <= (int)Ref.CHARAC.BLEACHER; ++i)
        {
            Slot slot = new Slot(root_character.Find(string.Format("slot{0:D2}", i)));
            slot.initialize(i);
            character_list.Add(slot);
        }

        root_dress = transform.Find("dress/Scroll view/UIGrid");
        orign_dress_slot = root_dress.Find("slot01").gameObject;
        // The template is hidden so it never shows as a real skin in the grid.
        orign_dress_slot.gameObject.SetActive(false);
        dress_list = new List<CDressSlot>();
        scroll_view = transform.Find("dress/Scroll view").GetComponent<UIScrollView>();
        ui_grid = transform.Find("dress/Scroll view").Find("UIGrid").GetComponent<UIGrid>();
        // Grid items are placed at once, not animated, because the whole list is rebuilt on each
        // refresh.
        ui_grid.animateSmoothly = false;

    }

    /// <summary>
    /// StopAllCoroutines keeps two rebuilds from running at once, since each one destroys and
    /// recreates dress_list.
    /// </summary>
    public void refresh()
    {
        Debug.Log("refresh");
        StopAllCoroutines();
        StartCoroutine(routine_refresh());
    }

    IEnumerator routine_refresh()
    {
        int hero_idx = selected_hero_idx;
        // Looks up the skin table entry for the hero's current skin, so the popup opens on that
        // skin.
        selected_skin_idx = RefHeroSkin.find(HeroSkinInventory.get_hero_skin_idx(hero_idx)).idx;

        foreach (Slot slot in character_list)
        {
            // Heroes the user does not have are hidden, not removed, so their Slot objects stay in
            // character_list.
            bool is_owned = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.elements.Exists(x => x.ref_char_idx == slot.hero_idx);
            slot.root.gameObject.SetActive(is_owned);
        }

        refresh_character_view();

        //재생성!? 
        foreach (CDressSlot item in dress_list)
            Destroy(item.gameObject);
        dress_list.Clear();

        // Adds a slot for each hero_skin table entry of the chosen hero, so the dress list changes
        // when the hero changes.
        foreach (var dress in CSingletonMonobehaviour<CTableManager>.Instance.hero_skin)
        {
            if (dress.Value.ref_hero_idx != hero_idx)
                continue;

            // 생성..
            CDressSlot slot = Instantiate(orign_dress_slot, root_dress).AddComponent<CDressSlot>();
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localScale = Vector3.one;
            slot.initialize(dress.Value);
            dress_list.Add(slot);
        }

        refresh_dress_view();


        // Waits for the end of the frame because Destroy above only takes effect later in the
        // frame, so the scroll view and grid are laid out without the old slots.
        yield return new WaitForEndOfFrame();
        scroll_view.ResetPosition();
        ui_grid.Reposition();
    }

    public void refresh_character_view()
    {
        // 캐릭터 쭈우우루룩! 칠하자!
        foreach (Slot slot in character_list)
            slot.refresh(selected_hero_idx);
    }

    /// <summary>
    /// Reads selected_skin_idx, so it can be called on its own after the selected skin changes,
    /// without rebuilding the slots.
    /// </summary>
    public void refresh_dress_view()
    {
        // 드레스 쭈우우루룩! 칠하자!
        foreach (CDressSlot slot in dress_list)
            slot.refresh();

        bool owned = CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.list.Exists(x => x.ref_skin_idx == selected_skin_idx);

        // Owned and equipped shows the grey OK button, owned but not equipped shows OK, and not
        // owned shows Buy; in each case only one of the three is visible.
        if (owned)
        {
            // Find cannot return null here, because Exists above just matched the same condition.
            bool equiped = CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.list.Find(x => x.ref_skin_idx == selected_skin_idx).equip_state == (int)HeroSkin.EQUIP_STATE.EQUIP ? true : false;

            if (equiped)
            {
                button_ok.SetActive(false);
                button_ok_gray.SetActive(true);
            }
            else
            {
                button_ok.SetActive(true);
                button_ok_gray.SetActive(false);
            }

            
            button_buy.SetActive(false);
        }
        else
        {
            button_ok.SetActive(false);
            button_ok_gray.SetActive(false);
            button_buy.SetActive(true);
        }

        RefHeroSkin skin = RefHeroSkin.find(selected_skin_idx);
        buy_cost.text = skin.buy_cash.ToString();
        // The gold bonus on the Buy button is a fixed +10 percent, whatever the skin.
        add_gold.text = string.Format("{0} +{1}%", Localization.Get("monetary_gold"), 10);
        skin_name.text = Localization.Get(skin.description_name);
        // The multiplier grows by 10 percent per skin already bought, e.g. purchase_count 3 gives
        // 1.0 + 3 * 10 * 0.01 = 1.3, shown as "x 1.3".
        add_gold_percent.text = string.Format("x {0:F1}", 1.0f + CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.purchase_count * 10 * 0.01f);
        // The preview model is loaded from Resources using the skin's prefab_name, e.g. a
        // prefab_name of "abc" loads "prefab/hero_ui/abc_ui".
        string prefab_path = string.Format("prefab/hero_ui/{0}_ui", skin.prefab_name);
        GameObject target = Resources.Load<GameObject>(prefab_path);
        CSingletonMonobehaviour<CPreviewManager>.Instance.set_target(target);
        CSingletonMonobehaviour<CPreviewManager>.Instance.turn_on();
    }

    #region STATIC
    /// <summary>
    /// The popup must be shown first, so that get_component can return the popup's instance before
    /// refresh is called.
    /// </summary>
    public static void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.POPUP_DRESS_SHOP);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CPopupDressShop>().refresh();
    }
    #endregion

    void on_backbutton()
    {
        on_exit();
    }

    /// <summary>
    /// The preview is turned off along with the popup, because refresh_dress_view turned it on.
    /// </summary>
    void on_exit()
    {
        Debug.Log("on_exit");
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.POPUP_DRESS_SHOP);
        // 프리뷰 매니저 지워버리자
        CSingletonMonobehaviour<CPreviewManager>.Instance.turn_off();
    }

    void on_buy()
    {
        Debug.Log("on_buy");
        // 드레스가 없는 상태..
        CMirotraApiSender.buy_hero_skin(selected_skin_idx, (HeroSkinBuyAck obj) =>
        {
            refresh();
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.destroy_hero(obj.skin.ref_hero_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn(obj.skin.ref_hero_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.refresh_slot_icon(obj.skin.ref_hero_idx);
        });

        // The analytics calls run as soon as the request is sent, without waiting for the
        // callback.
        CAnalyticsManager.v2_use_diamond("dress_shop");
        CAnalyticsManager.v2_use_diamond_dress_shop(selected_skin_idx);
    }

    void on_ok()
    {
        Debug.Log("on_ok");
        // Same follow-up steps as buying: refresh the popup, respawn the hero, refresh buff
        // effects and update the hero icon in the main list.
        CMirotraApiSender.equip_hero_skin(selected_skin_idx, (HeroSkinEquipAck obj) =>
        {
            refresh();
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.destroy_hero(obj.skin.ref_hero_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.spawn(obj.skin.ref_hero_idx);
            CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.refresh_active_buff_skill_effect();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().hero.refresh_slot_icon(obj.skin.ref_hero_idx);
        });
    }

    void on_slot_1()
    {
        // Clicking the hero that is already selected does nothing, so the dress list is not
        // rebuilt for no reason; the other eight slot handlers follow the same pattern.
        if (selected_hero_idx == (int)Ref.CHARAC.NELSON)
            return;
        
        Debug.Log("on_slot_1");
        selected_hero_idx = (int)Ref.CHARAC.NELSON;
        refresh();
    }

    void on_slot_2()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.MIRANA)
            return;

        Debug.Log("on_slot_2");
        selected_hero_idx = (int)Ref.CHARAC.MIRANA;
        refresh();
    }

    void on_slot_3()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.LOTTE)
            return;

        Debug.Log("on_slot_3");
        selected_hero_idx = (int)Ref.CHARAC.LOTTE;
        refresh();
    }

    void on_slot_4()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.SUSAN)
            return;

        Debug.Log("on_slot_4");
        selected_hero_idx = (int)Ref.CHARAC.SUSAN;
        refresh();
    }

    void on_slot_5()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.MIMI)
            return;

        Debug.Log("on_slot_5");
        selected_hero_idx = (int)Ref.CHARAC.MIMI;
        refresh();
    }

    void on_slot_6()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.NASMIRA)
            return;

        Debug.Log("on_slot_6");
        selected_hero_idx = (int)Ref.CHARAC.NASMIRA;
        refresh();
    }

    void on_slot_7()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.ANNE)
            return;

        Debug.Log("on_slot_7");
        selected_hero_idx = (int)Ref.CHARAC.ANNE;
        refresh();
    }

    void on_slot_8()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.BLAIR)
            return;

        Debug.Log("on_slot_8");
        selected_hero_idx = (int)Ref.CHARAC.BLAIR;
        refresh();
    }

    void on_slot_9()
    {
        if (selected_hero_idx == (int)Ref.CHARAC.BLEACHER)
            return;

        Debug.Log("on_slot_9");
        selected_hero_idx = (int)Ref.CHARAC.BLEACHER;
        refresh();
    }

    /// <summary>
    /// Holds the cached parts of one hero button; refresh shows its "select" marker only when
    /// hero_idx equals the given selected index.
    /// </summary>
    [Serializable]
    public class Slot
    {
        public Transform root;
        public UISprite icon;
        public UISprite selected;
        public int hero_idx;

        public Slot(Transform root)
        {
            this.root = root;
            icon = root.Find("img").GetComponent<UISprite>();
            selected = root.Find("select").GetComponent<UISprite>();
        }

        public void initialize(int hero_idx)
        {
            this.hero_idx = hero_idx;
        }

        public void refresh(int character_num)
        {
            selected.gameObject.SetActive(hero_idx == character_num);
        }
    }
}
