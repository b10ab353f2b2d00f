/*
 * Draws one hero's entry in the team list: hero icon (the skin icon when a skin is equipped),
 * name, colored level, three equipment buttons, and a select/switch/selected action button.
 * set_data must supply the TeamSlot before refresh, the equip refreshes or the first Update, since
 * all of them read ref_data. Taps are routed by method name to handlers that open the character or
 * equip popups or forward to the main list's team panel, and most handlers also clear the hero's
 * new mark. Tutorial components on the buttons are driven every frame from Update and completed on
 * a switch.
 */
using UnityEngine;
using GameServer.Models.userdata;

public class CTeamSlot : CSlot
{
	private UISprite sprite_icon;
	private UISprite icon_new;
	//
	private UILocalize label_position;
	//
	private UILabel label_title1;
	private UILabel label_info1;
	//
	private GameObject button_b_item1;
	private GameObject button_b_item2;
	private GameObject button_b_item3;
	//
	private CTeamSlotItem	equip_weapon;
	private CTeamSlotItem	equip_ammo;
	private CTeamSlotItem	equip_accessory;
	private GameObject		equip_weapon_plus;
	private GameObject		equip_ammo_plus;
	private GameObject		equip_accessory_plus;
	//
	private GameObject button_b_select;
	private GameObject button_b_switch;
	private GameObject button_b_selected;

	/// <summary>
	/// Holds the parts of one equipment button found under its "item" child: the icon sprite, the
	/// "+level" label and the repair marker.
	/// </summary>
	public class CTeamSlotItem
	{
		public Transform	root;
		public UISprite		icon;
		public UILabel		level;
		public UISprite		repair;
		
		public CTeamSlotItem(Transform root)
		{
			this.root	= root;
			this.icon	= root.GetComponent<UISprite>();
			this.level	= root.Find("Label").GetComponent<UILabel>();
			this.repair	= root.Find("icon_repair").GetComponent<UISprite>();
		}

		/// <summary>
		/// The repair marker shows only for a BROKEN item and is hidden when no item was found.
		/// </summary>
		public void refresh_state(Item item)
		{
			if (item == null) {
				repair.gameObject.SetActive(false);
				return;
			}

			bool is_broken = item.state == Item.ITEM_STATE.BROKEN;

			repair.gameObject.SetActive (is_broken);
		}
	}
	
	/// <summary>
	/// Chooses which of the three action buttons refresh_state shows.
	/// </summary>
	public enum State
	{
		Default,
		Switch,
		Selected,
	}

	/// <summary>
	/// Set only through set_data. It holds the hero index and the three equip entries read by every
	/// refresh.
	/// </summary>
	public TeamSlot		ref_data { get; private set; }

	void Awake()
	{
		this.sprite_icon	= transform.Find("icon").GetComponent<UISprite>();
		this.icon_new		= transform.Find("new").GetComponent<UISprite>();
		//
		this.label_position = transform.Find("position/txt").GetComponent<UILocalize>();
		//
		this.label_title1	= transform.Find("title1").GetComponent<UILabel>();
		this.label_info1	= transform.Find("info1").GetComponent<UILabel>();
		//
		this.button_b_item1 = transform.Find("b_item1").gameObject;
		this.button_b_item2 = transform.Find("b_item2").gameObject;
		this.button_b_item3 = transform.Find("b_item3").gameObject;
		//
		equip_weapon	= new CTeamSlotItem(transform.Find("b_item1/item"));
		equip_ammo		= new CTeamSlotItem(transform.Find("b_item2/item"));
		equip_accessory = new CTeamSlotItem(transform.Find("b_item3/item"));
		equip_weapon_plus		= transform.Find ("b_item1/plus").gameObject;
		equip_ammo_plus			= transform.Find ("b_item2/plus").gameObject;
		equip_accessory_plus	= transform.Find ("b_item3/plus").gameObject;
		//
		this.button_b_select  = transform.Find("b_select").gameObject;
		this.button_b_switch  = transform.Find("b_switch").gameObject;
		this.button_b_selected  = transform.Find("b_selected").gameObject;
		//
		CUIManager.add_button_event(this.sprite_icon.gameObject,		this.gameObject, "on_show");
		CUIManager.add_button_event(this.button_b_item1.gameObject,		this.gameObject, "on_item1");
		CUIManager.add_button_event(this.button_b_item2.gameObject,		this.gameObject, "on_item2");
		CUIManager.add_button_event(this.button_b_item3.gameObject,		this.gameObject, "on_item3");

		CUIManager.add_button_event(this.button_b_select.gameObject,	this.gameObject, "on_select");
		CUIManager.add_button_event(this.button_b_switch.gameObject,	this.gameObject, "on_switch");
		CUIManager.add_button_event(this.button_b_selected.gameObject,	this.gameObject, "on_selected");

		// These tutorial helpers are driven from Update, on_switch and show_switch_tutorial.
		tutorial_team_select = this.button_b_select.AddComponent<CTutorialTeam>();
		tutorial_team_switch = this.button_b_switch.AddComponent<CTutorialTeam>();
		tutorial_equip_weapon = this.button_b_item1.AddComponent<CTutorialEquip>();
		tutorial_equip_ammo = this.button_b_item2.AddComponent<CTutorialEquip>();
		tutorial_equip_acc = this.button_b_item3.AddComponent<CTutorialEquip>();
	}

