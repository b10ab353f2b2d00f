/*
 * Holds the player's user record, game progress data and sound options, and persists them in
 * PlayerPrefsPro. initialize must run first: it initialises PlayerPrefsPro, then loads game data
 * and options, creating first-run defaults when no saved entry exists. The user record comes
 * either from the server through update_from_server, which overlays any locally saved copy, or
 * only from local storage. The user record is stored under the guest id, the other two under fixed
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using GameServer.Models.userdata;

[System.Serializable]
public class GameData
{
	public int		resource					= 0;
	public bool		can_see_intro				= false;
	public bool		can_request_review			= false;
	/// <summary>
	/// Ids of items still flagged as new; entries are removed through remove_from_new_item.
	/// </summary>
	public List<long> caching_new_item			= new List<long>();
	public long		off_time					= 0;
	public int		use_bomb					= CONSTANTS.NONE;
}

[System.Serializable]
public class GameOption
{
	public SOUND_VOLUME		sound_bgm;
	public SOUND_VOLUME		sound_fx;
	public ALARM_STATE		alarm;
	public bool				is_opened_ranking_popup;

	public static float sound_bgm_volume()
	{
		// The enum's numeric value is treated as a percentage, so a member with value 50 gives a
		// volume of 0.5.
		return (byte)CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm * 0.01f;
	}

	public static float sound_fx_volume()
	{
		return (byte)CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx * 0.01f;
	}

	public static bool is_mute_sound_bgm()
	{
		// A volume whose numeric value is 0 counts as muted.
		return (byte)CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_bgm == 0;
	}

	public static bool is_mute_sound_fx()
	{
		return (byte)CSingletonMonobehaviour<CDataManager>.Instance.game_option.sound_fx == 0;
	}

	public static void ranking_popup_opened()
	{
		CSingletonMonobehaviour<CDataManager>.Instance.game_option.is_opened_ranking_popup = true;
		// Saves straight away so the flag survives a restart.
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	public static bool is_ranking_opened()
	{
		return CSingletonMonobehaviour<CDataManager>.Instance.game_option.is_opened_ranking_popup;
	}
}

public class CDataManager
	: CSingletonMonobehaviour<CDataManager>
{
	/// <summary>
	/// Public, unlike the other two keys below, so code outside this class can refer to the game
	/// data entry.
	/// </summary>
	public static readonly string key_game_data		= "game_data";

	public User user;

	public GameData game_data = new GameData();
	public GameOption game_option = new GameOption();

	private readonly string key_user_data			= "user_data";
	private readonly string key_game_option			= "game_option";

	public void initialize()
	{
		PlayerPrefsPro.Init("IXDARA");

		load_gamedata();
		load_gameoption();
	}

	public void save()
	{
		// Delegates to CGameManager.save instead of writing to PlayerPrefsPro here.
		CSingletonMonobehaviour<CGameManager>.Instance.save();
	}

	public void save_to_client()
	{
		// The user record is keyed by guest id, so each guest account keeps its own local copy.
		PlayerPrefsPro.SetClass(user.account.guest_id, user);
		PlayerPrefsPro.SetClass(key_game_data, game_data);
		PlayerPrefsPro.SetClass(key_game_option, game_option);
	}

	public void update_from_server(User server_data)
	{
		// Starts from a new User rather than reusing the current one, so nothing from the previous
		// user object carries over before the server data is applied.
		user = new GameServer.Models.userdata.User();

		user.update_from_server(server_data);

		// A stored guest id means local data may exist, and it is merged on top of the server
		// values.
		if (CSingletonMonobehaviour<CMirotraApiManager>.Instance.has_guest_id() == true)
		{
			apply_from_local_data();
		}
	}

	public void create_user_by_local_data()
	{
		if (CSingletonMonobehaviour<CMirotraApiManager>.Instance.has_guest_id() == false)
			throw new System.Exception("Local data is empty!!");

		// Can set user to null if a guest id exists but nothing is stored under it.
		this.user = load_local_data();
	}

	private User load_local_data()
	{
		string guest_id = CSingletonMonobehaviour<CMirotraApiManager>.Instance.load_guest_id();
		if (PlayerPrefsPro.HasKey(guest_id) == false)
			return null;

		return PlayerPrefsPro.GetClass<User>(guest_id);
	}

	private void apply_from_local_data()
	{
		User user = load_local_data();
		// Missing local data leaves the server values untouched.
		if (user != null)
			this.user.update(user);
	}

	public void load_gamedata()
	{
		if (PlayerPrefsPro.HasKey(key_game_data) == false)
		{
			// The language is chosen from the system setting only on first run; any language not
			// listed falls back to English.
			switch (Application.systemLanguage.ToString())
			{
				case "Korean"				: Localization.language = "Korean";					break;
				case "English"				: Localization.language = "English";				break;
				case "Japanese"				: Localization.language = "Japanese";				break;
				case "ChineseSimplified"	: Localization.language = "ChineseSimplified";		break;
				case "ChineseTraditional"	: Localization.language = "ChineseTraditional";		break;
				case "Spanish"				: Localization.language = "Spanish";				break;
				case "French"				: Localization.language = "French";					break;
				case "Portuguese"			: Localization.language = "Portuguese";				break;
				case "German"				: Localization.language = "German";				break;
				case "Russian"				: Localization.language = "Russian";				break;
				case "Indonesian"			: Localization.language = "Indonesian";				break;
				default						: Localization.language = "English";				break;
			}

			game_data							= new GameData();
			// First-run starting values: 60 resource, and the intro and review request both
			// enabled.
			game_data.resource					= 60;
			game_data.can_see_intro				= true;
			game_data.can_request_review		= true;
			game_data.caching_new_item.Clear();
			game_data.off_time					= 0;
		}
		else
		{
			game_data	= PlayerPrefsPro.GetClass<GameData>(key_game_data);
		}
	}

	public void load_gameoption()
	{
		if (PlayerPrefsPro.HasKey(key_game_option) == false)
		{
			game_option								= new GameOption();
			game_option.sound_bgm					= SOUND_VOLUME.Low;
			game_option.sound_fx					= SOUND_VOLUME.Middle;
			game_option.alarm						= ALARM_STATE.On;

			// Must come after game_option is assigned, because sound_fx_volume reads game_option
			// through the singleton instance. A loaded option set does not update the sound volume
			// here.
			NGUITools.soundVolume = GameOption.sound_fx_volume();
		}
		else
		{
			game_option = PlayerPrefsPro.GetClass<GameOption>(key_game_option);
		}
	}


	public void reset_client_data(byte map_idx)
	{
		// The map and gold are changed first, so the game data sent to the server already includes
		// the reset.
		CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.update_map(map_idx);
		CSingletonMonobehaviour<CDataManager>.Instance.user.reset_gold();

		string gamedata = CSingletonMonobehaviour<CDataManager>.Instance.user.make_gamedata();
		CMirotraApiSender.save_game_data(gamedata);

		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	public void reset_client_data()
	{
		CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.reset_level();
		CSingletonMonobehaviour<CDataManager>.Instance.user.wall.reset_level();

		// user.stage
		CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.reset_stage(CSingletonMonobehaviour<CDataManager>.Instance.user.survival_state.cleared_stage);

		// user.gold
		CSingletonMonobehaviour<CDataManager>.Instance.user.reset_gold();

		// dont reset user.inspection

		// save from client
		CSingletonMonobehaviour<CDataManager>.Instance.save();
	}

	public void remove_from_new_item(long item)
	{
		// List.Remove removes only the first matching entry and does nothing if the id is absent.
		game_data.caching_new_item.Remove(item);
	}

	public void remove_from_new_item(List<long> items)
	{
		for (int i=0; i<items.Count; ++i)
		{
			game_data.caching_new_item.Remove(items[i]);
		}
	}
}
