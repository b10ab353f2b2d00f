/*
 * Shows the wall slot in the upgrade list: gate icon, level, health, mana, progress through the
 * current block of 20 levels, upgrade cost and health gained per level. refresh reads the wall
 * manager and user data, then picks the active or grey level-up button by can_upgrade. Holding the
 * active button upgrades once on press, then repeatedly from Update until release, a drag start, a
 * refresh that finds no upgrade possible, or disabling. When the bar wraps back to 0, a coroutine
 * shows a short "up" banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CWallSlot : CSlot
{
	public class LevelUp
	{
		public GameObject	root;
		public UILabel 		label_no;
		
		public LevelUp(Transform root)
		{
			this.root		= root.gameObject;
			this.label_no	= root.Find("no").GetComponent<UILabel>();
		}
	}
	
	[System.Serializable]
	public class ButtonLevelUp
	{
		public UIButton root;
		public UILabel	label_money;
		public UILabel	label_line2;
		
		public ButtonLevelUp(Transform root)
		{
			this.root			= root.GetComponent<UIButton>();
			this.label_money	= root.Find("money").GetComponent<UILabel>();
			this.label_line2	= root.Find("line2").GetComponent<UILabel>();
		}
	}
	
	private UISprite			sprite_icon;
	//
	private UILabel				label_info1;
	private UILabel				label_info2;
	private UILabel				label_info3;
	//
	private UISlider			slider_level;
	//
	private LevelUp				custom_up;
	//
	private ButtonLevelUp		custom_b_levelup;
	private ButtonLevelUp		custon_b_levelup_disabled;
	//
	private bool				press_state;
	private float				press_time;

	/// <summary>
	/// Stops the banner coroutine, hides the banner and ends any hold, so nothing keeps running or
	/// repeating while the slot is off.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
		custom_up.root.SetActive(false);
		this.initialize_press_button();
	}

	void Awake()
	{
		this.sprite_icon		= transform.Find("icon").GetComponent<UISprite>();
		//
		this.label_info1		= transform.Find("info1").GetComponent<UILabel>();
		this.label_info2		= transform.Find("info2").GetComponent<UILabel>();
		this.label_info3		= transform.Find("info3").GetComponent<UILabel>();
		this.slider_level		= transform.Find("level").GetComponent<UISlider>();
		//
		this.custom_up			= new LevelUp(transform.Find("up"));
		//
		this.custom_b_levelup	= new ButtonLevelUp(transform.Find ("button"));
		this.custon_b_levelup_disabled	= new ButtonLevelUp(transform.Find("button_gray"));
		
		// Only the active button gets press and drag listeners here. The grey one is given
		// neither.
		UIEventListener
			.Get(this.custom_b_levelup.root.gameObject)
			.onPress = this.on_press;
		UIEventListener
			.Get(this.custom_b_levelup.root.gameObject)
			.onDragStart = this.on_drag_start;
	}

	public override void initialize()
	{
		this.gameObject.SetActive(true);
		this.sprite_icon.spriteName = string.Format("icon_gate_{0}", CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_wall_number());
		//
		Destroy(this.label_info1.GetComponent<UILocalize>());
		Destroy(this.label_info2.GetComponent<UILocalize>());
		Destroy(this.label_info3.GetComponent<UILocalize>());
		this.label_info1.text	= string.Format("Lv.[ffc000]{0}[-]", CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level);
		this.label_info2.text	= CCurrencyConverter.get_currency_into_string(CWall.get_max_health());
		this.label_info3.text	= CCoreSettings.get_wall_mana(CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level).ToString();
		//
		this.slider_level.value = 0.0f;
		//
		this.custom_up.root.SetActive(false);
		//
		this.custom_b_levelup.root.gameObject.SetActive(false);
		this.custon_b_levelup_disabled.root.gameObject.SetActive(false);
	}

	public override void refresh()
	{
		int level = CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level;
		this.label_info1.text	= string.Format("Lv.[ffc000]{0}[-]", level);
		double max = CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_wall_health();
        label_info2.text = CCurrencyConverter.get_currency_into_string(max);
		double mana = CCoreSettings.get_wall_mana(CSingletonMonobehaviour<CDataManager>.Instance.user.wall.level);
		this.label_info3.text	= mana.ToString();
		//
		double required = CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_wall_upgrade_cost();
		this.custom_b_levelup.label_money.text = CCurrencyConverter.get_currency_into_string(required);
		this.custon_b_levelup_disabled.label_money.text= CCurrencyConverter.get_currency_into_string(required);
		//
		double add = CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_wall_health_per_levelup();
		this.custom_b_levelup.label_line2.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot01/button/line2"), CCurrencyConverter.get_currency_into_string(add));
		this.custon_b_levelup_disabled.label_line2.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot01/button_gray/line2"), CCurrencyConverter.get_currency_into_string(add));
		//
		if (CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.can_upgrade())
		{
			this.custom_b_levelup.root.gameObject.SetActive(true);
			this.custon_b_levelup_disabled.root.gameObject.SetActive(false);
		}
		else
		{
			this.custom_b_levelup.root.gameObject.SetActive(false);
			this.custon_b_levelup_disabled.root.gameObject.SetActive(true);
			
			// A hold in progress stops as soon as the wall can no longer be upgraded.
			this.initialize_press_button();
		}
		//
		float wall_lv = 0.0f;
		{
			// The bar shows the position within the current 20-level block, so level 47 gives 7/20
			// = 0.35.
			int r = level % 20;
			
			wall_lv = r / 20.0f;
		}
		float old_value = this.slider_level.value;
		this.slider_level.value = wall_lv;
		//
		if (wall_lv == 0.0f && old_value != 0.0f)
		{
			StopAllCoroutines();
			StartCoroutine(this.routine_custom_up());
		}
	}
	
	/// <summary>
	/// Rechecks can_upgrade on each call, since held repeats reach here every time. The icon is
	/// then set from the wall number read after the upgrade.
	/// </summary>
	private void on_levelup()
	{
		if (CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.can_upgrade())
		{
			CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.upgrade();
			CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.refresh();
			this.refresh();
			//
			this.sprite_icon.spriteName = string.Format("icon_gate_{0}", CSingletonMonobehaviour<CGameManager>.Instance.wall_manager.get_wall_number());
		}
	}
	//
	
	private IEnumerator routine_custom_up()
	{
		this.custom_up.label_no.text = string.Format(Localization.Get("main_list/hero/Scroll view/UIGrid/slot01/up/no"), 2);
		this.custom_up.root.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		this.custom_up.root.SetActive(false);
	}

	private void initialize_press_button()
	{
		this.press_state	= false;
		this.press_time		= 0.0f;
	}

	void Update()
	{
		if (this.press_state)
		{
			this.press_time += Time.deltaTime;
			
			// The first repeat comes 0.2 s after the press. Resetting to 0.15 rather than 0 makes
			// later repeats follow about every 0.05 s, limited by frame time.
			if (this.press_time >= 0.2f)
			{
				this.on_levelup();
				
				this.press_time = 0.15f;
			}
		}
	}

	/// <summary>
	/// A press starts a hold and upgrades at once, and a release ends it; both reset the timer.
	/// </summary>
	private void on_press(GameObject sender, bool state)
	{
		this.press_state = state;
		this.press_time = 0.0f;
		
		if (state)
		{
			this.on_levelup();
		}
	}

	/// <summary>
	/// Starting a drag cancels the hold so that scrolling the list does not keep upgrading.
	/// </summary>
	private void on_drag_start(GameObject sender)
	{
		this.initialize_press_button();
	}
}