	public void set_data(TeamSlot data)
	{
		this.ref_data = data;
	}

	/// <summary>
	/// Resets the slot to an empty look, with icon, equipment and action buttons hidden and the
	/// title set to "empty". refresh restores them from ref_data.
	/// </summary>
	public override void initialize()
	{
		this.gameObject.SetActive(true);

		this.sprite_icon.spriteName = "";
		this.sprite_icon.gameObject.SetActive(false);

		//
		this.label_title1.text		= "empty";
		this.label_info1.text		= "";
		//
		button_b_item1.gameObject.SetActive(false);
		button_b_item2.gameObject.SetActive(false);
		button_b_item3.gameObject.SetActive(false);
		//
		this.button_b_select.gameObject.SetActive(false);
		this.button_b_switch.gameObject.SetActive(false);
		this.button_b_selected.gameObject.SetActive(false);
		//
		this.icon_new.enabled = false;
	}

	public void initialize_position_text(int slot_num)
	{
		// The key is the fixed path plus "@" and the slot number, so slot 3 ends in
		// "position/txt@3".
		this.label_position.key = string.Format("main_list/team/Scroll view/UIGrid/slot01/position/txt@{0}", slot_num);
	}

	public override void refresh()
	{
		RefHero ref_hero				= CSingletonMonobehaviour<CTableManager>.Instance.hero[ref_data.ref_char_idx];
		int     equipped_hero_skin_idx	= HeroSkinInventory.get_hero_skin_idx(ref_hero.idx);
		
		// A skin index of 0 means no skin is equipped, so the hero's own icon is used.
		if (equipped_hero_skin_idx == 0) {
			this.sprite_icon.spriteName =  ref_hero.icon_name;
		} else {
			RefHeroSkin ref_hero_skin	= RefHeroSkin.find(equipped_hero_skin_idx);
			
			this.sprite_icon.spriteName = ref_hero_skin.icon_name;
		}
		
		this.sprite_icon.gameObject.SetActive(true);
		
		this.label_title1.text = Localization.Get(ref_hero.description_name);
		// The hero must be in the user's hero list. Its level is wrapped in a color tag from
		// get_hero_level_color and closed with "[-]".
		int my_hero_lv = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(x => x.ref_char_idx == ref_data.ref_char_idx).level;
		this.label_info1.text	= string.Format("Lv.[{0}]{1}[-]", CCoreSettings.get_hero_level_color(my_hero_lv), my_hero_lv);
		//
		this.button_b_item1.gameObject.SetActive(true);
		this.button_b_item2.gameObject.SetActive(true);
		this.button_b_item3.gameObject.SetActive(true);
		//
		this.refresh_state(CTeamSlot.State.Default);
		this.refresh_equip_items();
		this.refresh_equip_plus();
	}

