/*
 * Drives the skill tree popup for one character: an active-skill panel, three groups of seven
 * passive-skill nodes, and a detail panel for the selected node. Awake wires both panels from the
 * "character" child and maps fixed skill indices to CSkillTree components under skill1, skill2 and
 * skill3. set_data must supply a Character before refresh or show run, because both read ref_data
 * without a null check. refresh resets the nodes, unlocks learned passives with their levels and
 * flags affordable unlearned ones. It then reselects a node so the detail panel follows. The
 * upgrade buttons send open or upgrade requests and refresh the whole popup when the server
 * answers.
 */
using UnityEngine;
using System.Collections.Generic;

using GameServer.Models;
using GameServer.Models.userdata;


public class CPopupSkilltree : MonoBehaviour
{
	/// <summary>
	/// Wraps the active-skill panel. Its constructor looks up child widgets by fixed names, so if a
	/// child is renamed in the prefab, Find returns null and the following GetComponent call
	/// throws.
	/// </summary>
	public class MainSkill
	{
		public UISprite sprite_icon;
		public UILabel label_title1;
		public UILabel label_title2;
		public UILabel label_title3;
		public UILabel label_txt2;


		// 스킬 업그레이드 버튼
		public UIButton upgrade_button;
		public UILabel upgrade_button_cost;
		public UILabel upgrade_button_line1;
		public UILabel upgrade_button_line2;

		public UIButton upgrade_button_disabled;
		public UILabel upgrade_button_disabled_cost;
		public UILabel upgrade_button_disabled_line1;
		public UILabel upgrade_button_disabled_line2;

		public MainSkill( Transform root )
		{
			sprite_icon = root.Find( "icon" ).GetComponent< UISprite >();
			label_title1 = root.Find( "title1" ).GetComponent< UILabel >();
			label_title2 = root.Find( "title2" ).GetComponent< UILabel >();
			label_title3 = root.Find( "title3" ).GetComponent< UILabel >();
			label_txt2 = root.Find( "txt2" ).GetComponent< UILabel >();

			upgrade_button = root.Find( "b_levelup" ).GetComponent< UIButton >();
			upgrade_button_cost = upgrade_button.transform.Find( "money" ).GetComponent< UILabel >();
			upgrade_button_line1 = upgrade_button.transform.Find( "line1" ).GetComponent< UILabel >();
			upgrade_button_line2 = upgrade_button.transform.Find( "line2" ).GetComponent< UILabel >();

			upgrade_button_disabled = root.Find( "b_levelup_gray" ).GetComponent< UIButton >();
			upgrade_button_disabled_cost = upgrade_button_disabled.transform.Find( "money" ).GetComponent< UILabel >();
			upgrade_button_disabled_line1 = upgrade_button_disabled.transform.Find( "line1" ).GetComponent< UILabel >();
			upgrade_button_disabled_line2 = upgrade_button_disabled.transform.Find( "line2" ).GetComponent< UILabel >();

			// Only the enabled button is routed, by method name, to on_active_skill_upgrade. The
			// popup is reached through the UI manager rather than passed in, and this constructor
			// runs during the popup's own Awake, so that lookup must already work at that point.
			CUIManager.add_button_event( upgrade_button.gameObject, CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().gameObject, "on_active_skill_upgrade" );
		}
		// UI 데이터 최신화
		public void refresh( int char_idx, int skill_idx )
		{
			// The skill must already be in the user's inventory, because skill_data is used
			// without a null check. The current and next values both come from get_skill_value,
			// and the description shows the current value times 100: 0.15 becomes 15.
			RefSkillList ref_skill = RefSkillList.get_skill( skill_idx );
			Skill skill_data = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, skill_idx );
			float curr_value = CCoreSettings.get_skill_value( skill_data.buff_value, skill_data.level );
			float next_value = CCoreSettings.get_skill_value( skill_data.buff_value, skill_data.level + 1 );

			sprite_icon.spriteName = ref_skill.icon_name;
			label_title1.text = Localization.Get( ref_skill.description_name );
			label_title3.text = string.Format( Localization.Get( ref_skill.description_text ), ( curr_value * 100f ) );
			label_txt2.text = string.Format( "{0}", skill_data.level );

			int cost_idx = RefSkillGrowthType.find( ref_skill.growth_type ).upgrade_cost;
			int lv = skill_data.level;

