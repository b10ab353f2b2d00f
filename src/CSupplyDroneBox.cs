/*
 * Drives a supply box that sits under a parent object until it is dropped. It then falls under
 * physics and vanishes near the ground, handing its reward data to CMain.show_item_up. Awake
 * stores the starting local pose and parent so that initialize can reattach and reset the box for
 * reuse. drop_drone_box releases the box, Update watches its height, and hide_drone_box runs the
 * reward display. Clicks on the box are passed to CDroneManager.open_dronebox only when none of
 * the listed UI screens is open and the box has not been dropped yet.
 */
using GameServer.Models.Account;
using UnityEngine;

public class CSupplyDroneBox : MonoBehaviour
{
    #region private_field

    /// <summary>
    /// Local pose and parent captured in Awake; initialize puts the box back to exactly this state.
    /// </summary>
    Vector3 orign_local_pos;
    Vector3 orign_local_rot;
    Transform my_parent;
    MeshRenderer box_mesh;
    Rigidbody rigid_body;

    /// <summary>
    /// is_touch is set once the box is dropped and blocks both further drops and clicks; is_landing
    /// makes the ground check fire only once per drop.
    /// </summary>
    bool is_touch;
    bool is_landing;

    TakeDroneBoxAck data;

    #endregion

    private void Awake()
    {
        orign_local_pos = transform.localPosition;
        orign_local_rot = transform.localEulerAngles;
        my_parent = transform.parent;
        box_mesh = GetComponent<MeshRenderer>();
        rigid_body = GetComponent<Rigidbody>();

        is_touch = false;
        is_landing = false;
    }

    private void Update()
    {
        // After landing nothing else happens until initialize clears is_landing.
        if (is_landing)
            return;

        // Uses world height, so the box is hidden once its y reaches 1 or lower. The check also
        // runs while the box is still attached to its parent.
        if (transform.position.y <= 1f)
        {
            is_landing = true;
            hide_drone_box();
        }
    }

    /// <summary>
    /// Reattaches to the stored parent and sets the Rigidbody kinematic before restoring the pose,
    /// so physics cannot move the box while it is reset.
    /// </summary>
    public void initialize()
    {
        transform.parent = my_parent;
        rigid_body.isKinematic = true;
        transform.localPosition = orign_local_pos;
        transform.localEulerAngles = orign_local_rot;

        is_touch = false;
        is_landing = false;

        box_mesh.enabled = true;
    }

    /// <summary>
    /// A second call while is_touch is set is ignored, so the data from the first drop is kept.
    /// </summary>
    public void drop_drone_box(TakeDroneBoxAck data)
    {
        if (is_touch)
            return;

        is_touch = true;

        // Detaching from the parent and turning off kinematic lets gravity pull the box down from
        // its world position.
        transform.parent = null;
        rigid_body.isKinematic = false;

        this.data = data;
    }

    /// <summary>
    /// Only the mesh is hidden; the object stays active and the reward effect starts at the box's
    /// current position.
    /// </summary>
    public void hide_drone_box()
    {
        box_mesh.enabled = false;

        StartCoroutine(CMain.show_item_up(data, transform.position));
    }

    private void OnMouseDown()
    {
        // Any one of these screens being active swallows the click, so the box cannot be opened
        // while another screen is showing or a network load is running.
        if (CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.MAIN_DAY).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_SKILLTREE).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EQUIP).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EQUIP_INFO).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_OPTION).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_LANGUAGE).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_ONEBUTTON).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_BUY).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_TWOBUTTON_INFO).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MESSAGEBOX_THREEBUTTON).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_REWARD).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_ACHIEVEMENT).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_FACEBOOK).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EXPEDITION).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EXPEDITION_START).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EXPEDITION_RANK).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_EXPEDITION_PRIZE).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_RANK).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_DRONE_BOX).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_DAILYGIFT).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_CHARACTER).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_SURVIVAL).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_FLAG).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_RATE).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_DRESS_SHOP).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.POPUP_MONEY).activeSelf ||
            CSingletonMonobehaviour<CUIManager>.Instance.get_object(UI_STATE.NET_LOADING).activeSelf)
            return;

        if (is_touch) return;

        CSingletonMonobehaviour<CDroneManager>.Instance.open_dronebox();
    }
}