	public void refresh_new_icon(bool flag)
	{
		this.icon_new.enabled = flag;
	}

	/// <summary>
	/// If this hero is in the cached new-hero list, removes its first match, refreshes the new-hero
	/// display and hides this slot's new icon. Otherwise it does nothing.
	/// </summary>
	void checked_for_new()
	{
		if (CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Exists(x => x.idx == ref_data.ref_char_idx))
		{
			RefHero new_hero = CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Find(x => x.idx == ref_data.ref_char_idx);
			CSingletonMonobehaviour<CGameManager>.Instance.caching_new_hero.Remove(new_hero);
			CSingletonMonobehaviour<CGameManager>.Instance.refresh_new_hero();
			this.refresh_new_icon(false);
		}
	}

	/// <summary>
	/// Hides all three action buttons, then shows one: select for Default, switch for Switch, and
	/// selected for any other state.
	/// </summary>
	public void refresh_state(State state)
	{
		this.state = state;

		//
		this.button_b_select.gameObject.SetActive(false);
		this.button_b_switch.gameObject.SetActive(false);
		this.button_b_selected.gameObject.SetActive(false);
		//
		if (this.state == State.Default) {
			this.button_b_select.gameObject.SetActive(true);
		} else if (this.state == State.Switch) {
			this.button_b_switch.gameObject.SetActive(true);
		} else {
			this.button_b_selected.gameObject.SetActive(true);
		}
	}