			// At the growth cap both buttons are hidden, and no cost is computed or shown. The
			// test is an exact match, so a level above growth_max_lv goes on to the cost path.
			if ( ref_skill.growth_max_lv == lv )
			{
				upgrade_button.gameObject.SetActive( false );
				upgrade_button_disabled.gameObject.SetActive( false );
				return;
			}

			// Here the cost also takes skill_type; the passive panel prices upgrades from cost_idx
			// and level only.
			int cost = CCoreSettings.get_skill_upgrade_cost( ref_skill.skill_type, cost_idx, lv );

			// Exactly one button is shown. The enabled one appears when the account's skill points
			// cover the cost, and an equal amount counts as enough. Otherwise the gray one
			// appears. Both carry the same cost and gain text.
			if ( cost <= CSingletonMonobehaviour< CDataManager >.Instance.user.account.skill_point )
			{
				upgrade_button_cost.text = string.Format( "{0}", CMirotraUtility.convert_to_comma( cost ) );
				// The gain is next minus current value in percent, rounded by f0: going from 0.10
				// to 0.12 shows "+2%".
				upgrade_button_line2.text = string.Format( "+{0:f0}%", ( next_value - curr_value ) * 100f );

				upgrade_button.gameObject.SetActive( true );
				upgrade_button_disabled.gameObject.SetActive( false );
			}
			else
			{
				upgrade_button_disabled_cost.text = string.Format( "{0}", CMirotraUtility.convert_to_comma( cost ) );
				upgrade_button_disabled_line2.text = string.Format( "+{0:f0}%", ( next_value - curr_value ) * 100f );

				upgrade_button.gameObject.SetActive( false );
				upgrade_button_disabled.gameObject.SetActive( true );
			}
			
		}
	}

	/// <summary>
	/// Wraps the detail panel for the selected passive node. It shares the "character" root with
	/// MainSkill but reads the children under info/ and upgrade/.
	/// </summary>
	public class SelectSkillInfo
	{
		private UISprite icon;
		private UILabel title;
		private UILabel txt1;
		private UILabel txt2;

		private UIButton upgrade_button;
		private UILabel upgrade_button_money;
		private UILabel upgrade_button_txt;
		
		private UIButton upgrade_button_disabled;
		private UILabel upgrade_button_disabled_money;
		private UILabel upgrade_button_disabled_txt;

		private UILabel next_title;
		private UILabel next_txt2;

		public SelectSkillInfo( Transform root )
		{
			icon = root.Find( "info/image" ).GetComponent< UISprite >();
			title = root.Find( "info/title" ).GetComponent< UILabel >();
			txt1 = root.Find( "info/txt1" ).GetComponent< UILabel >();
			txt2 = root.Find( "info/txt2" ).GetComponent< UILabel >();

			upgrade_button = root.Find( "upgrade/b_skillpoint" ).GetComponent< UIButton >();
			upgrade_button_money = root.Find( "upgrade/b_skillpoint/money" ).GetComponent< UILabel >();
			upgrade_button_txt = root.Find( "upgrade/b_skillpoint/txt" ).GetComponent< UILabel >();
			
			upgrade_button_disabled = root.Find( "upgrade/b_skillpoint_gray" ).GetComponent< UIButton >();
			upgrade_button_disabled_money = root.Find( "upgrade/b_skillpoint_gray/money" ).GetComponent< UILabel >();
			upgrade_button_disabled_txt = root.Find( "upgrade/b_skillpoint_gray/txt" ).GetComponent< UILabel >();

			next_title = root.Find( "upgrade/title" ).GetComponent< UILabel >();
			next_txt2 = root.Find( "upgrade/txt2" ).GetComponent< UILabel >();

			// Only the enabled button is routed, to on_passive_skill_upgrade, which acts on the
			// popup's current selection rather than on a skill index stored here.
			CUIManager.add_button_event( upgrade_button.gameObject, CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().gameObject, "on_passive_skill_upgrade" );
		}
		public void refresh( int char_idx, int skill_idx )
		{
			RefSkillList ref_skill = RefSkillList.get_skill( skill_idx );
			// skill_data is null while the character has not learned this skill. In that case the
			// panel shows level 0 and the prerequisites instead of a next-level preview.
			Skill skill_data = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, skill_idx );

			icon.spriteName = ref_skill.icon_name;
			title.text = Localization.Get( ref_skill.description_name );

			// is_percent marks skills with no range and no accuracy as percentage skills, whose values
			// are multiplied by 100 for display. Other values are shown as they are.
			bool is_percent = ref_skill.range == 0f && ref_skill.accuracy == 0f ? true : false;

			Debug.Log( string.Format( "{0} = range: {1}, accuracy: {2}", is_percent, ref_skill.range, ref_skill.accuracy ) );
			if ( skill_data == null )
			{
				// With nothing learned, the shown value is the skill's base buff value, multiplied
				// by 100 when is_percent is set.
				float base_value = CCoreSettings.get_buff_value_by_skill_idx( skill_idx );
				txt1.text = string.Format( "Lv.{0}", 0 );
				txt2.text = string.Format( Localization.Get( ref_skill.description_text ), is_percent ? base_value * 100f : base_value );

				next_title.text = Localization.Get( "popup_skilltree/character/upgrade/title@2" );

				// The prerequisite text is built as label colour markup. A prerequisite counts as
				// met when it is found in the user's inventory at level 3 or higher, and a met one
				// gets the [00FF21FF] colour tag. Any unmet one clears this flag, which gates the
				// enabled button.
				bool is_require_require_skill_ok = true;
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Length = 0;
				// A precede index of 0 means no prerequisite, and its line is left out.
				if ( ref_skill.precede_skill_1 != 0 )
				{
					Skill require_skill = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, ref_skill.precede_skill_1 );

					if ( require_skill != null && 3 <= require_skill.level )
					{
						sb.Append( "[00FF21FF]" );
					}
					else
					{
						is_require_require_skill_ok = false;
					}

					sb.Append( Localization.Get( RefSkillList.get_skill( ref_skill.precede_skill_1 ).description_name ) ).Append( " Lv.3" );
					// Closes the colour of a met first line, so the second line keeps its own.
					if ( require_skill != null && 3 <= require_skill.level )
						sb.Append( "[-]" );
				}
				if ( ref_skill.precede_skill_2 != 0 )
				{
					// The second prerequisite always starts with a line break, even when no first
					// line was written.
					sb.Append( "\n" );

					Skill require_skill = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, ref_skill.precede_skill_2 );

					if ( require_skill != null && 3 <= require_skill.level )
					{
						sb.Append( "[00FF21FF]" );
					}
					else
					{
						is_require_require_skill_ok = false;
					}
					sb.Append( Localization.Get( RefSkillList.get_skill( ref_skill.precede_skill_2 ).description_name ) ).Append( " Lv.3" );
				}
				next_txt2.text = sb.ToString(); 

				int cost_idx = RefSkillGrowthType.find( ref_skill.growth_type ).upgrade_cost;
				// Opening a skill is priced at level 0. For example, 100 skill points against a
				// cost of 120 shows the gray button even when both prerequisites are met.
				int cost = CCoreSettings.get_skill_upgrade_cost( cost_idx, 0 );

				// Both conditions must hold for the enabled button; if either fails, the gray
				// button shows the same cost.
				if ( cost <= CSingletonMonobehaviour< CDataManager >.Instance.user.account.skill_point && is_require_require_skill_ok )
				{
					upgrade_button_money.text = CMirotraUtility.convert_to_comma( cost );
					upgrade_button_txt.text = Localization.Get( "popup_skilltree/character/upgrade/b_skillpoint/txt@1" );

					upgrade_button.gameObject.SetActive( true );
					upgrade_button_disabled.gameObject.SetActive( false );
				}
				else
				{
					upgrade_button_disabled_money.text = CMirotraUtility.convert_to_comma( cost );
					upgrade_button_disabled_txt.text = Localization.Get( "popup_skilltree/character/upgrade/b_skillpoint_gray/txt@1" );

					upgrade_button.gameObject.SetActive( false );
					upgrade_button_disabled.gameObject.SetActive( true );
				}
				return;
			}

			{
				// For a learned skill, the upgrade section previews the next level's description
				// beside the current one, with the same percent scaling.
				float curr_value = CCoreSettings.get_skill_value( skill_data.buff_value, skill_data.level );
				float next_value = CCoreSettings.get_skill_value( skill_data.buff_value, skill_data.level + 1 );

				txt1.text = string.Format( "Lv.{0}", skill_data.level );
				txt2.text = string.Format( Localization.Get( ref_skill.description_text ), is_percent ? curr_value * 100f : curr_value );

				next_title.text = Localization.Get( "popup_skilltree/character/upgrade/title@1" );
				next_txt2.text = string.Format( Localization.Get( ref_skill.description_text ), is_percent ? next_value * 100f : next_value );
				
				int cost_idx = RefSkillGrowthType.find( ref_skill.growth_type ).upgrade_cost;
				int lv = skill_data.level;

				// The next-level preview is already written when this cap check hides both
				// buttons, so it stays visible at max level.
				if ( ref_skill.growth_max_lv == lv )
				{
					upgrade_button.gameObject.SetActive( false );
					upgrade_button_disabled.gameObject.SetActive( false );
					return;
				}

				// Priced from cost_idx and the current level only; skill_type is not passed here.
				int cost = CCoreSettings.get_skill_upgrade_cost( cost_idx, lv );

				if ( cost <= CSingletonMonobehaviour< CDataManager >.Instance.user.account.skill_point )
				{
					upgrade_button_money.text = CMirotraUtility.convert_to_comma( cost );
					upgrade_button_txt.text = Localization.Get( "popup_skilltree/character/upgrade/b_skillpoint/txt@2" );

					upgrade_button.gameObject.SetActive( true );
					upgrade_button_disabled.gameObject.SetActive( false );
				}
				else
				{
					upgrade_button_disabled_money.text = CMirotraUtility.convert_to_comma( cost );
					upgrade_button_disabled_txt.text = Localization.Get( "popup_skilltree/character/upgrade/b_skillpoint_gray/txt@2" );

					upgrade_button.gameObject.SetActive( false );
					upgrade_button_disabled.gameObject.SetActive( true );
				}
			}
		}
	}

	private UILabel label_skillpoint;

	public MainSkill main_skill;
	// 스킬 트리
	public Dictionary< int, CSkillTree > skill1;
	public Dictionary< int, CSkillTree > skill2;
	public Dictionary< int, CSkillTree > skill3;
	
	public SelectSkillInfo info;

	/// <summary>
	/// The character whose tree is shown. It is set by set_data and read by refresh, selected and
	/// both upgrade handlers.
	/// </summary>
	private Character ref_data;
	/// <summary>
	/// The highlighted passive node. It is kept across refreshes for the same character and cleared
	/// by set_data when a different character arrives.
	/// </summary>
	private CSkillTree selected_tree;

	void Awake()
	{
		label_skillpoint = transform.Find( "skillpoint" ).GetComponent< UILabel >();
		
		main_skill = new MainSkill( transform.Find( "character" ) );

		// skill1
		skill1 = new Dictionary< int, CSkillTree >();
		// Each group maps seven fixed skill indices to the nodes a1 to a7. refresh finds a passive
		// skill's node by its index in the map for its type, so every passive skill a character
		// can hold must appear in the matching map.
		skill1[ 21101 ] = transform.Find( "skill1/a1" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21102 ] = transform.Find( "skill1/a2" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21103 ] = transform.Find( "skill1/a3" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21201 ] = transform.Find( "skill1/a4" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21202 ] = transform.Find( "skill1/a5" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21203 ] = transform.Find( "skill1/a6" ).gameObject.AddComponent< CSkillTree >();
		skill1[ 21301 ] = transform.Find( "skill1/a7" ).gameObject.AddComponent< CSkillTree >();

		// skill2
		skill2 = new Dictionary< int, CSkillTree >();
		skill2[ 22101 ] = transform.Find( "skill2/a1" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22102 ] = transform.Find( "skill2/a2" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22103 ] = transform.Find( "skill2/a3" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22201 ] = transform.Find( "skill2/a4" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22202 ] = transform.Find( "skill2/a5" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22203 ] = transform.Find( "skill2/a6" ).gameObject.AddComponent< CSkillTree >();
		skill2[ 22301 ] = transform.Find( "skill2/a7" ).gameObject.AddComponent< CSkillTree >();

		// skill3
		skill3 = new Dictionary< int, CSkillTree >();
		skill3[ 23101 ] = transform.Find( "skill3/a1" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23102 ] = transform.Find( "skill3/a2" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23103 ] = transform.Find( "skill3/a3" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23201 ] = transform.Find( "skill3/a4" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23202 ] = transform.Find( "skill3/a5" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23203 ] = transform.Find( "skill3/a6" ).gameObject.AddComponent< CSkillTree >();
		skill3[ 23301 ] = transform.Find( "skill3/a7" ).gameObject.AddComponent< CSkillTree >();
		
		// The detail panel is built from the same "character" root as MainSkill. Its constructor
		// also looks this popup up through the UI manager.
		info = new SelectSkillInfo( transform.Find( "character" ) );

		// Each node is initialized with its own dictionary key.
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill1 )
		{
			kvp.Value.initialize( kvp.Key );
		}
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill2 )
		{
			kvp.Value.initialize( kvp.Key );
		}
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill3 )
		{
			kvp.Value.initialize( kvp.Key );
		}

		// Tapping the background and tapping the exit button both close the popup.
		CUIManager.add_button_event( transform.Find( "bg" ).gameObject, gameObject, "on_exit" );
		CUIManager.add_button_event( transform.Find( "b_exit" ).gameObject, gameObject, "on_exit" );
	}

	public void set_data( Character data )
	{
		// Selection survives only while the same character is passed again. Passing a different
		// one clears it, so the next refresh picks a default node.
		if ( ref_data != data )
			selected_tree = null;

		ref_data = data;
	}
	
	public void selected( CSkillTree tree )
	{
		UnityEngine.Debug.Log( "selected" );
		// Turns off the previous highlight before turning on the new one. Reselecting the same
		// node runs both calls on it in that order. tree must not be null, since on_selected is
		// called on it directly.
		if ( selected_tree != null )
		{
			selected_tree.on_selected( false );
		}

		selected_tree = tree;
		selected_tree.on_selected( true );

		// Every selection refreshes the detail panel for the character's index and the node's
		// skill index.
		info.refresh( ref_data.ref_char_idx, selected_tree.skill_idx );
	}

	public void refresh() //캐릭터 또는 스킬 데이터가 변경됐을 시 최신화
	{
		// skill point
		label_skillpoint.text = CMirotraUtility.convert_to_comma( CSingletonMonobehaviour< CDataManager >.Instance.user.account.skill_point );
		// active
		main_skill.refresh( ref_data.ref_char_idx, ref_data.active_skill.ref_skill_idx );

		// Every node except the selected one is reset before the unlock and can-upgrade steps
		// below. The selected node is skipped and then reselected at the end.
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill1 )
		{
			if ( kvp.Value == selected_tree )
				continue;

			kvp.Value.reset();
		}
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill2 )
		{
			if ( kvp.Value == selected_tree )
				continue;

			kvp.Value.reset();
		}
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill3 )
		{
			if ( kvp.Value == selected_tree )
				continue;

			kvp.Value.reset();
		}
		// passive
		foreach ( Skill skl in ref_data.passive_skills )
		{
			// Each learned passive unlocks its node in the map for its type and receives its
			// level. Skills of any other type are ignored, and an index missing from the matching
			// map makes the indexer throw KeyNotFoundException.
			RefSkillList ref_skill = RefSkillList.get_skill( skl.ref_skill_idx );

			SKILL_TYPE st = ( SKILL_TYPE )RefSkillList.get_skill( skl.ref_skill_idx ).skill_type;

			if ( st == SKILL_TYPE.Passive_A_Type )
			{
				CSkillTree sel = skill1[ skl.ref_skill_idx ];
				sel.on_unlock( true );
				sel.on_update_skill_level( skl.level );
			}
			else if ( st == SKILL_TYPE.Passive_B_Type )
			{
				CSkillTree sel = skill2[ skl.ref_skill_idx ];
				sel.on_unlock( true );
				sel.on_update_skill_level( skl.level );
			}
			else if ( st == SKILL_TYPE.Passive_C_Type )
			{
				CSkillTree sel = skill3[ skl.ref_skill_idx ];
				sel.on_unlock( true );
				sel.on_update_skill_level( skl.level );
			}
		}

		// Marks unlearned nodes whose level-0 cost is affordable and whose prerequisites are met.
		// Here prerequisites are looked up in the character's passive_skills, whereas the detail
		// panel uses the user's inventory. Only true is ever passed, so a node that fails is left
		// unchanged.
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill1 )
		{
			int char_idx = ref_data.ref_char_idx;
			int skill_idx = kvp.Value.skill_idx;
			Skill skill_data = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, skill_idx );

			//스킬을 배우지 않았다면
			if ( skill_data == null )
			{
				RefSkillList ref_skill_list = RefSkillList.get_skill( skill_idx );

				bool is_require_require_skill_1_ok = true;
				bool is_require_require_skill_2_ok = true;
				
				// Example: if precede_skill_1 names a skill held at level 2, this flag fails and
				// the node is not marked. A skill that is not held fails the same way.
				if ( ref_skill_list.precede_skill_1 != 0 )
				{
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
                        return x.ref_skill_idx == ref_skill_list.precede_skill_1;
                    });

					if(require_skill == null)
						is_require_require_skill_1_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_1_ok = false;
				}
				if ( ref_skill_list.precede_skill_2 != 0 )
				{					
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
						return x.ref_skill_idx == ref_skill_list.precede_skill_2;
					});
					
					if(require_skill == null)
						is_require_require_skill_2_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_2_ok = false;
				}
				
				int cost_idx = RefSkillGrowthType.find( ref_skill_list.growth_type ).upgrade_cost;
				int curr_level = 0;
				int req_skill_point = CCoreSettings.get_skill_upgrade_cost( cost_idx, curr_level );

				if(req_skill_point <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point && is_require_require_skill_1_ok && is_require_require_skill_2_ok)
				{
					kvp.Value.on_can_upgrade( true );
				}

			}
		}
		// Same rule as the skill1 loop, applied to the second group.
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill2 )
		{
			int char_idx = ref_data.ref_char_idx;
			int skill_idx = kvp.Value.skill_idx;
			Skill skill_data = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, skill_idx );
			
			//스킬을 배우지 않았다면
			if ( skill_data == null )
			{
				RefSkillList ref_skill_list = RefSkillList.get_skill( skill_idx );
				
				bool is_require_require_skill_1_ok = true;
				bool is_require_require_skill_2_ok = true;
				
				if ( ref_skill_list.precede_skill_1 != 0 )
				{
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
                        return x.ref_skill_idx == ref_skill_list.precede_skill_1;
                    });

					if(require_skill == null)
						is_require_require_skill_1_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_1_ok = false;
				}
				if ( ref_skill_list.precede_skill_2 != 0 )
				{					
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
						return x.ref_skill_idx == ref_skill_list.precede_skill_2;
					});
					
					if(require_skill == null)
						is_require_require_skill_2_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_2_ok = false;
				}
				
				int cost_idx = RefSkillGrowthType.find( ref_skill_list.growth_type ).upgrade_cost;
				int curr_level = 0;
				int req_skill_point = CCoreSettings.get_skill_upgrade_cost( cost_idx, curr_level );

				if(req_skill_point <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point && is_require_require_skill_1_ok && is_require_require_skill_2_ok)
				{
					kvp.Value.on_can_upgrade( true );
				}
				
			}
		}
		// Same rule again, for the third group.
		foreach ( KeyValuePair< int, CSkillTree > kvp in skill3 )
		{
			int char_idx = ref_data.ref_char_idx;
			int skill_idx = kvp.Value.skill_idx;
			Skill skill_data = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( char_idx, skill_idx );
			
			//스킬을 배우지 않았다면
			if ( skill_data == null )
			{
				RefSkillList ref_skill_list = RefSkillList.get_skill( skill_idx );
				
				bool is_require_require_skill_1_ok = true;
				bool is_require_require_skill_2_ok = true;
				
				if ( ref_skill_list.precede_skill_1 != 0 )
				{
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
                        return x.ref_skill_idx == ref_skill_list.precede_skill_1;
                    });

					if(require_skill == null)
						is_require_require_skill_1_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_1_ok = false;
				}
				if ( ref_skill_list.precede_skill_2 != 0 )
				{					
					Skill require_skill = ref_data.passive_skills.Find(delegate(Skill x) {
						return x.ref_skill_idx == ref_skill_list.precede_skill_2;
					});
					
					if(require_skill == null)
						is_require_require_skill_2_ok = false;
					
					if(require_skill != null && 3 > require_skill.level)
						is_require_require_skill_2_ok = false;
				}
				
				int cost_idx = RefSkillGrowthType.find( ref_skill_list.growth_type ).upgrade_cost;
				int curr_level = 0;
				int req_skill_point = CCoreSettings.get_skill_upgrade_cost( cost_idx, curr_level );

				if(req_skill_point <= CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point && is_require_require_skill_1_ok && is_require_require_skill_2_ok)
				{
					kvp.Value.on_can_upgrade( true );
				}
			}
		}
		
		// With no selection, the first entry of passive_skills becomes the default. The character
		// therefore needs at least one passive skill of type A, B or C, or the list index or the
		// selected call throws. Otherwise the kept node is reselected so the detail panel shows
		// fresh data.
		if ( selected_tree == null )
		{
			CSkillTree tree = null;
			Skill skill = ref_data.passive_skills[ 0 ];
			// This type lookup reads the table manager's skill_list directly, not
			// RefSkillList.get_skill.
			SKILL_TYPE st = ( SKILL_TYPE )CSingletonMonobehaviour< CTableManager >.Instance.skill_list[ skill.ref_skill_idx ].skill_type;
			if ( st == SKILL_TYPE.Passive_A_Type )
			{
				tree = skill1[ skill.ref_skill_idx ];
			}
			else if ( st == SKILL_TYPE.Passive_B_Type )
			{
				tree = skill2[ skill.ref_skill_idx ];
			}
			else if ( st == SKILL_TYPE.Passive_C_Type )
			{
				tree = skill3[ skill.ref_skill_idx ];
			}

			selected( tree );
		}
		else
			selected( selected_tree );
	}

	/// <summary>
	/// Shows the popup and then refreshes it, so set_data must already have been called on this
	/// component.
	/// </summary>
	public static void show()
	{
		CSingletonMonobehaviour< CUIManager >.Instance.show( UI_STATE.POPUP_SKILLTREE );
		CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().refresh();
	}

	private void on_active_skill_upgrade()
	{
		Debug.Log( "on_active_skill_upgrade" );
		// On acknowledgement, refreshes the shared active-skill data in a coroutine started on
		// this popup. It also refreshes the popup and records the skill point use.
		CMirotraApiSender.upgrade_skill( ref_data.ref_char_idx, ref_data.active_skill.ref_skill_idx,
			delegate( GameServer.Models.Skill.SkillUpgradeAck res )
			{
				Debug.Log( "upgrade_skill" );
				StartCoroutine( CSingletonMonobehaviour< CCoreManager >.Instance.refresh_public_data_active_skill() );
				CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().refresh();

				CAnalyticsManager.v2_use_skillpoint( "skill_tree" );
			} );
	}

	private void on_passive_skill_upgrade()
	{
		Debug.Log( "on_passive_skill_upgrade" );
		// selected_tree must be set. Whether its skill is in the inventory decides between opening
		// it and upgrading it, and both paths refresh the popup and record the skill point use on
		// success.
		Skill skill = CSingletonMonobehaviour< CDataManager >.Instance.user.skill_inven.find( ref_data.ref_char_idx, selected_tree.skill_idx );
		if ( skill == null )
		{
			CMirotraApiSender.open_skill( ref_data.ref_char_idx, selected_tree.skill_idx,
				delegate( GameServer.Models.Skill.SkillOpenAck res )
				{
					Debug.Log( "open_skill" );
					CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().refresh();
					CAnalyticsManager.v2_use_skillpoint( "skill_tree" );
				} );
		}
		else
		{
			CMirotraApiSender.upgrade_skill( ref_data.ref_char_idx, selected_tree.skill_idx,
				delegate( GameServer.Models.Skill.SkillUpgradeAck res )
				{
					Debug.Log( "upgrade_skill" );
					CSingletonMonobehaviour< CUIManager >.Instance.get_component< CPopupSkilltree >().refresh();
					CAnalyticsManager.v2_use_skillpoint( "skill_tree" );
				} );
		}
	}

	void on_backbutton()
	{
		// Behaves the same as the exit buttons.
		on_exit();
	}

	void on_exit()
	{
		CSingletonMonobehaviour< CUIManager >.Instance.hide( UI_STATE.POPUP_SKILLTREE );
	}
}
