/*
 * Wraps each game-server call in a static method that builds a CApiRequest through CRequestMaker,
 * hands it to the CMirotraApiManager singleton and, when the response comes back, applies it to
 * the local user model held by CDataManager before running the caller's callback. Each method does
 * two steps in this order: build the request with a response lambda, then send it. Local state
 * changes only inside that lambda, so nothing is updated until the server answers. Most handlers
 * copy server totals such as cash, skill points and counts by assignment rather than recomputing
 * them, and many then persist with save(). The helpers add_item, add_gold and set_received_reward
 * fold reward payloads into inventory and raise game events.
 */
using GameServer.Models;
using GameServer.Models.Account;
using GameServer.Models.Hero;
using GameServer.Models.Item;
using GameServer.Models.Ranking;
using GameServer.Models.Skill;
using GameServer.Models.Tournament;
using GameServer.Models.userdata;
using System.Collections.Generic;
using JsonFx.Json;
using GameServer.Models.Game;
using UnityEngine;


public class CMirotraApiSender
{
	static System.Action<string> on_dev_receive_character;
	static System.Action<string> on_dev_add_item;

	public CMirotraApiSender()
	{
	}

	/// <summary>
	/// Developer command: once the server has removed the user, local data is saved before the
	/// caller receives the raw string response.
	/// </summary>
	public static void DEV_REMOVE_USER(string key, System.Action<string> callback)
	{
		CApiRequest request = CRequestMaker.DEV_REMOVE_USER(key, response => {
			CSingletonMonobehaviour<CDataManager>.Instance.save();
            callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}


	/// <summary>
	/// Developer grant: every item in the returned list is appended to local inventory as it is.
	/// There is no duplicate check here, unlike add_item. The data is then saved.
	/// </summary>
	public static void DEV_ADD_ITEM(int ref_item_idx, int quantity, System.Action<List<Item>> callback)
	{
		CApiRequest request = CRequestMaker.DEV_ADD_ITEM(ref_item_idx, quantity, response => {
			for( int i = 0; i < response.Count; i++){
				CSingletonMonobehaviour<CDataManager>.Instance.user.items.add(response[i]);
			}
			CSingletonMonobehaviour<CDataManager>.Instance.save();
            callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// The response is the new cash total and is assigned directly rather than added to the local
	/// value, so the local value matches the server even if the two had drifted apart.
	/// </summary>
	public static void DEV_ADD_CASH(int quantity, System.Action<long> callback)
	{
		CApiRequest request = CRequestMaker.DEV_ADD_CASH(quantity, response => {
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash = response;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
            callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Same pattern as DEV_ADD_CASH: the response is the new skill point total and is assigned
	/// directly.
	/// </summary>
	public static void DEV_ADD_SKILLPOINT(int quantity, System.Action<int> callback)
	{
		CApiRequest request = CRequestMaker.DEV_ADD_SKILLPOINT(quantity, response => {
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point = response;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
            callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    #region Game

	/// <summary>
	/// Pass-through: no local state is touched, and the callback receives the server info as
	/// delivered.
	/// </summary>
	public static void get_serverinfo(System.Action<ServerInfoAck> callback)
	{
        CApiRequest request = CRequestMaker.get_serverinfo(response =>
        {
			callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    #endregion Game


    #region Account

    /// <summary>
    /// The SNS check and link calls only forward the acknowledgement; no local account data changes
    /// here.
    /// </summary>
    public static void check_sns_account(string access_token, System.Action<CheckSnsAck> callback)
    {
        CApiRequest request = CRequestMaker.check_sns_account(access_token, response =>
        {
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

    public static void link_sns_account(string access_token, System.Action<LinkSnsAck> callback)
    {
        CApiRequest request = CRequestMaker.link_sns_account(access_token, response =>
        {
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

	/// <summary>
	/// Both the new craftsman slot total and the remaining cash come from the server and overwrite
	/// local values before the callback runs. A caller reading the account inside the callback
	/// therefore sees the numbers after the purchase.
	/// </summary>
	public static void add_craftsman(System.Action<CraftsmanAddAck> callback)
	{
		CApiRequest request = CRequestMaker.add_craftsman(response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.craftsman_inven = response.current_quantity;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash = response.current_cash;
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// One store response can carry several kinds of reward, and each part is applied only when it
	/// is present. Items go through add_item, so an item_idx that is already held is not added
	/// twice.
	/// </summary>
	public static void buy_store_item(int ref_storelist_idx, System.Action<StoreItemAck> callback)
	{
		CApiRequest request = CRequestMaker.buy_store_item(ref_storelist_idx, response =>
		{
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.user_cash);

			if( response.buffskill != null){
				CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.add_skill(response.buffskill);
			}

			if( response.item != null){
				add_item(response.item);
			}

			// A skill_point of 0 means none were granted; only a positive value replaces the local
			// total.
			if( response.skill_point > 0){
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_skillpoint(response.skill_point);
			}

            callback(response);
		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Local state changes only when error_code is 0. For any other code the callback still runs
	/// with the response, so the caller can report the failure.
	/// </summary>
	public static void verify_receipt(int ref_storeinapp_idx, string receipt, System.Action<VerifyReceiptAck> callback)
	{
		CApiRequest request = CRequestMaker.verify_receipt(ref_storeinapp_idx, receipt, response =>
		{
			if(response.error_code == 0) {
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.user_cash);
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_ad_skip_count(response.ad_skip_count);

				if( response.items.Count > 0){
					for(int i=0; i< response.items.Count; i++)
					{
						add_item(response.items[i]);
					}
				}

				// value == 0은 로직상 호출될 수가 없지만 혹시 몰라서 추가
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_skillpoint(response.skill_point);

				// A purchase_count of 1 or more records the limited in-app product as bought that
				// many times; 0 leaves the limited list as it was.
				if (response.purchase_count >= 1) {
					CSingletonMonobehaviour<CDataManager>.Instance.user.account.add_limited_inapp(response.ref_inapp_id, response.purchase_count);
				} 
			}

			callback(response);

		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Fire-and-forget upload: the empty lambda discards the response, so callers get no completion
	/// signal.
	/// </summary>
	public static void save_game_data(string data)
	{
		CApiRequest request = CRequestMaker.save_game_data(data, response =>
		{
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Takes a ClientData snapshot of the current user at call time and sends it with no response
	/// handler. Changes made to the user after this call are not included.
	/// </summary>
	public static void save_client_data()
	{
		var client_data = new ClientData(CSingletonMonobehaviour<CDataManager>.Instance.user);

		CApiRequest request = CRequestMaker.save_client_data(client_data);
        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void change_flag(int flag, System.Action<ChangeFlagAck> callback)
	{
		CApiRequest request = CRequestMaker.change_flag(flag, response =>
		{
            // 배정해준 캐쉬 다시 동기화
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.cash);
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_flag(response.flag);
			callback(response);
		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    /// <summary>
    /// Updates the like count and the mailbox count from the response. No cash or items are applied
    /// locally here.
    /// </summary>
    public static void reward_facebook_like(System.Action<FacebookLikeRewardAck> callback)
    {
        CApiRequest request = CRequestMaker.reward_facebook_like(response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_facebook_like(response.facebook_like_count);
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_mailbox_count(response.mail_count);
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }


    public static void use_ad_skip(System.Action<DecreaseAdSkipCountAck> callback)
    {
        CApiRequest request = CRequestMaker.use_ad_skip(response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_ad_skip_count(response.ad_skip_count);
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

	/// <summary>
	/// Each buff skill in the response is added to the buff skill inventory; an empty list adds
	/// nothing.
	/// </summary>
	public static void reward_daily_time_event( int event_idx, System.Action<DailyTimeEventRewardAck> callback)
	{
        CApiRequest request = CRequestMaker.reward_daily_time_event(event_idx, response =>
        {
			for(int i=0; i<response.buff_skills.Count; i++)
			{
				var buff = response.buff_skills[i];
				CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.add_skill(buff);
			}
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Local achievement progress is updated from the server list before the callback, so the
	/// achievement manager is current when the caller reads it.
	/// </summary>
	public static void get_achievements( System.Action<AchievementProgressAck> callback)
	{
        CApiRequest request = CRequestMaker.get_achievements(response => {      
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.update(response.list);

			callback(response);

		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    /// <summary>
    /// Sends only the achievement's group_id and progress. The string response is forwarded
    /// unchanged, and no local state is modified.
    /// </summary>
    public static void save_achievements(Achievement achievement, System.Action<string> callback)
    {
        CApiRequest request = CRequestMaker.save_achievements(achievement.group_id, achievement.progress, response =>
        {
            callback(response);

        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);

    }

    /// <summary>
    /// Claims the reward for the achievement's current reward_tier. Cash is overwritten with the
    /// server total, and the returned achievement record is passed to the achievement manager.
    /// </summary>
    public static void take_achievement_reward(Achievement achievement, System.Action<AchievementRewardAck> callback)
    {
        CApiRequest request = CRequestMaker.take_achievement_reward(achievement.group_id, achievement.reward_tier, response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash = response.user_cash;
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.achievement_manager.update(response.achievement);
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

    #endregion Account
    #region Item
	/// <summary>
	/// Mirrors add_craftsman: the new inventory slot total and the remaining cash both come from
	/// the server.
	/// </summary>
	public static void add_item_inventory(System.Action<ItemInvenAddAck> callback)
	{
		CApiRequest request = CRequestMaker.add_item_inventory(response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.item_inven = response.current_quantity;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash = response.current_cash;
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	/// <summary>
	/// The callback goes straight to CRequestMaker, so drops change no local state here; applying
	/// them is left to the caller.
	/// </summary>
	public static void drop_item(int current_day, System.Action<ItemDropAck> callback)
	{
		CApiRequest request = CRequestMaker.drop_items(current_day, callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}


	/// <summary>
	/// Shared path for granting a single item. It returns early when an item with the same item_idx
	/// is already held, so a repeated response neither duplicates the item nor fires events.
	/// Otherwise the collect event fires, the item is stored, and the game manager receives it as a
	/// one-element list.
	/// </summary>
	static void add_item(Item item)
	{
		if (CSingletonMonobehaviour<CDataManager>.Instance.user.items.exists(obj => obj.item_idx == item.item_idx))
		{
			// 이미 아이템 목록에 있다면 로컬 데이터 추가하지 않음
			return;
		}

		CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_item();
		CSingletonMonobehaviour<CDataManager>.Instance.user.items.add(item);

		List<Item> items = new List<Item>();
		items.Add(item);
		CSingletonMonobehaviour<CGameManager>.Instance.on_new_item_received(items);
	}

	/// <summary>
	/// Credits gold through the user model. Together with add_item, it is the reward entry point
	/// used by the box, store and stage handlers.
	/// </summary>
	static void add_gold(double gold)
	{
		CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(gold);
	}

	/// <summary>
	/// The response's result picks one reward: Item goes through add_item, Gold through add_gold,
	/// and any other result adds nothing. Data is saved in every case.
	/// </summary>
	public static void open_itembox(ItemDropInfo drop, System.Action<ItemDropOpenAck> callback)
	{
		CApiRequest request = CRequestMaker.open_item(drop, response =>
		{

			switch (response.result)
			{
				case GameServer.Models.Item.ItemDropOpenAck.RewardResult.Item:
					add_item(response.item);
					break;
				case GameServer.Models.Item.ItemDropOpenAck.RewardResult.Gold:
					add_gold(response.gold);
					break;
			}
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// The current wave is read when the method is called, not when the response arrives. The
	/// supply-box event fires once per response however many items return, and gold is added only
	/// when it is positive.
	/// </summary>
	public static void open_itembox_all(System.Action<ItemBoxAllAck> callback)
	{
		int wave = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave;
		CApiRequest request = CRequestMaker.open_all_item(wave, response =>
		{
			CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_get_supply_box();

			for (int i = 0; i < response.items.Count; i++)
			{
				add_item(response.items[i]);
			}
			if (response.gold > 0)
			{
				add_gold(response.gold);
			}
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// A non-positive id returns at once, without sending and without calling the callback, so
	/// callers must not wait on the callback for such input. The same guard appears on the other
	/// single-item calls below.
	/// </summary>
	public static void repair_item(long item_idx, System.Action<ItemRepairAck> callback)
	{
		if (item_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.repair_item(item_idx, response =>
		{
			CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_repair_item();

			// The item is looked up by the id echoed in the response, then marked REPAIR with the
			// server's duration. working_craftsmen is taken from the server rather than counted
			// locally.
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == response.item_idx);
			item.state = Item.ITEM_STATE.REPAIR;
			item.repair_remain_time = response.duration;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen = response.working_craftsmen;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void cancel_repair_item(long item_idx, System.Action<ItemRepairCancelAck> callback)
	{
		if (item_idx <= 0)
			return;

		// Cancelling sets the item to BROKEN and takes the working craftsmen count from the
		// response.
		CApiRequest request = CRequestMaker.cancel_repair_item(item_idx, response =>
		{
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == response.item_idx);
			item.state = Item.ITEM_STATE.BROKEN;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen = response.working_craftsmen;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void repair_item_time(long item_idx, ItemDefine.RepairTimeRequestType type, System.Action<ItemRepairTimeAck> callback)
	{
		if (item_idx <= 0)
			return;

		// type selects how the repair time is paid for. Cash and working craftsmen are refreshed
		// from the response whatever the type.
		CApiRequest request = CRequestMaker.repair_item_time(item_idx, type, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash = response.user_cash;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.working_craftsmen = response.working_craftsmen;

			// The ad skip counter is refreshed only when the request used an ad skip ticket; other
			// types leave it unchanged.
			if (response.request_type == ItemDefine.RepairTimeRequestType.AD_SKIP_TICKET)
			{
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_ad_skip_count(response.ad_skip_count);
			}

			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == response.item.item_idx);
			item.repair_remain_time = response.item.repair_remain_time;
			item.remain_ad_time = response.item.remain_ad_time;

			// State follows the remaining time. For example, remaining 0 gives NORMAL, meaning the
			// repair is finished, while remaining 30 keeps the item in REPAIR.
			if (item.repair_remain_time <= 0)
			{
				item.state = Item.ITEM_STATE.NORMAL;
			}
			else
			{
				item.state = Item.ITEM_STATE.REPAIR;
			}
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void enhance_item(long item_idx, System.Action<ItemEnhanceAck> callback)
	{
		if (item_idx <= 0)
			return;

		// The item's level and the skill point total are both taken from the server. The upgrade
		// event fires only after the save.
		CApiRequest request = CRequestMaker.enhance_item(item_idx, response =>
		{
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == response.item_idx);
			item.level = response.level;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point = response.skill_point;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_upgrade_item();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void disassemble_item(long item_idx, System.Action<ItemDisassembleAck> callback)
	{
		if (item_idx <= 0)
			return;

		// Removes the item from inventory and also from CDataManager's new-item list. The skill
		// point total is then replaced by the server value.
		CApiRequest request = CRequestMaker.disassemble_item(item_idx, response =>
		{
			Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == response.item_idx);
			CSingletonMonobehaviour<CDataManager>.Instance.user.items.remove(item);
			CSingletonMonobehaviour<CDataManager>.Instance.remove_from_new_item(response.item_idx);
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point = response.skill_point;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// response.items holds the ids of the removed items. Each id is looked up and removed in turn,
	/// then the whole id list is dropped from the new-item list in one call.
	/// </summary>
	public static void disassemble_all_by_rarity(int rarity, System.Action<ItemDisassembleAllAck> callback)
	{
		CApiRequest request = CRequestMaker.disassemble_all_by_rarity(rarity, response =>
		{
			for (int i = 0; i < response.items.Count; i++)
			{
				long item_idx = response.items[i];
				Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == item_idx);
				CSingletonMonobehaviour<CDataManager>.Instance.user.items.remove(item);
			}
			CSingletonMonobehaviour<CDataManager>.Instance.remove_from_new_item(response.items);
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point = response.skill_point;
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
    #endregion Item

	#region Hero

	/// <summary>
	/// Picks the target slot locally before sending: the first empty slot of the active team
	/// preset. If no slot is free, it logs an error and returns without sending or calling back.
	/// </summary>
	public static void register_hero(int ref_char_idx, System.Action<HeroRegisterAck> callback)
	{
		if (ref_char_idx <= 0)
			return;

		byte preset_number = CSingletonMonobehaviour<CDataManager>.Instance.user.get_active_preset_number();
		TeamPreset team_preset = TeamPresetInventory.get_team_preset(preset_number);
		byte slot_number = team_preset.find_empty_slot_number();
		// find_empty_slot_number reports a full preset as byte.MaxValue (255), so a value at that
		// limit aborts the call.
		if( slot_number >= byte.MaxValue) {
			Debug.LogErrorFormat("No empty slot in preset {0}", preset_number);
			return;
		}

		CApiRequest request = CRequestMaker.register_hero(ref_char_idx, preset_number, slot_number, response =>
		{
			// The passive skills and the active skill are added even when the hero was already
			// owned.
			for (int i = 0; i < response.hero.passive_skills.Count; i++)
			{
				CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.add_skill(response.hero.passive_skills[i]);
			}				
			CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.add_skill(response.hero.active_skill);

			bool exists = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.exists(obj => obj.ref_char_idx == response.hero.ref_char_idx);
			// Gold is charged locally only for a hero not yet in the list, using the hero
			// manager's open cost; a cost of 500 becomes add_gold(-500). Registering a hero that
			// is already owned charges nothing.
			if ( !exists)
			{
				CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.add(response.hero);
				double gold = CSingletonMonobehaviour<CGameManager>.Instance.hero_manager.get_hero_open_cost(response.hero.ref_char_idx);
				CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(-gold);
			}
			CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.add(response.skin);
			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Builds one HeroLevelInfo per owned hero, in list order, and sends them with no response
	/// handler.
	/// </summary>
	public static void save_hero_levels()
	{
		List<HeroLevelInfo> heroes = new List<HeroLevelInfo>();
		for (int i = 0; i < CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.elements.Count; i++)
		{
			Character character = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_at(i);
			heroes.Add(new HeroLevelInfo(character));
		}

		CApiRequest request = CRequestMaker.save_hero_levels(heroes);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	/// <summary>
	/// Cash is replaced with the server total, the skin is stored, and add_count is added to the
	/// purchase counter.
	/// </summary>
	public static void buy_hero_skin(int ref_skin_idx, System.Action<HeroSkinBuyAck> callback)
	{
		if (ref_skin_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.buy_hero_skin(ref_skin_idx, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.cash);
			CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.add(response.skin);
			CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.add_purchase_count(response.add_count);
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Only the local skin inventory changes here; no save is made.
	/// </summary>
	public static void equip_hero_skin(int ref_skin_idx, System.Action<HeroSkinEquipAck> callback)
	{
		if (ref_skin_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.equip_hero_skin(ref_skin_idx, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.hero_skin_inventory.equip(response.skin);
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Both ids must be positive. The new skill goes into the skill inventory and onto its hero,
	/// which is found by the ref_char_idx carried on the returned skill.
	/// </summary>
	public static void open_skill(int ref_char_idx, int ref_skill_idx, System.Action<SkillOpenAck> callback)
	{
		if (ref_char_idx <= 0 || ref_skill_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.open_skill(ref_char_idx, ref_skill_idx, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.add_skill(response.skill);

			CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_skillpoint(response.skill_point);

			Character character = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.find(obj => obj.ref_char_idx == response.skill.ref_char_idx);
			character.add_skill(response.skill);

			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// The skill is located by the character and skill ids echoed in the response. Only its level
	/// changes, and skill points are overwritten with the server total.
	/// </summary>
	public static void upgrade_skill(int ref_char_idx, int ref_skill_idx, System.Action<SkillUpgradeAck> callback)
	{
		if (ref_char_idx <= 0 || ref_skill_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.upgrade_skill(ref_char_idx, ref_skill_idx, response =>
		{
			Skill skill = CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.find(response.ref_char_idx, response.ref_skill_idx);
			skill.level = response.level;

			CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point = response.skill_point;

			CSingletonMonobehaviour<CDataManager>.Instance.save();

			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	#endregion Hero

	#region Mail

	/// <summary>
	/// Refreshes only the local mailbox counter.
	/// </summary>
	public static void get_mailbox_count(System.Action<MailBoxQuantityAck> callback)
	{
		CApiRequest request = CRequestMaker.get_mailbox_count(response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_mailbox_count(response.mail_count);
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_mailbox_rewardinfo(System.Action<MailBoxInfoAck> callback)
	{
		CApiRequest request = CRequestMaker.get_mailbox_reward_info(response =>
		{
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// After a mail is taken, the remaining count is set first, then the reward is applied
	/// according to its type.
	/// </summary>
	public static void take_mail(long mailbox_idx, System.Action<TakeMailAck> callback)
	{
		if (mailbox_idx <= 0)
			return;

		CApiRequest request = CRequestMaker.take_mail(mailbox_idx, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_mailbox_count(response.remain_count);

			switch (response.received_mail.reward_type)
			{
				// Cash and skill point rewards are computed from the current local value and the
				// mail quantity with CMirotraUtility.increase_value, rather than taken from a
				// server total.
				case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.CASH:
					{
						long cash = CMirotraUtility.increase_value(CSingletonMonobehaviour<CDataManager>.Instance.user.account.cash, (long)response.received_mail.quantity);
						CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(cash);
					}
					break;
				case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL_POINT:
					{
						int skill_point = CMirotraUtility.increase_value(CSingletonMonobehaviour<CDataManager>.Instance.user.account.skill_point, response.received_mail.quantity);
						CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_skillpoint(skill_point);
					}
					break;
				// The item reward is added directly, without add_item's duplicate check, and only
				// when the response carries an item.
				case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.ITEM:
					if (response.received_item != null)
					{
						CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_item();
						CSingletonMonobehaviour<CDataManager>.Instance.user.items.add(response.received_item);

						List<Item> items = new List<Item>();
						items.Add(response.received_item);
						CSingletonMonobehaviour<CGameManager>.Instance.on_new_item_received(items);
					}
					break;
				case GameServer.Models.Account.MailBoxDefine.REWARD_TYPE.SKILL:
					CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.add_skill(response.received_skill);
					break;
			}
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);

	}

	#endregion Mail

	#region Ranking
	/// <summary>
	/// Ranking queries forward the callback unchanged and touch no local state.
	/// </summary>
	public static void get_ranking_list(RankingDefine.MODE mode, System.Action<RankingInfoAck> callback)
	{
		CApiRequest request = CRequestMaker.get_ranking_list(mode, callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// callback defaults to null and is passed on to CRequestMaker as it is.
	/// </summary>
	public static void save_score(RankingDefine.MODE mode, int stage, System.Action<ScoreAck> callback = null)
	{
		CApiRequest request = CRequestMaker.save_score(mode, stage, callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	#endregion Ranking

	#region TOURNAMENT

	public static void get_current_joinable_tournament(System.Action<TournamentAck> callback)
	{
		CApiRequest request = CRequestMaker.get_current_joinable_tournament(response =>
		{
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_next_tournament_info(System.Action<TournamentNextInfoAck> callback)
	{
		CApiRequest request = CRequestMaker.get_next_tournament_info(response =>
		{
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Joins with the current stage. On success, client data is reset for the returned map and the
	/// wall's mana is refilled to CWall.max_mana. The join event fires only after the callback has
	/// run.
	/// </summary>
	public static void join_tournament(System.Action<TournamentJoinAck> callback)
	{
		int stage = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage;
		CApiRequest request = CRequestMaker.join_tournament(stage, response =>
		{
			CAnalyticsManager.expedition_join();
			CSingletonMonobehaviour<CDataManager>.Instance.reset_client_data(response.map_idx);
			CWall.mp_regen(CWall.max_mana);
			callback(response);
			CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_join_expedition();
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_tournament_ranking_list(System.Action<TournamentRankingAck> callback)
	{
		long user_idx = CSingletonMonobehaviour<CDataManager>.Instance.user.account.user_idx;

		CApiRequest request = CRequestMaker.get_tournament_ranking_list(response =>
		{
			var my_ranking = response.around_user.Find(obj => obj.user_idx == user_idx);
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_tournament_total_ranking_list(System.Action<TournamentFameRankingAck> callback)
	{
		CApiRequest request = CRequestMaker.get_tournament_total_ranking_list(callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_tournament_fame_ranking_list(System.Action<TournamentFameRankingAck> callback)
	{
		CApiRequest request = CRequestMaker.get_tournament_fame_ranking_list(callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void save_tournament_score(int stage, System.Action<ScoreAck> callback)
	{
		CApiRequest request = CRequestMaker.save_tournament_score(stage, callback);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Ends the expedition analytics session and sets the mailbox count from the response; the
	/// ranking rewards themselves are not applied locally here.
	/// </summary>
	public static void reward_tournament_ranking(System.Action<TournamentRewardAck> callback)
	{
		CApiRequest request = CRequestMaker.reward_tournament_ranking(response =>
		{
			CAnalyticsManager.expedition_exit();
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.mailbox_count = response.mailbox_count;
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	#endregion TOURNAMENT

	#region SUPPORT FRIEND

	/// <summary>
	/// The response is sorted before the callback, so callers receive the friend scores already in
	/// the order sort() defines.
	/// </summary>
	public static void get_friends_score(List<string> facebook_ids, System.Action<FriendScoreAck> callback)
	{
		CApiRequest request = CRequestMaker.get_friends_score(facebook_ids, (response) =>
		{
			response.sort();
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void invite_friend(string target_id, string access_token, System.Action<string> callback)
	{
		CApiRequest request = CRequestMaker.invite_friend(target_id, access_token, (response) =>
		{
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void get_invited_list(System.Action<InviteListAck> callback)
	{
		CApiRequest request = CRequestMaker.get_invited_list((response) =>
		{
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// On success, target_id is removed from the local invite list.
	/// </summary>
	public static void take_invite_reward( string target_id, System.Action<string> callback)
	{
		CApiRequest request = CRequestMaker.take_invite_reward(target_id, (response) =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.invite_list.remove(target_id);
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	public static void support_to_friend( string target_id, System.Action<FriendSupportAck> callback)
	{
		CApiRequest request = CRequestMaker.support_to_friend(target_id, (response) =>
		{
			callback(response);
		});
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Stores the server's remaining time and ad index on the local drone box. The stage argument
	/// is sent to the server but not kept locally.
	/// </summary>
	public static void open_dronebox(int stage, System.Action<OpenDroneBoxAck> callback)
	{
		CApiRequest request = CRequestMaker.open_dronebox(stage, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.remain_sec = response.remain_time;
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox.ref_adv_idx = response.ref_adv_idx;
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// The local DroneBox is sent as it stands at call time. On success, the ad skip count is
	/// overwritten and set_received_reward applies the reward before the callback.
	/// </summary>
	public static void take_dronebox(bool use_ad_skip, System.Action<TakeDroneBoxAck> callback)
	{
		DroneBox box = CSingletonMonobehaviour<CDataManager>.Instance.user.account.dronebox;

		CApiRequest request = CRequestMaker.take_dronebox(box, use_ad_skip, response =>
		{
			CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_get_supply_box();
			CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count = response.remain_ad_skip_count;
			set_received_reward(response);
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}


	/// <summary>
	/// Applies a drone box reward by reward_type. Cash replaces the total. Items each get a collect
	/// event and are added, are then announced together, and gold is also credited. Skills go to
	/// the buff inventory when received_skill is set; otherwise an active skill is granted by
	/// refskill_idx. Any other type changes nothing.
	/// </summary>
	static void set_received_reward(TakeDroneBoxAck response)
	{
		switch (response.reward_type)
		{
			case MailBoxDefine.REWARD_TYPE.CASH:
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.user_cash);
				break;
			case MailBoxDefine.REWARD_TYPE.ITEM:
				for (int i = 0; i < response.received_items.Count; i++)
				{
					CSingletonMonobehaviour<CGameEventNotifier>.Instance.on_collect_item();

					CSingletonMonobehaviour<CDataManager>.Instance.user.items.add(response.received_items[i]);
				}
				CSingletonMonobehaviour<CGameManager>.Instance.on_new_item_received(response.received_items);
				CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(response.gold);
				break;
			case MailBoxDefine.REWARD_TYPE.SKILL:
                if( response.received_skill != null)
                {
				    CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.add_skill(response.received_skill);
                    Debug.LogFormat("드론 보상 과금 버프 스킬 : {0}", response.received_skill.buff_type);
                }
                else
                {
                    Debug.LogFormat("드론 보상 액티브 스킬 : {0}", response.refskill_idx);
                    CSingletonMonobehaviour<CGameManager>.Instance.skill_manager.reward_skill(response.refskill_idx);
                }
				break;
		}
	}


	#endregion SUPPORT FRIEND

	#region Stage Progress

	/// <summary>
	/// Sends the current stage progress, then applies any event gold or items in the response
	/// through add_gold and add_item. No save is made in this handler.
	/// </summary>
	public static void save_stage_progress(System.Action<StageClearAck> callback)
	{
		CApiRequest request = CRequestMaker.save_stage_progress(CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress, response =>
		{
			// 이벤트로 돈 획득
			if (response.gold > 0)
			{
				add_gold(response.gold);
			}

			// 이벤트로 아이템 획득
			if (response.items.Count > 0)
			{
				for (int i = 0; i < response.items.Count; i++)
				{
					add_item(response.items[i]);
				}
			}
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	#endregion Stage Progress

	#region Wall
	/// <summary>
	/// There are two overloads, and both send the user's current wall. Without a callback the
	/// response is discarded; with one, it is forwarded unchanged.
	/// </summary>
	public static void save_wall()
	{
		CApiRequest request = CRequestMaker.save_wall(CSingletonMonobehaviour<CDataManager>.Instance.user.wall, response =>
		{
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	public static void save_wall(System.Action<string> callback)
	{
		CApiRequest request = CRequestMaker.save_wall(CSingletonMonobehaviour<CDataManager>.Instance.user.wall, callback);

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}
	#endregion Wall

	#region TeamPreset
	/// <summary>
	/// Sends the two slot assignments to the server only; the local presets are not changed here.
	/// </summary>
	public static void change_preset_slot( byte preset_number_01, byte slot_number_01, int ref_char_idx_01, byte preset_number_02, byte slot_number_02, int ref_char_idx_02, System.Action<PresetSlotChangeAck> callback)
	{
		CApiRequest request = CRequestMaker.change_preset_slot(preset_number_01, slot_number_01, ref_char_idx_01, preset_number_02, slot_number_02, ref_char_idx_02, response =>
		{
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// The local active preset switches only after the server acknowledges the change, and the core
	/// manager is then refreshed.
	/// </summary>
	public static void change_active_preset( byte preset_number, System.Action<string> callback )
	{
		CApiRequest request = CRequestMaker.change_active_preset(preset_number, response =>
		{
			CSingletonMonobehaviour<CDataManager>.Instance.user.set_active_preset_number(preset_number);
			CSingletonMonobehaviour<CCoreManager>.Instance.refresh();
			callback(response);
		});

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    /// <summary>
    /// The new preset is made active first. If is_copy is 1, a copy of from_preset is added under
    /// to_preset_number; any other value builds the preset from the user's heroes and refreshes the
    /// core manager.
    /// </summary>
    public static void add_new_preset( byte is_copy, byte from_preset_number, byte to_preset_number, System.Action<string> callback )
    {
		CApiRequest request = CRequestMaker.add_new_preset(is_copy, from_preset_number, to_preset_number, response =>
        {
			CSingletonMonobehaviour<CDataManager>.Instance.user.set_active_preset_number( to_preset_number);
			if( is_copy == 1){
				TeamPreset from_preset = CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.find( obj => obj.preset_number == from_preset_number);
				TeamPreset to_preset = new TeamPreset();
				to_preset.overwrite(from_preset);
				to_preset.preset_number = to_preset_number;
				CSingletonMonobehaviour<CDataManager>.Instance.user.team_presets.add( to_preset);
			}else{
				TeamPresetInventory.make_presets_by_hero(CSingletonMonobehaviour<CDataManager>.Instance.user, to_preset_number);
				CSingletonMonobehaviour<CCoreManager>.Instance.refresh();
			}
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);    
    }
    /// <summary>
    /// Before sending, this works out which ammo and accessory items the new item forces off. Both
    /// keys are read, so find_auto_takeoff_items must return entries for Ammo and Accessory. A
    /// value above 0 is the id of an item to take off, and after success that group is cleared to
    /// 0.
    /// </summary>
    public static void equip_item( TeamSlot slot, EQUIP_GROUP equip_group, byte preset_number, int ref_char_idx, EQUIP_GROUP group, int ref_item_idx, long item_idx, System.Action<string> callback)
	{
        RefItemList equip_item = RefItemList.get_item(ref_item_idx);
        Dictionary<EQUIP_GROUP, long> takeoff_items = slot.find_auto_takeoff_items(equip_item);
        
		CApiRequest request = CRequestMaker.equip_item(preset_number, ref_char_idx, group, ref_item_idx, item_idx, takeoff_items[EQUIP_GROUP.Ammo], takeoff_items[EQUIP_GROUP.Accessory], response =>
		{
			slot.update_equip_items( equip_group, item_idx, ref_item_idx);

			// 무기 교체시 자동 해제된 아이템도 정보 교체
			if (takeoff_items[EQUIP_GROUP.Ammo] > 0)
				slot.update_equip_items(EQUIP_GROUP.Ammo, 0, 0);

			if (takeoff_items[EQUIP_GROUP.Accessory] > 0)
				slot.update_equip_items(EQUIP_GROUP.Accessory, 0, 0);

			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Auto-removals are computed against the hero's basic weapon taken from RefHero, not against
	/// the item being removed.
	/// </summary>
	public static void takeoff_item(TeamSlot slot, EQUIP_GROUP equip_group, byte preset_number, int ref_char_idx, long item_idx, System.Action<string> callback)
	{
		Item item = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find(obj => obj.item_idx == item_idx);

        RefItemList weapon_item = RefItemList.get_item(RefHero.find(ref_char_idx).basic_item_id);
        Dictionary<EQUIP_GROUP, long> takeoff_items = slot.find_auto_takeoff_items(weapon_item);
        
		CApiRequest request = CRequestMaker.takeoff_item(preset_number, ref_char_idx, item_idx, takeoff_items[EQUIP_GROUP.Ammo], takeoff_items[EQUIP_GROUP.Accessory], response =>
		{
			// 무기 해제시 기본 무기로 돌아간다.
			if (equip_group == EQUIP_GROUP.Weapon)
			{
                // The group written is CPopupEquip.ref_equip_gruop, set to item_idx 0 with the
                // hero's basic_item_id from the table manager.
                slot.update_equip_items(CPopupEquip.ref_equip_gruop, 0, CSingletonMonobehaviour<CTableManager>.Instance.hero[ref_char_idx].basic_item_id);

                // 무기 해제시 자동 해제된 아이템도 정보 교체
                if (takeoff_items[EQUIP_GROUP.Ammo] > 0)
                    slot.update_equip_items(EQUIP_GROUP.Ammo, 0, 0);

                if (takeoff_items[EQUIP_GROUP.Accessory] > 0)
                    slot.update_equip_items(EQUIP_GROUP.Accessory, 0, 0);
            }
			else
			{
                slot.update_equip_items(CPopupEquip.ref_equip_gruop, 0, 0);
            }

			CSingletonMonobehaviour<CDataManager>.Instance.save();
			callback(response);
		});

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

	/// <summary>
	/// Sends only the item id and forwards the callback; no local slot is updated here.
	/// </summary>
	public static void takeoff_item_all( long item_idx, System.Action<string> callback)
	{
		CApiRequest request = CRequestMaker.takeoff_item_all(item_idx, callback);        
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
	}

    #endregion TeamPreset

    #region Survival

    /// <summary>
    /// Starting a survival run, and adding a ticket, both replace the whole local survival_state
    /// with the server's object.
    /// </summary>
    public static void start_survival(System.Action<SurvivalState> callback)
    {
        CApiRequest request = CRequestMaker.start_survival(response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state = response;
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

    /// <summary>
    /// The stage sent is the survival manager's current stage at call time. The response then
    /// updates the refill time, the cleared stage and the mailbox count.
    /// </summary>
    public static void end_survival(System.Action<SurvivalEndAck> callback)
    {
        int stage = CSingletonMonobehaviour<CGameManager>.Instance.survival_manager.current_stage;
        CApiRequest request = CRequestMaker.end_survival(stage, response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.update_remain_time(response.refill_remain_time);
            CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.update_stage(response.cleared_stage);
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_mailbox_count(response.remain_mail_count);
            // The best survival score only rises; a run below it leaves it as it was.
            CSingletonMonobehaviour<CDataManager>.Instance.user.account.best_score_survival = System.Math.Max(CSingletonMonobehaviour<CDataManager>.Instance.user.account.best_score_survival, response.cleared_stage);

            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

    public static void add_survival_ticket(System.Action<SurvivalState> callback)
    {
        CApiRequest request = CRequestMaker.add_survival_ticket(response =>
        {
            CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state = response;
            callback(response);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
    }

	public static void cancel_survival(System.Action<SurvivalCancelAck> callback)
	{
        CApiRequest request = CRequestMaker.cancel_survival(response =>
        {
            callback(response);
			CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.update_remain_time(response.refill_remain_time);
        });

        CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);

    }

    #endregion Survival

		#region Laboratory Skill
		/// <summary>
		/// Skill points always come from the response. Cash is updated only when the purchased lab
		/// entry has a positive cash_cost, so purchases paid only in points leave cash alone.
		/// </summary>
		public static void buy_lab_skill(int ref_lab_idx, System.Action<BuyLabSkillAck> callback)
		{
			CApiRequest request = CRequestMaker.buy_lab_skill(ref_lab_idx, response =>
			{
				CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_skillpoint(response.skill_point);
				if (response.skill != null)
				{
					CSingletonMonobehaviour<CDataManager>.Instance.user.lab_skill_inventory.add(response.skill);
					if(RefLaboratory.find(response.skill.ref_lab_idx).cash_cost > 0){
						CSingletonMonobehaviour<CDataManager>.Instance.user.account.update_cash(response.cash);
					}
				}

				callback(response);


				// need_reset is checked only after the callback has run; when it is set, client
				// data is reset and the game moves to the login page.
				if (response.need_reset)
				{
					CSingletonMonobehaviour<CDataManager>.Instance.reset_client_data();
					CSingletonMonobehaviour<CGameManager>.Instance.move_to_login_page();
				}
			});

			CSingletonMonobehaviour<CMirotraApiManager>.Instance.send(request);
		}
		#endregion Laboratory Skill
}
