/*
 * Builds the 2D NGUI interface and gives it lookup, show and hide by UI_STATE. create_ui
 * instantiates the UI_2D prefab from Resources and attaches this manager. initialize finds each
 * named panel under Anchor_center, adds its script component, and registers the panel by state
 * and, when typed, by component type. Panels then start hidden. The class also provides
 * aspect-ratio scaling, mapping of world points onto the UI camera, NGUI button wiring, and a
 * temporary change of the UIRoot resolution that can be restored.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUIManager : CSingletonMonobehaviour<CUIManager>
{
    //Properties
    public Camera gui_camera { get; private set; }
    /// <summary>
    /// Set by show; hide resets it to NONE only when the hidden state is the latest one.
    /// </summary>
    public UI_STATE latest_opened_ui { get; set; }

    //Fields
    private Dictionary<UI_STATE, GameObject> ui_states;

    /// <summary>
    /// The Anchor_center child; every panel lookup is relative to it.
    /// </summary>
    private Transform root;

    /// <summary>
    /// Maps a component type to its panel, only for panels registered through the generic
    /// add_object.
    /// </summary>
    private Dictionary<System.Type, GameObject> ui_states_by_type;

    /// <summary>
    /// Saved by change_resolution and written back by restore_resolution.
    /// </summary>
    private int prev_ngui_width;
	private int prev_ngui_height;

    //Static Methods
    /// UI 생성 함수
    public static void create_ui()
    {
        // Builds the UI from the prefab; the as cast yields null if the loaded asset is not a
        // GameObject. initialize runs before the other components are added.
        Debug.Log("CUIManager - create_ui");

        GameObject go = Object.Instantiate(Resources.Load("Export/UI_2D")) as GameObject;

        CUIManager ui_manager = go.AddComponent<CUIManager>();
        ui_manager.initialize();
        go.AddComponent<CUIResizer>();
        go.AddComponent<CAndroidGameExitManager>().initialize();
    }

    //Methods
    private void resize()
    {
        // Sets the orthographic size to the ratio from get_resize_ratio.
        gui_camera.orthographicSize = get_resize_ratio();
    }
    /// <summary>
    /// Scales height/width by 33.75 and clamps the result to 60..67. Example: 1080x1920 gives
    /// 1.778*33.75=60; 1125x2436 gives about 73.1, clamped to 67.
    /// </summary>
    public float get_3dcamera_ratio()
    {
        float cur_ratio = (float)Screen.height / (float)Screen.width;
        float normal_ratio = 33.75f;
        float ret_ratio = Mathf.Clamp(cur_ratio * normal_ratio, 60f, 67f);
        return ret_ratio;
    }
    /// <summary>
    /// Returns 1 unless the screen is taller than 16:9 (height/width). Example: 1125x2436 gives
    /// 2.165/1.778, about 1.218.
    /// </summary>
    public float get_resize_ratio()
    {
        float ret_ratio = 1f;
        float normal_ratio = 16f / 9f;
        float cur_ratio = (float)Screen.height / (float)Screen.width;
        if (normal_ratio < cur_ratio)
        {
            ret_ratio = cur_ratio / normal_ratio;
        }
        return ret_ratio;
    }
    /// <summary>
    /// Each state and each component type may be registered once, because Dictionary.Add throws on
    /// a duplicate key. hide_all runs last so that every panel but MAIN_DAY starts inactive.
    /// </summary>
    public void initialize()
    {
        ui_states = new Dictionary<UI_STATE, GameObject>();
        ui_states_by_type = new Dictionary<System.Type, GameObject>();

        root = transform.Find("Anchor_center");
        gui_camera = transform.Find("Camera").GetComponent<Camera>();

        add_object<CTouch>(UI_STATE.TOUCH, "touch");
        add_object<CMain>(UI_STATE.MAIN, "main");
        add_object<CMainDay>(UI_STATE.MAIN_DAY, "main_day");
        add_object<CMainList>(UI_STATE.MAIN_LIST, "main_list");
        add_object<CMainButton>(UI_STATE.MAIN_BUTTON, "main_button");
        add_object<CMenuButton>(UI_STATE.MENU_BUTTON, "menu_button");

        add_object<CPopupSkilltree>(UI_STATE.POPUP_SKILLTREE, "popup_skilltree");
        add_object<CPopupEquip>(UI_STATE.POPUP_EQUIP, "popup_equip");
        add_object<CPopupEquipInfo>(UI_STATE.POPUP_EQUIP_INFO, "popup_equip_info");
        add_object<CPopupOption>(UI_STATE.POPUP_OPTION, "popup_option");
        add_object<CPopupLanguage>(UI_STATE.POPUP_LANGUAGE, "popup_language");

        add_object<CMessageBoxOneButton>(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON, "popup_onebutton");
        add_object<CMessageBoxTwoButton>(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON, "popup_twobutton");
        add_object<CMessageBoxTwoButtonBuy>(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY, "popup_twobutton_buy");
        add_object<CMessageBoxTwoButtonInfo>(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO, "popup_twobutton_info");
        add_object<CMessageBoxThreeButton>(UI_STATE.POPUP_MESSAGEBOX_THREEBUTTON, "popup_threebutton");

        add_object<CPopupFacebook>(UI_STATE.POPUP_FACEBOOK, "popup_facebook");
        add_object<CPopupReward>(UI_STATE.POPUP_REWARD, "popup_reward");
        add_object<CPopupAchievement>(UI_STATE.POPUP_ACHIEVEMENT, "popup_achievement");
        add_object<CNetLoading>(UI_STATE.NET_LOADING, "loading");
        add_object<CPopupDroneBox>(UI_STATE.POPUP_DRONE_BOX, "popup_ad");
        add_object<CPopupRank>(UI_STATE.POPUP_RANK, "popup_rank");

        add_object<CPopupExpedition>(UI_STATE.POPUP_EXPEDITION, "popup_expedition");
        add_object<CPopupExpeditionStart>(UI_STATE.POPUP_EXPEDITION_START, "popup_expedition_start");
        add_object<CPopupExpeditionRank>(UI_STATE.POPUP_EXPEDITION_RANK, "popup_expedition_rank");
        add_object<CPopupExpeditionPrize>(UI_STATE.POPUP_EXPEDITION_PRIZE, "popup_expedition_prize");

        add_object<CPopupDailyGift>(UI_STATE.POPUP_DAILYGIFT, "popup_dailygift");

        add_object<CPopupCharacter>(UI_STATE.POPUP_CHARACTER, "popup_character");

        add_object<CPopupSurvival>(UI_STATE.POPUP_SURVIVAL, "popup_survival");

        add_object<CSurvivalMenuButton>(UI_STATE.SURVIVAL_MENU_BUTTON, "menu_survival");

        // Registered without a component, so get_component cannot reach this panel.
        add_object(UI_STATE.MAIN_SURVIVAL, "main_survival");

        add_object<CTutorialPointer>(UI_STATE.TUTORIAL_POINTER, "tutorial");

        add_object<CPopupFlag>(UI_STATE.POPUP_FLAG, "popup_flag");
        add_object<CPopupRate>(UI_STATE.POPUP_RATE, "popup_rate");

        add_object<CPopupDressShop>(UI_STATE.POPUP_DRESS_SHOP, "popup_dressshop");
        add_object<CPopupMoney>(UI_STATE.POPUP_MONEY, "popup_money");
        add_object<CPopupTimeMachine>(UI_STATE.POPUP_TIMEMACHINE, "popup_time");
        add_object<CPopupExit>(UI_STATE.POPUP_EXIT, "popup_exit");
        add_object<CPopupGift>(UI_STATE.POPUP_GIFT, "popup_gift");
        hide_all();
    }
    private void add_object(UI_STATE state, string ui_name)
    {
        GameObject ui_object = find(ui_name);
        ui_states.Add(state, ui_object);
    }
    /// <summary>
    /// The component added here is what get_component later returns; a second panel with the same T
    /// would throw in ui_states_by_type.Add.
    /// </summary>
    private void add_object<T>(UI_STATE state, string ui_name) where T : Component
    {
        GameObject ui_object = find(ui_name);

        // add component
        ui_object = ui_object.AddComponent<T>().gameObject;

        ui_states.Add(state, ui_object);
        ui_states_by_type.Add(typeof(T), ui_object);
    }
    /// <summary>
    /// When the child is missing, the assertion reports the name and the next line throws a
    /// NullReferenceException.
    /// </summary>
    private GameObject find(string name)
    {
        Transform child = root.Find(name);
        Debug.Assert(child != null, "UI GameObject \"" + name + "\" was not found.");

        return child.gameObject;
    }
    private bool is_exist(UI_STATE state)
    {
        return ui_states.ContainsKey(state);
    }

    /// <summary>
    /// Unknown states are ignored; a panel that is already active keeps latest_opened_ui unchanged.
    /// </summary>
    public void show(UI_STATE state)
    {
        if (!is_exist(state) == true)
        {
            return;
        }

        if (ui_states[state].activeSelf == true)
        {
            return;
        }

        ui_states[state].SetActive(true);
        latest_opened_ui = state;
    }
    /// <summary>
    /// Deactivates even an inactive panel; unknown states are ignored.
    /// </summary>
    public void hide(UI_STATE state)
    {
        if (!is_exist(state) == true)
        {
            return;
        }

        ui_states[state].SetActive(false);
        if (latest_opened_ui == state)
        {
            latest_opened_ui = UI_STATE.NONE;
        }
    }
    /// <summary>
    /// MAIN_DAY keeps its current state. hide changes only latest_opened_ui and not the dictionary,
    /// so enumerating while hiding is allowed.
    /// </summary>
    public void hide_all()
    {
        foreach (KeyValuePair<UI_STATE, GameObject> pair in ui_states)
        {
            if (pair.Key == UI_STATE.MAIN_DAY)
            {
                continue;
            }

            hide(pair.Key);
        }
    }
    /// <summary>
    /// Returns null for a state that was never registered.
    /// </summary>
    public GameObject get_object(UI_STATE state)
    {
        if (!is_exist(state) == true)
        {
            return null;
        }

        return ui_states[state];
    }
    /// <summary>
    /// Returns null for a type not registered through the generic add_object; otherwise it reads
    /// the component from the stored panel.
    /// </summary>
    public T get_component<T>() where T : Component
    {
        if (ui_states_by_type.ContainsKey(typeof(T)) == false)
        {
            return default(T);
        }

        return ui_states_by_type[typeof(T)].GetComponent<T>();
    }

    /// <summary>
    /// Appends a slash after each segment, e.g. {"a","b"} gives "a/b/"; an empty array gives an
    /// empty string.
    /// </summary>
    private string make_error_log(string[] path)
    {
        string error_log = string.Empty;

        foreach (string str in path)
        {
            error_log += string.Format("{0}/", str);
        }

        return error_log;
    }

    /// <summary>
    /// Adds the button event to "UIButtonMessage" using the "trigger" parameter as the event occurrence condition.
    /// </summary>
    /// <param name='obj'>
    /// Target object.
    /// </param>
    /// <param name='target'>
    /// Callee object.
    /// </param>
    /// <param name='function_name'>
    /// Function name.
    /// </param>
    /// <param name='trigger'>
    /// Trigger.
    /// </param>
    public static void add_button_event(GameObject obj, GameObject target, string function_name)
    {
        CUIManager.add_button_event(obj, target, function_name, UIButtonMessage.Trigger.OnClick);
    }
    public static void add_button_event(GameObject obj, GameObject target, string function_name, UIButtonMessage.Trigger trigger)
    {
        if (obj == null)
        {
            return;
        }
        // Each call adds a new component, so wiring the same object twice makes it send two
        // messages.
        UIButtonMessage message = obj.AddComponent<UIButtonMessage>();

        message.target = target;
        message.functionName = function_name;
        message.trigger = trigger;
    }
    /// <summary>
    /// Adds the button event to "UIEventTrigger.onClick".
    /// </summary>
    /// <param name='obj'>
    /// Target object.
    /// </param>
    /// <param name='event_delegate'>
    /// Event delegate.
    /// </param>
    public static void add_button_event(GameObject obj, EventDelegate event_delegate)
    {
        if (obj == null)
        {
            return;
        }

        // As above, each call adds its own UIEventTrigger.
        UIEventTrigger message = obj.AddComponent<UIEventTrigger>();
        message.onClick.Add(event_delegate);
    }

    /// <summary>
    /// Same check as is_exist, exposed publicly.
    /// </summary>
    public bool has_created(UI_STATE state)
    {
        return ui_states.ContainsKey(state);
    }

    /// <summary>
    /// Keeps the point at least 50 pixels from the left and top screen edges; the right and bottom
    /// edges are not clamped. Example: on a 1080-wide screen the viewport x is held at 50/1080,
    /// about 0.046, or more.
    /// </summary>
    public Vector3 world_to_ngui_point(Vector3 position)
    {
        // World space to Camera viewport points
        Vector3 screen_point = Camera.main.WorldToViewportPoint(position);

        // restricting to camera (for default Z position) & UI (position) boundaries
        float ui_offset = 50;
        float left_boundary = 1f / Screen.width * ui_offset;
        float bottom_boundary = 1f / Screen.height * ui_offset;
        screen_point.x = Mathf.Max(left_boundary, screen_point.x);
        screen_point.y = Mathf.Min(1 - bottom_boundary, screen_point.y);

        // Camera viewport points to gui world space
        Vector3 gui_point_in_world = gui_camera.ViewportToWorldPoint(screen_point);

        // if use as NGUI anchor-unit, reset z
        gui_point_in_world.z = 0;

        return gui_point_in_world;
    }

    /// <summary>
    /// Only one level of undo is kept: a second call overwrites the saved size, so restore returns
    /// to the size before the latest change.
    /// </summary>
    public void change_resolution(int width, int height)
    {
        Debug.Log("change_resolution : " + width + ", " + height);

        UIRoot ui_root = this.GetComponent<UIRoot>();

        this.prev_ngui_width = ui_root.manualWidth;
        this.prev_ngui_height = ui_root.manualHeight;

        ui_root.manualWidth = width;
        ui_root.manualHeight = height;
    }
    public void restore_resolution()
    {
        UIRoot ui_root = this.GetComponent<UIRoot>();

        ui_root.manualWidth = prev_ngui_width;
        ui_root.manualHeight = prev_ngui_height;
    }
    /// <summary>
    /// Removes the audio listener and audio source from the UI camera.
    /// </summary>
    public void remove_audiolistener()
    {
        Destroy(gui_camera.GetComponent<AudioListener>());
        Destroy(gui_camera.GetComponent<AudioSource>());
    }

    /// <summary>
    /// Sets the label to the localized text for the key.
    /// </summary>
    public static void set_localize(UILabel label, string key)
    {
        string translated_str = Localization.Get(key);
        label.text = translated_str;
    }

    /// <summary>
    /// Shows the object only when the point is inside the open 0..1 viewport and in front of the
    /// main camera, a check skipped for orthographic cameras; otherwise the object is deactivated.
    /// A visible point is mapped through the UI camera into the parent's local space, with z set to
    /// 0.
    /// </summary>
    public void set_position_on_screen(GameObject ui_obj, Vector3 obj_pos)
    {
        Vector3 camWorldToViewport = Camera.main.WorldToViewportPoint(obj_pos);
        bool isVisible = (Camera.main.orthographic || camWorldToViewport.z > 0) && (camWorldToViewport.x > 0 && camWorldToViewport.x < 1 && camWorldToViewport.y > 0 && camWorldToViewport.y < 1);

        ui_obj.SetActive(isVisible);

        if (isVisible)
        {
            camWorldToViewport = gui_camera.ViewportToWorldPoint(camWorldToViewport);
            camWorldToViewport = ui_obj.transform.parent.InverseTransformPoint(camWorldToViewport);
            camWorldToViewport.z = 0;
            ui_obj.transform.localPosition = camWorldToViewport;
        }
    }
}