	public void refresh_equip_items()
	{

		// equip_items is read by fixed position: 0 weapon, 1 ammo, 2 accessory. A ref_item_idx of
		// 0 means the slot is empty, and that item display is hidden.
		int item_weapon		= this.ref_data.equip_items[0].ref_item_idx;
		int item_ammo		= this.ref_data.equip_items[1].ref_item_idx;
		int item_accessory	= this.ref_data.equip_items[2].ref_item_idx;
		//
		if (item_weapon != 0) {
			RefItemList ref_item = RefItemList.get_item(item_weapon);
			this.equip_weapon.icon.spriteName = ref_item.icon_name;
			// The owned item is matched by item_idx. Its "+level" label shows only when the item
			// is found and its level is not 0, so level 3 shows "+3".
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == ref_data.equip_items[0].item_idx);
			if (item != null && item.level != 0) {
				this.equip_weapon.level.text = string.Format("+{0}", item.level);
				this.equip_weapon.level.enabled = true;
			} else {
				this.equip_weapon.level.enabled = false;
			}
			this.equip_weapon.refresh_state(item);
			this.equip_weapon.root.gameObject.SetActive(true);
		} else {
			this.equip_weapon.root.gameObject.SetActive(false);
		}
		//
		if (item_ammo != 0) {
			RefItemList ref_item = RefItemList.get_item(item_ammo);
			this.equip_ammo.icon.spriteName = ref_item.icon_name;
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == ref_data.equip_items[1].item_idx);
			if (item != null && item.level != 0) {
				this.equip_ammo.level.text = string.Format("+{0}", item.level);
				this.equip_ammo.level.enabled = true;
			} else {
				this.equip_ammo.level.enabled = false;
			}
				this.equip_ammo.refresh_state(item);
			this.equip_ammo.root.gameObject.SetActive(true);
		} else {
			this.equip_ammo.root.gameObject.SetActive(false);
		}
		//
		if (item_accessory != 0) {
			RefItemList ref_item = RefItemList.get_item(item_accessory);
			this.equip_accessory.icon.spriteName = ref_item.icon_name;
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(x => x.item_idx == ref_data.equip_items[2].item_idx);
			if (item != null && item.level != 0) {
				this.equip_accessory.level.text = string.Format("+{0}", item.level);
				this.equip_accessory.level.enabled = true;
			} else {
				this.equip_accessory.level.enabled = false;
			}
			this.equip_accessory.refresh_state(item);
			this.equip_accessory.root.gameObject.SetActive(true);
		} else {
			this.equip_accessory.root.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A plus marker shows when something could be equipped. For ammo and accessory it appears only
	/// when the slot is empty and exist_any_item_to_equip_v2 finds a candidate. For the weapon the
	/// same check also runs when the equipped weapon has rarity 0; only a weapon of other rarity
	/// hides the marker outright.
	/// </summary>
	public void refresh_equip_plus()
	{
		int item_weapon		= this.ref_data.equip_items[0].ref_item_idx;
		int item_ammo		= this.ref_data.equip_items[1].ref_item_idx;
		int item_accessory	= this.ref_data.equip_items[2].ref_item_idx;

		if (item_weapon != 0 && RefItemList.get_item(item_weapon).rarity != 0) {
			this.equip_weapon_plus.SetActive(false);
		} else {
			bool can_equip = CSingletonMonobehaviour<CDataManager>.Instance.user.items.exist_any_item_to_equip_v2(EQUIP_GROUP.Weapon, this.ref_data);
			this.equip_weapon_plus.SetActive(can_equip);
		}
		//
		if (item_ammo != 0) {
			this.equip_ammo_plus.SetActive(false);
		} else {
			bool can_equip = CSingletonMonobehaviour<CDataManager>.Instance.user.items.exist_any_item_to_equip_v2(EQUIP_GROUP.Ammo, this.ref_data);
			this.equip_ammo_plus.SetActive(can_equip);
		}
		//
		if (item_accessory != 0) {
			this.equip_accessory_plus.SetActive(false);
		} else {
			bool can_equip = CSingletonMonobehaviour<CDataManager>.Instance.user.items.exist_any_item_to_equip_v2(EQUIP_GROUP.Accessory, this.ref_data);
			this.equip_accessory_plus.SetActive(can_equip);
		}
	}

	private void on_show()
	{
		// Opens the character popup with this hero's reference row, then clears the new mark.
		CPopupCharacter.show(CSingletonMonobehaviour<CTableManager>.Instance.hero[ref_data.ref_char_idx]);
		this.checked_for_new();
	}

	private void on_item1()
	{
		CPopupEquip.show(this, EQUIP_GROUP.Weapon);
		this.checked_for_new();
	}

	private void on_item2()
	{
		CPopupEquip.show(this, EQUIP_GROUP.Ammo);
		this.checked_for_new();
	}

	private void on_item3()
	{
		CPopupEquip.show(this, EQUIP_GROUP.Accessory);
		this.checked_for_new();
	}

	private void on_select()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.on_select_slot(this.ref_data);
		this.checked_for_new();
	}

	/// <summary>
	/// Forwards the switch to the team panel and completes both team tutorials, select and switch
	/// alike.
	/// </summary>
	private void on_switch()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.on_switch_slot(this.ref_data);
		tutorial_team_select.complete ();
		tutorial_team_switch.complete ();
	}

	/// <summary>
	/// Tells the team panel the selected slot was tapped. Unlike the other handlers, it does not
	/// clear the new mark.
	/// </summary>
	private void on_selected()
	{
		CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().team.on_selected_slot();
	}

	private State state;
	private CTutorialTeam tutorial_team_select;
	private CTutorialTeam tutorial_team_switch;
	private CTutorialEquip tutorial_equip_weapon;
	private CTutorialEquip tutorial_equip_ammo;
	private CTutorialEquip tutorial_equip_acc;
	/// <summary>
	/// Runs every frame and reads ref_data.ref_char_idx, so ref_data must be set while the slot is
	/// active. Each equip tutorial is passed its equipment group and the hero index.
	/// </summary>
	private void Update(){
		tutorial_equip_weapon.show(EQUIP_GROUP.Weapon, ref_data.ref_char_idx);
		tutorial_equip_ammo.show(EQUIP_GROUP.Ammo, ref_data.ref_char_idx);
		tutorial_equip_acc.show(EQUIP_GROUP.Accessory, ref_data.ref_char_idx);
	}

	public void show_switch_tutorial()
	{
		// Uses the tutorial on whichever button is on: select when the select button is active,
		// else switch.
		if (button_b_select.activeSelf) {
			tutorial_team_select.show ();
		} else {
			tutorial_team_switch.show ();
		}
	}
}
