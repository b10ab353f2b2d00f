/*
 * Runs startup, sign-in and the wave loop of a battle. Awake loads localization and tables, sets
 * up a CStateManager in READY, registers the login and error callbacks, and starts the Facebook
 * login, which loads the login scene additively. After login and store sign-in succeed, the saved
 * map scene is loaded and initialize_battle sets up every manager and puts state into READY. From
 * then on routine_update reads state each frame. The READY, ENTER, CLEAR and OVER handlers each
 * set it to WAIT and then start a coroutine or send a message that moves play on. LateUpdate turns
 * IDLE into CLEAR once no monsters remain.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GameServer.Models;
using GameServer.Models.userdata;
using GameServer.Models.Tournament;
using GameServer.Models.Account;
using UnityStandardAssets.ImageEffects;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// The public manager fields are never assigned in this class, so they must be set before
/// initialize_battle calls them.
/// </summary>
public class CGameManager : CSingletonMonobehaviour<CGameManager>
{
	public CHeroManager hero_manager;
	public CSkillManager skill_manager;
	public CWallManager wall_manager;
	public CSpawnManager spawn_manager;
	public CStageManager stage_manager;
	public CStageLightingManager stage_lighting_manager;
	public CBGMManager bgm_manager;
	public CLocalOffTimeManager local_offtime_manager;

	public GameMode mode;
	public GameState state;
	/// <summary>
	/// Set to false when a wave is entered and to true in game_over.
	/// </summary>
	public bool is_gameover;
	/// <summary>
	/// When this is true in NORMAL mode, routine_game_enter stops before spawning and waits for
	/// wave_start.
	/// </summary>
	public bool is_wave_pause;
    /// <summary>
    /// Started in Awake and stopped in initialize_battle, so it measures the time from startup
    /// until the first battle is ready.
    /// </summary>
    Stopwatch stopwatch;

    public int remain_freegold_time;

    /// <summary>
    /// Changed only by pause_buff and resume_buff; read through is_buff_on.
    /// </summary>
    [SerializeField]
    private BUFF_STATE buff_state;
    public CSurvivalTimeManager survival_manager { get; private set; }
    public CBattleClearTimeManager battle_time_manager { get; private set; }
    public CWall wall { get { return wall_manager.wall; } }
	public CStateManager game_state_manager { get; private set; }
    private GameObject scene_open;
	public System.Collections.Generic.List<RefHero> caching_new_hero { get; private set; }
	/// <summary>
	/// These three flags are recomputed by refresh_new_item, one for each equip_group 1 to 3 among
	/// the cached new items.
	/// </summary>
	public bool new_item_group1 { get; private set; }
	public bool new_item_group2 { get; private set; }
	public bool new_item_group3 { get; private set; }
    /// <summary>
    /// Counts kills toward the next MP grant and is reset to 0 after each grant.
    /// </summary>
    public int zombie_kill_count { get; private set; }

	private void Awake()
	{
		caching_new_hero = new System.Collections.Generic.List<RefHero>();
        new_item_group1 = false;
        new_item_group2 = false;
        new_item_group3 = false;
        zombie_kill_count = 0;
        remain_freegold_time = 0;

        stopwatch = new Stopwatch();
        stopwatch.Start();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;

		// The data table is loaded before the system table, and both are loaded before any code
		// that calls Localization.Get.
		TextAsset data_asset = Resources.Load<TextAsset>("tables/Localization_data");
		Localization.LoadCSV(data_asset, false);

		TextAsset system_asset = Resources.Load<TextAsset>("tables/Localization_system");
		Localization.LoadCSV(system_asset, true);

        CTableManager.Instance.initialize();
        survival_manager = gameObject.AddComponent<CSurvivalTimeManager>();
        battle_time_manager = gameObject.AddComponent<CBattleClearTimeManager>();

		initialize_game_state();
        RSC.Load("prefab/projectile");
        RSC.Load("prefab/hit_effect");
        RSC.Load("prefab/HUD");
        RSC.Load("prefab/wall");
        CUnityServiceManager.Instance.initialize(UNITY_SERVICE.ADS);
        CUnityServiceManager.Instance.initialize(UNITY_SERVICE.ANALYTICS);
        CUnityServiceManager.Instance.initialize(UNITY_SERVICE.IN_APP_PURCHASING);

        // Server replies come back into this class only through these two callbacks, so they must
        // be registered before the login starts.
        CMirotraApiManager.Instance.add_login_callback(on_login);
		CMirotraApiManager.Instance.add_error_callback(on_error);
        wall_manager.initialize_delegates();
        
		CUIManager.create_ui();
        CUIManager.Instance.remove_audiolistener();
        // The login scene is loaded additively, so this scene and this manager stay loaded;
        // load_game_map unloads the login scene later.
        CSingletonMonobehaviour<FacebookLoginManager>.Instance.callback_initialized = () =>
        {
            SceneManager.LoadScene("login", LoadSceneMode.Additive);
        };
        CSingletonMonobehaviour<FacebookLoginManager>.Instance.initialize();
        // This loop runs for the life of the object; restart stops it and starts it again.
        StartCoroutine(routine_update());
    }

	/// <summary>
	/// Registers the three mode states and enters READY; initialize_battle later switches to
	/// NORMAL.
	/// </summary>
	private void initialize_game_state()
	{
		game_state_manager = gameObject.AddComponent<CStateManager>();
		game_state_manager.initialize(STATE_OBJECT_TYPE.ATTACH_TO_SINGLE_OBJECT);
		
		game_state_manager.add<CReadyGameState>(GameStateDefine.STATE.READY);
        game_state_manager.add<CNormalGameState>(GameStateDefine.STATE.NORMAL);
        game_state_manager.add<CSurvivalGameState>(GameStateDefine.STATE.SURVIVAL);

        game_state_manager.change_state(GameStateDefine.STATE.READY);
	}

	private void on_login(User user)
	{
        // A banned account stops here, before any user data is loaded.
        if (user.account.ban_remain_time > 0)
        {
            // user is banned display and show popup and close game
            on_ban_user(user.account.ban_remain_time);
            return;
        }

        CDataManager.Instance.initialize();
        CDataManager.Instance.update_from_server(user);

        CTournamentManager.Instance.update_exit_flag(CDataManager.Instance.user.account.is_first_enter_after_expedition);

		// On the first entry after an expedition, map progress is reset to map 1.
		if(CDataManager.Instance.user.account.is_first_enter_after_expedition == 1)
		{
		    CDataManager.Instance.user.stage_progress.update_map(1);
		}

        on_loaded_facebook_friends();
	}

    /// <summary>
    /// Both buttons quit the app. The loading screen is hidden first so the popup can be seen.
    /// </summary>
    private void on_ban_user(float remain_time)
    {
        CMessageBoxOneButton.callback_negative = () =>
        {
            CMirotraUtility.quit();
        };
        CMessageBoxOneButton.callback_positive = () =>
        {
            CMirotraUtility.quit();
        };

        string title = Localization.Get("popup_onebutton/title@ban");
        // The float is cast to long, which drops the fraction, so 90.7 becomes 90.
        string time = CMirotraUtility.convert_to_time_v4((long)remain_time);
        string content = string.Format(Localization.Get("popup_onebutton/txt@ban"), time);
        string negative_msg = Localization.Get("button_cancel");
        string positive_msg = Localization.Get("button_ok");

        CLoadingManager.Instance.hide();
        CMessageBoxOneButton.show(title, content, positive_msg);
    }

    private void on_loaded_facebook_friends()
    {
        // The network spinner stays up until on_store_platform_succeeded hides it.
        CNetLoading.show();
        CMirotraApiManager.Instance.on_store_login_callback = on_store_platform_succeeded;
        CMirotraApiManager.Instance.initialize_store_platform();
    }

    /// <summary>
    /// Only ChangeAccount replaces the user data with ack.user. Any other error code goes on with
    /// the current data, saves client data and loads the map.
    /// </summary>
    private void on_store_platform_succeeded(LoginWithStoreAck ack)
    {
        CNetLoading.hide();
        Debug.Log("store result : " + ack.error_code);

        if (ack.error_code == ErrorCode.ChangeAccount)
        {
            CMirotraApiManager.Instance.update_user(ack.user);
            CDataManager.Instance.update_from_server(ack.user);
        }

        CMirotraApiSender.save_client_data();
        load_client_scene();
    }
    
	public void load_client_scene()
	{
		CLoadingManager.Instance.update_progress(0.6f);
        load_game_map(CDataManager.Instance.user);
	}

    /// <summary>
    /// Forces map 1 when not on an expedition and loads the scene named "map_" plus map_idx; for
    /// example, map_idx 3 loads "map_3". When loading ends, after_map_loaded runs; the progress
    /// callback is empty.
    /// </summary>
    private void load_game_map(User user)
    {
        SceneManager.UnloadSceneAsync("login");
        Debug.Log(CDataManager.Instance.user.gold);
        Debug.Log(CDataManager.Instance.user.account.nickname);

        if (user.account.expedition_now == 0)
        {
            CDataManager.Instance.user.stage_progress.update_map(1);
        }

        string map_level = "map_" + CDataManager.Instance.user.stage_progress.map_idx;
        StartCoroutine(CAsyncSceneLoader.routine_load_by_name(map_level, LoadSceneMode.Additive, (progress) =>
        {

        }, () =>
        {
            after_map_loaded();
        }));
    }

    /// <summary>
    /// Handles server errors by error code. Codes that are not listed are only logged.
    /// </summary>
    private void on_error(ErrorCodeAck error, CApiRequest request)
	{
        Debug.Log(string.Format("on_error : {0}, {1}, {2}", (int)error.error_code, error.error, request.uri));
		switch(error.error_code)
		{
		case ErrorCode.NotFoundAccount :
                // Removes the stored guest id so that login_guest signs in as a new guest.
                CMirotraApiManager.Instance.delete_guest_id();
			CMirotraApiManager.Instance.login_guest();
			break;
		case ErrorCode.NotEnoughSkillLevel :
			Debug.Log("선행 스킬의 레벨이 부족함");
			break;
		case ErrorCode.AlreadyOpenedSkill :
			Debug.Log("이미 열려 있는 스킬임");
			break;
		case ErrorCode.NotenoughSkillPoint :
			Debug.Log("스킬 포인트가 부족함");
			break;
		// The popup callbacks are static, so they are set before show. OK opens the main list if
		// it is hidden and scrolls the shop to in-app items; cancel does nothing.
		case ErrorCode.NotEnoughCash :
            Debug.Log("캐시가 부족함");
			CMessageBoxTwoButton.callback_positive = delegate
			{
                if(CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).activeSelf == false)
                {
                    CMainList.show();
                }
                    
				CUIManager.Instance.get_component<CMainList>().shop.scroll_to_inapp();
			};
			CMessageBoxTwoButton.callback_negative = delegate
			{
			};
			
			string lack_cash_title = Localization.Get("popup_twobutton/title@lack_cash");
			string lack_cash_content = Localization.Get("popup_twobutton/txt@lack_cash");
			string lack_cash_negative_msg = Localization.Get("button_cancel");
			string lack_cash_positive_msg = Localization.Get("button_ok");

			CMessageBoxTwoButton.show(lack_cash_title,lack_cash_content,lack_cash_negative_msg,lack_cash_positive_msg);
			break;
		case ErrorCode.NoMoreCraftsman :
                Debug.Log("수리공 부족함");
			CMessageBoxTwoButton.callback_positive = delegate
			{
				// The item panel's on_repairman_add is called after a delay of 0.05 seconds.
				CUIManager.Instance.get_component<CMainList>().item.Invoke("on_repairman_add",0.05f);
			};
			CMessageBoxTwoButton.callback_negative = delegate
			{
			};
			
			string lack_craftsman_title = Localization.Get("popup_twobutton/title@lack_craftsman");
			string lack_craftsman_content = Localization.Get("popup_twobutton/txt@lack_craftsman");
			string lack_craftsman_negative_msg = Localization.Get("button_cancel");
			string lack_craftsman_positive_msg = Localization.Get("button_hire");
			
			CMessageBoxTwoButton.show(lack_craftsman_title,lack_craftsman_content,lack_craftsman_negative_msg,lack_craftsman_positive_msg);
			break;
        case ErrorCode.Ban:
                // Uses the ban time stored on the cached user, not a value from the error.
                on_ban_user(CDataManager.Instance.user.account.ban_remain_time);
            break;
        case ErrorCode.NetworkError:
            CNetworkErrorManager.on_network_error(request);
            break;
        case ErrorCode.SystemError:
            break;
        }
	}

    private void resize_camera()
    {
        Camera.main.fieldOfView = CUIManager.Instance.get_3dcamera_ratio();
    }

    private void after_map_loaded()
    {
        CLoadingManager.Instance.update_progress(0.8f);
        StartCoroutine(routine_after_map_loaded());
    }

    /// <summary>
    /// Waits until the progress bar has animated to 1. The loading scene is then destroyed in
    /// either branch; on the intro branch routine_opening keeps running, so the battle starts about
    /// 19.5 seconds later.
    /// </summary>
    private IEnumerator routine_after_map_loaded()
    {
        yield return StartCoroutine(CLoadingManager.Instance.begin_auto_progress(1));
        resize_camera();

        if (CDataManager.Instance.game_data.can_see_intro == true)
        {
            scene_open = Instantiate(Resources.Load("prefab/effect/zombie_opening_scene001")) as GameObject;
            StartCoroutine(routine_opening());
        }
        else
        {
            CMainDay.show();
            yield return new WaitForEndOfFrame();
            initialize_battle();
        }
        CLoadingManager.Instance.destroy();
    }

    private IEnumerator routine_opening()
    {
        yield return new WaitForSeconds(19);
        CMainDay.show();
        yield return new WaitForSeconds(0.5f);
        scene_open.GetComponent<COpening>().restore();
        // Clearing can_see_intro makes later loads take the branch without the intro.
        DestroyImmediate(scene_open);
        CDataManager.Instance.game_data.can_see_intro = false;
        yield return new WaitForEndOfFrame();
        initialize_battle();
    }

    /// <summary>
    /// Setup that runs once after the map loads. Managers are initialized in a fixed order, the
    /// mode changes to NORMAL, and state becomes READY so routine_update starts the first round on
    /// its next frame.
    /// </summary>
    private void initialize_battle()
    {
        CMultipleUIObjectManager.Instance.make_objectpool(UI_STATE.TUTORIAL_POINTER, 10);

        StartCoroutine(CCoreManager.Instance.refresh_public_data_active_skill());
        StartCoroutine(CCoreManager.Instance.refresh_public_data_lab_skill());
        hero_manager.initialize();
        skill_manager.initialize();
        wall_manager.initialize();
        spawn_manager.initialize();
        stage_manager.initialize();
        stage_manager.change_stage_getter(new CNormalModeStageGetter());
        stage_lighting_manager.initialize();
        stage_lighting_manager.change_color();
        bgm_manager.initialize();
        local_offtime_manager.initialize();
        survival_manager.initialize();
        game_state_manager.change_state(GameStateDefine.STATE.NORMAL);
        CCoreManager.Instance.refresh();
        CDPSManager.Instance.initialize();
        CTutorialManager.Instance.initialize();
        gameObject.AddComponent<CTutorialAttack>();
        state = GameState.READY;
        CLocalNotificationManager.Instance.initialize();
        CGameEventNotifier.Instance.on_refresh_achievement_count();
        CGameEventNotifier.Instance.on_collect_gold(CDataManager.Instance.user.gold);
        Debug.LogFormat("{0} 초 뒤에 드론 출현!!", CDataManager.Instance.user.account.dronebox.remain_sec);
        gameObject.AddComponent<CServerInfoManager>().auto_check();
        CAnalyticsManager.initialize();
        CAnalyticsManager.game_login();
        stopwatch.Stop();
        // Integer division gives whole seconds; for example, 12,345 ms is reported as 12.
        CAnalyticsManager.loading_completed((int)(stopwatch.ElapsedMilliseconds / 1000));
        refresh_new_item();
        CUnityServiceManager.Instance.inapp.retry_pending_list();
    }

	/// <summary>
	/// The WAIT and IDLE states fall through the switch, so nothing runs until a coroutine or
	/// LateUpdate changes state.
	/// </summary>
	private IEnumerator routine_update()
	{
		while(true)
		{
			switch(state)
			{
			case GameState.READY:
				game_ready();
				break;
			case GameState.ENTER:
				game_enter();
				break;
			case GameState.CLEAR:
				game_clear();
				break;
			case GameState.OVER:
				game_over();
				break;
			}
            
			yield return null;
		}
	}

    /// <summary>
    /// Checks only in IDLE, which means monsters have been spawned. A monster count of 0 ends the
    /// wave by setting CLEAR.
    /// </summary>
    void LateUpdate()
    {
        if(state != GameState.IDLE)
        {
            return;
        }

        int monster_count = spawn_manager.get_monster_count();
        if(monster_count == 0)
        {
            state = GameState.CLEAR;
        }
    }


    private void game_ready()
	{
		Debug.Log("game_ready");
		// Setting WAIT first keeps routine_update from calling this again on the next frame.
		// Stopping by name only affects coroutines that were started by name, which is how this
		// one is started.
		state = GameState.WAIT;
		StopCoroutine("routine_game_ready");
		StartCoroutine("routine_game_ready");

		CCoreManager.Instance.update();
		CTournamentManager.Instance.initialize();
        CDroneManager.Instance.initialize();

        CPopupDailyGift.show();

		// The tournament reward and the rank popup are checked only when the player is not on an
		// expedition.
		if (CDataManager.Instance.user.account.expedition_now == 0)
		{
            CTournamentManager.Instance.reward_tournament_ranking();
			if(CTournamentManager.Instance.need_to_reset == true)
			{	
                CUIManager.Instance.show(UI_STATE.POPUP_EXPEDITION_RANK);
                CUIManager.Instance.get_component<CPopupExpeditionRank>().refresh();
                CUIManager.Instance.get_component<CPopupExpeditionRank>().hide_wait_object();
			}
		}
        check_reward_daily_time_event();
	}

    /// <summary>
    /// 준비 상태가 되면 업데이트 후 몬스터 출현 대기 상태로 변경한다
    /// </summary>
	private IEnumerator routine_game_ready()
	{
		game_state_manager.send_state_message(GameStateDefine.MESSAGE.REFRESH_UI);

		wall.refresh();
		hero_manager.spawn_all();

		yield return null;
		
		state = GameState.ENTER;
	}

    /// <summary>
    /// Uses the device's local clock, and the reply is ignored. For example, 13:59 has hour 13 and
    /// qualifies, while 14:00 does not.
    /// </summary>
    public void check_reward_daily_time_event()
    {
        // 오전 , 오후 체크
        int hour = System.DateTime.Now.Hour;

        // 12시 ~ 14시
        if (12 <= hour && hour < 14)
        {
            CMirotraApiSender.reward_daily_time_event((int)DailyTimeEventType.Daily_1200_1400, (GameServer.Models.Account.DailyTimeEventRewardAck obj) => { });
        }

        // 20시 ~ 22시
        if (20 <= hour && hour < 22)
        {
            CMirotraApiSender.reward_daily_time_event((int)DailyTimeEventType.Daily_2000_2200, (GameServer.Models.Account.DailyTimeEventRewardAck obj) => { });
        }
    }

    /// <summary>
    /// 몬스터 출현 대기 상태에서는 처형 상태로 변경하고 몬스터가 출현할 때까지 대기한다.
    /// </summary>
	private void game_enter()
	{
		// Like the other round handlers, it sets WAIT first so it runs only once; the battle timer
		// starts here and stops in game_clear.
		state = GameState.WAIT;
		is_gameover = false;
        battle_time_manager.begin();
		StopCoroutine("routine_game_enter");
		StartCoroutine("routine_game_enter");
	}


    /// <summary>
    /// 몬스터 출현 대기 상태에서는 처형 상태로 변경하고 몬스터가 출현할 때까지 대기한다.
    /// </summary>
	private IEnumerator routine_game_enter()
	{
		// A wave whose number is at or above the max wave is a boss wave. For example, with a max
		// of 10, wave 10 is BOSS.
		stage_manager.stage_type = StageType.WAVE;

		int max_wave = CDataManager.Instance.user.calculate_max_wave();
		if (stage_manager.get_current_wave_num() >= max_wave)
		{
			stage_manager.stage_type = StageType.BOSS;
		}

        if (stage_manager.get_current_wave_num() == 1)
        {
            stage_manager.get_item_drop_list();
        }

        // The rate popup is shown only on stage 21, when a review may be asked for and the mode is
        // NORMAL.
        if (stage_manager.get_current_stage_num() == 21 && 
            CDataManager.Instance.game_data.can_request_review == true &&
            game_state_manager.is_current_state(GameStateDefine.STATE.NORMAL))
        {
            CPopupRate.show();
        }

        yield return new WaitForEndOfFrame();

        // In the paused case state stays WAIT, and only wave_start spawns the monsters and sets
        // IDLE.
        if(game_state_manager.is_current_state(GameStateDefine.STATE.NORMAL) && is_wave_pause == true)
        {
            CUIManager.Instance.get_component<CMain>().set_visible_wave_start_ui(true);
        }
        else
        {
            yield return new WaitForSeconds(0.75f);
            game_state_manager.send_state_message(GameStateDefine.MESSAGE.SPAWN_MONSTER);
            state = GameState.IDLE;
        }
    }

    /// <summary>
    /// Only toggles the flag and the UI. It takes effect at the next routine_game_enter and does
    /// not stop a wave that is already spawned.
    /// </summary>
    public void wave_pause()
    {
        is_wave_pause = !is_wave_pause;
        CUIManager.Instance.get_component<CMain>().refresh_wave_pause_ui(is_wave_pause);
    }

    /// <summary>
    /// Does what the unpaused branch of routine_game_enter does, but without the 0.75 second delay.
    /// </summary>
    public void wave_start()
    {
        is_wave_pause = false;
        CUIManager.Instance.get_component<CMain>().set_visible_wave_start_ui(false);
        CUIManager.Instance.get_component<CMain>().refresh_wave_pause_ui(is_wave_pause);
        game_state_manager.send_state_message(GameStateDefine.MESSAGE.SPAWN_MONSTER);
        state = GameState.IDLE;
    }

    private void game_clear()
	{
		state = GameState.WAIT;
        battle_time_manager.end();
		StopCoroutine("routine_game_clear");
		StartCoroutine("routine_game_clear");
	}

	/// <summary>
	/// A normal wave gets CLEAR_WAVE and a new light color. A boss wave waits 2 seconds, sends
	/// REACH_STAGE, resets the wall, heroes and lighting, and turns off skills 10101 and 10103.
	/// Both cases then set ENTER for the next wave.
	/// </summary>
	private IEnumerator routine_game_clear()
	{
		if (stage_manager.stage_type == StageType.WAVE)
		{
			game_state_manager.send_state_message(GameStateDefine.MESSAGE.CLEAR_WAVE);
			stage_lighting_manager.change_color();
		}
		else if (stage_manager.stage_type == StageType.BOSS)
		{
            yield return new WaitForSeconds(2);
			game_state_manager.send_state_message(GameStateDefine.MESSAGE.REACH_STAGE);
            wall.refresh();
            hero_manager.reload_all_hero();
			stage_lighting_manager.initialize();
			stage_lighting_manager.change_color();
            skill_manager.turn_off_skill(10101);
            skill_manager.turn_off_skill(10103);
        }

		yield return null;
		
		state = GameState.ENTER;
	}

	/// <summary>
	/// No coroutine is started and state stays WAIT, so the round loop stays idle until restart or
	/// another caller sets a new state.
	/// </summary>
	private void game_over()
	{
		state = GameState.WAIT;
		is_gameover = true;
		game_state_manager.send_state_message(GameStateDefine.MESSAGE.GAMEOVER);
	}

    /// <summary>
    /// Public and not started in this class; it turns on grayscale for 5 seconds while the wall,
    /// units and skills play their game-over actions.
    /// </summary>
    public IEnumerator routine_game_over()
    {
        Camera.main.gameObject.GetComponent<Grayscale>().enabled = true;

        wall.broken();
        hero_manager.gameover_action_all();
        spawn_manager.gameover_action_all();
        skill_manager.turn_off_all_skill();

        CUIManager.Instance.hide_all();
        CUIManager.Instance.get_component<CMainList>().initialize();

        bgm_manager.play(CBGMManager.Type.GameOver);
        yield return new WaitForSeconds(5);
        Camera.main.gameObject.GetComponent<Grayscale>().enabled = false;

    }

	/// <summary>
	/// Resets the wall, heroes and lighting and sets ENTER. StopAllCoroutines then ends every
	/// coroutine on this object, including routine_update and any pending round routine, so
	/// routine_update is started again and picks up ENTER.
	/// </summary>
	public void restart()
	{
		game_state_manager.send_state_message(GameStateDefine.MESSAGE.REFRESH_UI);

		wall_manager.initialize();
        wall_manager.refresh();
        wall.refresh();
		hero_manager.spawn_all();
		
		stage_lighting_manager.initialize();
		stage_lighting_manager.change_color();

		state = GameState.ENTER;
		
		StopAllCoroutines();

		StartCoroutine(routine_update());
	}

	public void game_pause()
	{
		// A time scale of 0 also freezes WaitForSeconds in this object's coroutines until
		// game_resume.
		Time.timeScale = 0f;
        CUIManager.Instance.hide(UI_STATE.MAIN);
        Camera.main.gameObject.GetComponent<VignetteAndChromaticAberration>().enabled = true;
	}

	public void game_resume()
	{
		Time.timeScale = 1f;

		game_state_manager.send_state_message(GameStateDefine.MESSAGE.REFRESH_UI);
		Camera.main.gameObject.GetComponent<VignetteAndChromaticAberration>().enabled = false;
	}

    /// <summary>
    /// Skipped while a wave is running (IDLE); otherwise the pause status is passed to the current
    /// mode state.
    /// </summary>
    void OnApplicationPause(bool status)
    {
        if(state == GameState.IDLE)
        {
            return;
        }
        Debug.Log("OnApplicationPause ; " + status);
        game_state_manager.send_state_message(GameStateDefine.MESSAGE.ON_APPLICATION_PAUSE, status);
    }

	/// <summary>
	/// Saves locally first, then sends the client data to the server.
	/// </summary>
	public void save_user_game_info()
    {
        Debug.Log("save_user_game_info");
		CDataManager.Instance.save();
        CMirotraApiSender.save_client_data();   
	}

	public void reload_main()
	{
		// Single mode unloads every loaded scene, including additive ones, before loading start.
		SceneManager.LoadScene("start" , LoadSceneMode.Single);		// start 씬 로드
	}

	public void move_to_login_page()
	{
        Debug.Log("==================== move to login page =====================");
        CUIManager.Instance.hide_all();
        CGameCenterPluginManager.Instance.logout();
        // Time.timeScale stays set across scene loads, so it is reset to 1 before the start scene
        // reloads.
        game_resume();
        reload_main();
	}

    public void move_to_login_page_v2()
    {
        Debug.Log("==================== move to login page v2 =====================");
        CUIManager.Instance.hide_all();
        game_resume();
        reload_main();
    }

	public void on_new_hero_received(RefHero hero)
	{
        caching_new_hero.Add(hero);
        refresh_new_hero();
	}

	/// <summary>
	/// The menu button is refreshed only while it is active.
	/// </summary>
	public void refresh_new_hero()
	{
        if(CUIManager.Instance.get_object(UI_STATE.MENU_BUTTON).activeSelf == true)
        {
            CUIManager.Instance.get_component<CMenuButton>().refresh();
        }
	}

	/// <summary>
	/// Adds each item_idx to the cached list once and skips ids already cached. It then recomputes
	/// the group flags and refreshes the item panel if both it and the main list are active.
	/// </summary>
	public void on_new_item_received(System.Collections.Generic.List<Item> items)
	{
		foreach(var item in items)
		{
			if (CDataManager.Instance.game_data.caching_new_item.Contains(item.item_idx) == true)
			{
				continue;
			}
			CDataManager.Instance.game_data.caching_new_item.Add(item.item_idx);
		}	
		refresh_new_item();	
	
		if(CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).activeSelf == true && 
            CUIManager.Instance.get_component<CMainList>().item.gameObject.activeSelf == true)
		{
			CUIManager.Instance.get_component<CMainList>().item.refresh();
		}
	}

	/// <summary>
	/// Clears the flags and sets one for each equip_group found. Cached ids that are no longer in
	/// the user's items are skipped, and groups other than 1 to 3 are ignored; a cache with items
	/// in groups 1 and 3 gives true, false, true.
	/// </summary>
	public void refresh_new_item()
	{
        new_item_group1 = false;
        new_item_group2 = false;
        new_item_group3 = false;

		foreach(var instance_id in CDataManager.Instance.game_data.caching_new_item)
		{
			var item = CDataManager.Instance.user.items.find(x => x.item_idx == instance_id);
			if(item == null)
			{
				continue;
			}

			int group_num = RefItemList.get_item(item.ref_item_idx).equip_group;
			if(group_num == 1)
			{
				new_item_group1 = true;
			}
			else if(group_num == 2)
			{
			    new_item_group2 = true;
			}
			else if(group_num == 3)
			{
                new_item_group3 = true;
            }
		}

        if(CUIManager.Instance.get_object(UI_STATE.MENU_BUTTON).activeSelf == true)
        {
            CUIManager.Instance.get_component<CMenuButton>().refresh();
		}


        if (CUIManager.Instance.get_object(UI_STATE.MAIN_LIST).activeSelf == true &&
            CUIManager.Instance.get_component<CMainList>().item.gameObject.activeSelf == true)
        {
            CUIManager.Instance.get_component<CMainList>().item.refresh_new_icon();
        }

    } // refresh_new_item()

    public void refresh_zombie_kill_count(int add_value)
    {
        // Adds 1 MP once mana_after_each_kill times kills reaches 1, e.g. 0.25 needs 4 kills; a
        // value of 0 or less turns this off.
        float mana_after_each_kill = CCoreManager.Instance.get_public_data().lab_skill.mana_after_each_kill;
        if(mana_after_each_kill <= 0)
        {
            return;
        }

        // When several kills come at once, the extra kills are lost by the reset. With 0.25,
        // adding 6 at once gives 1.5, which grants 1 MP and sets the count back to 0, not 2.
        zombie_kill_count += add_value;
        if(1 <= mana_after_each_kill * zombie_kill_count)
        {
            CWall.mp_regen(1);
            zombie_kill_count = 0;
        }
    }

    /// <summary>
    /// Resets the survival stage to 0, restarts the countdown, and switches the mode to SURVIVAL.
    /// </summary>
    public void on_survival_started(SurvivalState survival_state)
    {
        survival_manager.reset_stage(0);
        survival_manager.restart_countdown();
        game_state_manager.change_state(GameStateDefine.STATE.SURVIVAL);
    }

    /// <summary>
    /// Only sends CANCEL_SURVIVAL; any mode change is left to the current state.
    /// </summary>
    public void on_survival_canceled()
    {
        CGameManager.Instance.game_state_manager.send_state_message(GameStateDefine.MESSAGE.CANCEL_SURVIVAL);
    }

    /// <summary>
    /// Returns to NORMAL mode and restarts the round loop from ENTER.
    /// </summary>
    public void on_survival_ended()
    {
        StopAllCoroutines();
        game_state_manager.change_state(GameStateDefine.STATE.NORMAL);
        restart();
    }

    /// <summary>
    /// A serialized field with no value set in the Inspector starts as ON, the first member of the
    /// enum.
    /// </summary>
    private enum BUFF_STATE { ON, OFF }
    public void pause_buff() { buff_state = BUFF_STATE.OFF; }
    public void resume_buff() { buff_state = BUFF_STATE.ON; }
    public bool is_buff_on() { return buff_state == BUFF_STATE.ON; }

    public void enter_the_store()
    {
        // Opens a fixed store page with Application.OpenURL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }

    /// <summary>
    /// Sends SAVE to the current mode state; save_user_game_info is the call that writes user data.
    /// </summary>
    public void save()
    {
        game_state_manager.send_state_message(GameStateDefine.MESSAGE.SAVE);
    }
}
