/*
 * A test screen for game-server API calls that wires UI buttons to request helpers and prints each
 * reply as text. Start caches the console and user-info input fields and hooks every button. On
 * login, the server's user is pushed into the shared data manager. The drop_boxes field carries
 * the last drop result between drop_item, open_itembox, open_itembox_all and view_dropbox. The
 * view_* methods read the cached user held by CDataManager, so they reflect the last login or
 * update, not a fresh fetch. Other handlers read numeric input boxes through get_inputvalue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using GameServer;
using GameServer.Type;
using GameServer.Models;
using GameServer.Models.userdata;
using GameServer.Models.Hero;
using GameServer.Models.Account;
using GameServer.Models.Item;
using GameServer.Models.Inventory;
using GameServer.Models.Skill;
using GameServer.Models.Rank;
using GameServer.Models.Monster;

/// <summary>
/// Each UI element is found by name with transform.Find, so the prefab must keep these exact child
/// names. A missing name makes Find return null, and the chained GetComponent call then throws.
/// </summary>
public class CApiTestManager : MonoBehaviour
{
	/// <summary>
	/// Holds the last drop_item reply and is null until the first drop. open_itembox removes
	/// entries from its drops list and open_itembox_all empties it, so this is the only local
	/// record of which boxes are still unopened.
	/// </summary>
	ItemDropAck drop_boxes = null;

	/// <summary>
	/// Console output goes here, written by print, add_print, clear_print and print_error.
	/// </summary>
	InputField input_console;
	/// <summary>
	/// Read-outs of cached user state go here, written by print_userinfo and the view_* methods.
	/// </summary>
	InputField input_userinfo;

	/// <summary>
	/// The data manager is initialized before anything else so that on_login can write the server
	/// user into it. Login results go to on_login and API failures go to on_error.
	/// </summary>
	void Start()
	{
		CSingletonMonobehaviour<CDataManager>.Instance.initialize();

		CSingletonMonobehaviour<CMirotraApiManager>.Instance.add_login_callback(on_login);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.add_error_callback(on_error);
		CSingletonMonobehaviour<CMirotraApiManager>.Instance.initialize_store_platform();

		//***** add button callbacks *****
		transform.Find("button_remove_user").GetComponent<Button>().onClick.AddListener(remove_user);
		transform.Find("button_dev_add_item").GetComponent<Button>().onClick.AddListener(dev_add_item);
		transform.Find("button_dev_add_craftsman").GetComponent<Button>().onClick.AddListener(dev_add_craftsman);
		transform.Find("button_dev_add_item_inventory").GetComponent<Button>().onClick.AddListener(dev_add_item_inventory);
		transform.Find("button_dev_add_cash").GetComponent<Button>().onClick.AddListener(dev_add_cash);
		transform.Find("button_dev_add_skillpoint").GetComponent<Button>().onClick.AddListener(dev_add_skillpoint);
		transform.Find("button_takemail").GetComponent<Button>().onClick.AddListener(take_mail);
		transform.Find("button_ranking").GetComponent<Button>().onClick.AddListener(ranking);
		transform.Find("button_facebook").GetComponent<Button>().onClick.AddListener(on_facebook);
		transform.Find("button_dropitem").GetComponent<Button>().onClick.AddListener(drop_item);
		transform.Find("button_openbox").GetComponent<Button>().onClick.AddListener(open_itembox);
		transform.Find("button_openbox_all").GetComponent<Button>().onClick.AddListener(open_itembox_all);
		transform.Find("button_repairitem_all").GetComponent<Button>().onClick.AddListener(repair_item_all);
		transform.Find("button_enhanceitem").GetComponent<Button>().onClick.AddListener(enhance_item);
		transform.Find("button_disassembleitem").GetComponent<Button>().onClick.AddListener(disassemble_item);
		transform.Find("button_repairitem").GetComponent<Button>().onClick.AddListener(repair_item);
		transform.Find("button_registerhero").GetComponent<Button>().onClick.AddListener(register_hero);
		transform.Find("button_openskill").GetComponent<Button>().onClick.AddListener(open_skill);
		transform.Find("button_upgradeskill").GetComponent<Button>().onClick.AddListener(upgrade_skill);
		transform.Find("button_view_heroes").GetComponent<Button>().onClick.AddListener(view_heroes);
		transform.Find("button_view_items").GetComponent<Button>().onClick.AddListener(view_items);
		transform.Find("button_view_skills").GetComponent<Button>().onClick.AddListener(view_skills);
		transform.Find("button_view_account").GetComponent<Button>().onClick.AddListener(view_account);
		transform.Find("button_view_dropbox").GetComponent<Button>().onClick.AddListener(view_dropbox);
		transform.Find("button_view_mailbox").GetComponent<Button>().onClick.AddListener(view_mailbox);
		transform.Find("button_view_buffskill").GetComponent<Button>().onClick.AddListener(view_buffskill);
		//***** console *****
		input_console = transform.Find("input_console").GetComponent<InputField>();
		//***** user info *****
		input_userinfo = transform.Find("input_userinfo").GetComponent<InputField>();


		// Only the login panel starts visible. start_loading later hides it, and on_login hides
		// the loading and ranking panels again.
		transform.Find("panel_loading").gameObject.SetActive(false);
		transform.Find("panel_ranking").gameObject.SetActive(false);
		transform.Find("panel_login").gameObject.SetActive(true);

		Debug.Log(SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// Redrawn on every GUI pass as a small button in the top-left corner; pressing it leaves this
	/// test scene for the "main" scene.
	/// </summary>
	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 70, 30), "x") == true)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("main");
		}
	}

	/// <summary>
	/// Runs once the API manager reports a login. The server user replaces the cached data, the
	/// account token is shown in input_token, and the mailbox badge is set from the login reply.
	/// The timer started by start_loading is stopped by name, which matches how it was started with
	/// a string.
	/// </summary>
	void on_login(User user)
	{
		CSingletonMonobehaviour<CDataManager>.Instance.update_from_server(user);
		Debug.Log(CSingletonMonobehaviour<CDataManager>.Instance.user.gold);

		Debug.Log(CSingletonMonobehaviour<CDataManager>.Instance.user.account.nickname);

		transform.Find("input_token").GetComponent<InputField>().text = user.account.token;

		print("Login completed.");

		transform.Find("panel_loading").gameObject.SetActive(false);
		transform.Find("panel_ranking").gameObject.SetActive(false);

		refresh_mailbox_count(user.account.mailbox_count);

		// Without this stop, the timer coroutine would keep rewriting the loading text forever,
		// because its loop never exits on its own.
		StopCoroutine("routine_loading_progress");
	}

	/// <summary>
	/// Public entry that hides the login panel and starts the loading timer; on_login is what ends
	/// it.
	/// </summary>
	public void start_loading()
	{
		transform.Find("panel_login").gameObject.SetActive(false);
		StartCoroutine("routine_loading_progress");
	}

	/// <summary>
	/// Counts elapsed seconds by adding Time.deltaTime once per frame and showing two decimals. For
	/// example, 90 frames at about 60 fps show "Loading... 1.50s". It yields null each frame and
	/// only ends when StopCoroutine is called.
	/// </summary>
	IEnumerator routine_loading_progress()
	{
		transform.Find("panel_loading").gameObject.SetActive(true);
		Text txt_progress = transform.Find("panel_loading").Find("txt_progress").GetComponent<Text>();
		float loading_time = 0;
		while (true)
		{
			loading_time += Time.deltaTime;
			txt_progress.text = string.Format("Loading... {0:F2}s", loading_time);
			yield return null;
		}
	}

	/// <summary>
	/// Every API failure ends up as one red console line holding the numeric error code, the error
	/// text and the request URI.
	/// </summary>
	void on_error(ErrorCodeAck error, CApiRequest request)
	{
		print_error(string.Format("{0}, {1}, {2}", (int)error.error_code, error.error, request.uri));
	}

	/// <summary>
	/// This instance method takes a string, so calls with a string resolve here rather than to
	/// Unity's static print. It replaces the console text and resets the colour to white, undoing
	/// any red left by print_error.
	/// </summary>
	void print(string message)
	{
		input_console.text = message + "\n\r";
		input_console.GetComponentInChildren<Text>().color = Color.white;
	}

	/// <summary>
	/// Appends instead of replacing, so batch handlers call clear_print once and then add one line
	/// for each reply.
	/// </summary>
	void add_print(string message)
	{
		input_console.text += message + "\n\r";
		input_console.GetComponentInChildren<Text>().color = Color.white;
	}

	void clear_print()
	{
		input_console.text = string.Empty;
	}

	/// <summary>
	/// Replaces the console text without a line ending and turns it red; the next print or
	/// add_print sets it back to white.
	/// </summary>
	void print_error(string message)
	{
		input_console.text = message;
		input_console.GetComponentInChildren<Text>().color = Color.red;
	}

	void print_userinfo(string message)
	{
		input_userinfo.text = message + "\n\r";
		input_userinfo.GetComponentInChildren<Text>().color = Color.white;
	}

	void reload_scene()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("lab_apiserver");
	}

	/// <summary>
	/// After the server confirms the removal, all local prefs are deleted and the test scene is
	/// reloaded, so the next launch starts with no stored login data.
	/// </summary>
	void remove_user()
	{
		CMirotraApiSender.DEV_REMOVE_USER("<dev-remove-user-key>", (response) =>
		{
			print(response);

			PlayerPrefsPro.DeleteAll();
			reload_scene();
		});
	}

	/// <summary>
	/// Both inputs come through get_inputvalue as long and are cast to int. Each returned Item
	/// becomes one line, closed by a separator.
	/// </summary>
	void dev_add_item()
	{
		long drop_item_idx = get_inputvalue("input_dev_item_idx");
		long drop_item_quantity = get_inputvalue("input_dev_item_quantity");

		CMirotraApiSender.DEV_ADD_ITEM((int)drop_item_idx, (int)drop_item_quantity, (response) =>
		{
			string log = "*** DEV ADD ITEM ***\n";
			for(int i=0; i<response.Count; ++i)
			{
				Item item = response[i];
				log += string.Format("idx {0},  ref item {1},  quantity {2},  level {3},  state {4}\n",
					item.item_idx, item.ref_item_idx, item.quantity, item.level, item.state);

			}
			log += "======================================================\n";

			print(log);
		});
	}

	/// <summary>
	/// Prints the craftsman count and cash returned by the server after the purchase.
	/// </summary>
	void dev_add_craftsman()
	{
		CMirotraApiSender.add_craftsman((response) =>
		{
			string log = "*** DEV ADD CRAFTSMAN ***\n";
			log += string.Format("current craftsman {0}\ncurrent cash {1}\n",
				response.current_quantity, response.current_cash);

			print(log);
		});
	}

	void dev_add_item_inventory()
	{
		CMirotraApiSender.add_item_inventory((response) =>
		{
			string log = "*** DEV ADD ITEM INVENTORY ***\n";
			log += string.Format("current item inventory {0}\ncurrent cash {1}\n",
				response.current_quantity, response.current_cash);

			print(log);
		});
	}

	void dev_add_cash()
	{
		// An empty box gives 0. Values beyond int range keep only their low 32 bits in the cast,
		// so 3000000000 becomes -1294967296.
		int cash_quantity = (int)get_inputvalue("input_dev_cash_quantity");

		CMirotraApiSender.DEV_ADD_CASH(cash_quantity, (cash) =>
		{
			string log = "*** DEV ADD CASH ***\n";
			log += string.Format("current cash {0}\n", cash);
			print(log);
		});
	}

	void dev_add_skillpoint()
	{
		int skillpoint_quantity = (int)get_inputvalue("input_dev_skillpoint_quantity");

		CMirotraApiSender.DEV_ADD_SKILLPOINT(skillpoint_quantity, (skill_point) =>
		{
			string log = "*** DEV ADD SKILLPOINT ***\n";
			log += string.Format("current skillpoint {0}\n", skill_point);
			print(log);
		});
	}

	void on_facebook()
	{
	}

	/// <summary>
	/// The log prefix is created outside the callback and captured by it. Zero or a negative
	/// remaining count shows only the count; otherwise the next mail entry is described. Either
	/// way, the badge is updated from remain_count.
	/// </summary>
	void take_mail()
	{
		string log = "Next mail info\n";
		long mail_index = get_inputvalue("input_takemail");
		CMirotraApiSender.take_mail(mail_index, (response) =>
		{
			if (response.remain_count <= 0)
			{
				log += string.Format("remain count : {0}", response.remain_count);
			}
			else
			{
				log += string.Format("idx {0}, reason {1}, reward type {2}, reward idx {3}, quantity {4}",
					response.next_mail_info.mailbox_idx, response.next_mail_info.reason, response.next_mail_info.reward_type, response.next_mail_info.reward_idx, response.next_mail_info.quantity);
			}

			print(log);

			refresh_mailbox_count(response.remain_count);
		});
	}

	/// <summary>
	/// Only shows the panel; on_login hides it again.
	/// </summary>
	void ranking()
	{
		transform.Find("panel_ranking").gameObject.SetActive(true);
	}
    /// <summary>
    /// The whole reply is stored in drop_boxes, replacing any earlier drop, so boxes from an older
    /// drop can no longer be opened here. The argument 0 is passed through as given.
    /// </summary>
    private void drop_item()
    {
        CMirotraApiSender.drop_item(0, (drop_result) =>
        {
            string log = string.Empty;

            this.drop_boxes = drop_result;

            log = string.Format("drop count : {0}\n", drop_result.drops.Count);
            for (int i = 0; i < drop_result.drops.Count; ++i)
            {
                ItemDropInfo info = drop_result.drops[i];
                log += string.Format("idx {0}, wave {1}, gacha {2}, monster {3}\n", info.drop_item_idx, info.wave_number, info.ref_gacha_idx, info.monster_type);
            }

            print(log);
        });
    }
    /// <summary>
    /// The box id must be positive, and a drop list must exist and contain that id. If any of these
    /// checks fails, the method returns without sending anything.
    /// </summary>
    private void open_itembox()
    {
        long drop_item_idx = get_inputvalue("input_openbox");

        if (drop_item_idx <= 0)
        {
            return;
        }

        if (this.drop_boxes == null)
        {
            return;
        }

        if (this.drop_boxes.drops == null)
        {
            return;
        }


        ItemDropInfo target = this.drop_boxes.drops.Find((obj) =>
        {
            return obj.drop_item_idx == drop_item_idx;
        });

        if (target == null)
        {
            return;
        }


        CMirotraApiSender.open_itembox(target, (response) =>
        {
            // Only Item and Gold replies print; any other result value leaves the console
            // unchanged.
            switch(response.result)
            {
                case ItemDropOpenAck.RewardResult.Item:
                    print(string.Format("idx {0},  ref item {1},  quantity {2},  level {3},  state {4}",
                        response.item.item_idx, response.item.ref_item_idx, response.item.quantity, response.item.level, response.item.state));
                    break;
                case ItemDropOpenAck.RewardResult.Gold:
                    print(string.Format("gold {0}", response.gold));
                    break;
            }
        });
        // The box is removed as soon as the request is sent, without waiting for the reply.
        // Opening the same id again then finds no target and returns silently.
        this.drop_boxes.drops.Remove(target);
    }

    private void open_itembox_all()
    {
        if (this.drop_boxes == null)
        {
            return;
        }

        if (this.drop_boxes.drops == null)
        {
            return;
        }

        // The console is cleared first so the add_print calls in each callback build one combined
        // list.
        this.clear_print();

        // One open request is sent for every box still held, each with its own info captured by
        // the lambda.
        for(int i=0; i<this.drop_boxes.drops.Count; ++i)
        {
            ItemDropInfo info = this.drop_boxes.drops[i];
            CMirotraApiSender.open_itembox(info, (response) =>
            {
                switch (response.result)
                {
                    case ItemDropOpenAck.RewardResult.Item:
                        add_print(string.Format("idx {0},  ref item {1},  quantity {2},  level {3},  state {4}",
                            response.item.item_idx, response.item.ref_item_idx, response.item.quantity, response.item.level, response.item.state));
                        break;
                    case ItemDropOpenAck.RewardResult.Gold:
                        add_print(string.Format("gold {0}", response.gold));
                        break;
                }
            });
        }
        // The list is emptied right after all requests are issued. view_dropbox then shows no
        // boxes, and a second press sends nothing.
        this.drop_boxes.drops.Clear();
    }

    /// <summary>
    /// Targets are chosen from the locally cached items whose state is BROKEN, not from a server
    /// query. Each one gets its own repair request, and replies are appended to the cleared
    /// console.
    /// </summary>
    private void repair_item_all()
    {
        clear_print();
        List<Item> targets = CSingletonMonobehaviour<CDataManager>.Instance.user.items.find_all((obj) =>
        {
            return obj.state == Item.ITEM_STATE.BROKEN;
        });


        for (int i=0; i<targets.Count; ++i)
        {
            // Copied into a local inside the loop so each callback line reports its own item.
            long item_idx = targets[i].item_idx;

            CMirotraApiSender.repair_item(item_idx, (response) =>
            {
                add_print(string.Format("[repair] idx {0}, remain sec {1}, craftsmen {2}", response.item_idx, response.duration, response.working_craftsmen));
            });
        }
    }

    private void repair_item()
    {
        long item_idx = get_inputvalue("input_repairitem");

        CMirotraApiSender.repair_item(item_idx, (response) =>
        {
            print(string.Format("[repair] idx {0}, remain sec {1}, craftsmen {2}", response.item_idx, response.duration, response.working_craftsmen));
        });
    }

    /// <summary>
    /// Reads a named InputField as a long, treating empty text as 0. long.Parse throws on text that
    /// is not a whole number or is outside the long range, so a typo in a box stops that button
    /// handler.
    /// </summary>
    private long get_inputvalue(string ui_name)
    {
        string text = transform.Find(ui_name).GetComponent<InputField>().text;

        if(string.IsNullOrEmpty(text))
        {
            return 0;
        }

        return long.Parse(text);
    }

    /// <summary>
    /// Prints the item id and the level reported by the server after enhancement.
    /// </summary>
    private void enhance_item()
    {
        long item_idx = get_inputvalue("input_enhanceitem");

        CMirotraApiSender.enhance_item(item_idx, (response) =>
        {
            print(string.Format("item {0}, level {1}", response.item_idx, response.level));
        });
    }

    /// <summary>
    /// Only the skill_point value from the reply is printed.
    /// </summary>
    private void disassemble_item()
    {
        long item_idx = get_inputvalue("input_disassembleitem");

        CMirotraApiSender.disassemble_item(item_idx, (response) =>
        {
            print(string.Format("skill point : {0}", response.skill_point));
        });
    }

    private void register_hero()
    {
        int char_idx = (int)get_inputvalue("input_registerhero");
        
        CMirotraApiSender.register_hero(char_idx, (response) =>
        {
        });
    }

    /// <summary>
    /// Hero and skill ids come from two separate boxes, and an empty box sends 0 for that id.
    /// </summary>
    private void open_skill()
    {
        int ch_idx = (int)get_inputvalue("input_openskill_char");
        int skill_idx = (int)get_inputvalue("input_openskill_skill");

        CMirotraApiSender.open_skill(ch_idx, skill_idx, (response) =>
        {
            print(string.Format("hero {0},  ref hero {1},  skill {2},  level {3},  group {4}",
                response.skill.hero_idx, response.skill.ref_char_idx, response.skill.ref_skill_idx, response.skill.level, response.skill.skill_group));
        });
    }

    /// <summary>
    /// Prints the reference hero, skill and new level from the reply.
    /// </summary>
    private void upgrade_skill()
    {
        int char_idx = (int)get_inputvalue("input_upgradeskill_char");
        int skill_idx = (int)get_inputvalue("input_upgradeskill_skill");

        CMirotraApiSender.upgrade_skill(char_idx, skill_idx, (response) =>
        {
            print(string.Format("ref hero {0},  skill {1},  level {2}",
                response.ref_char_idx, response.ref_skill_idx, response.level));
        });
    }



    /// <summary>
    /// Walks the cached hero list by index through get_count and get_at, one line per hero.
    /// </summary>
    private void view_heroes()
    {
        string log = "*** Hero Info ***\n";
        for (int i = 0; i < CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_count(); ++i)
        {
            Character hero_data = CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_at(i);
            log += string.Format("refchar {0},  level {1}\n", hero_data.ref_char_idx, hero_data.level);
        }

        input_userinfo.text = log;
    }

    /// <summary>
    /// Each item takes two lines: its id, reference, level, state and repair time, then its broken
    /// and normal payback values.
    /// </summary>
    private void view_items()
    {
        string log = "*** Item Info ***\n";

        for (int i = 0; i < CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_count(); ++i)
        {
            Item item_data = CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_at(i);
            log += string.Format("idx {0}, refitem {1}, level {2}, state {3}, remain time {4}\n    " +
                "[payback skillpoint] broken {5},  normal {6}\n",
                item_data.item_idx, item_data.ref_item_idx, item_data.level, item_data.state,
                item_data.repair_remain_time, item_data.broken_payback, item_data.normal_payback);
        }
        log += "=======================================\n" +
            "\n";

        input_userinfo.text = log;
    }

    /// <summary>
    /// A separator line is written whenever ref_char_idx differs from the previous skill, starting
    /// from 0. For ref_char_idx values 1, 1, 2 this gives a separator before the first 1 and
    /// another before 2. A leading hero with index 0 gets no separator, and only neighbouring
    /// skills are grouped.
    /// </summary>
    private void view_skills()
    {
        int owner_idx = 0;
        string log = "*** Skill Info ***\n";
        for (int i = 0; i < CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.skills.Count; ++i)
        {
            Skill skill_data = CSingletonMonobehaviour<CDataManager>.Instance.user.skill_inven.skills[i];
            if (skill_data.ref_char_idx != owner_idx)
            {
                owner_idx = skill_data.ref_char_idx;
                log += "-----------------------------------------------\n";
            }

            log += string.Format("refchar {0}, refskill {1}, level {2}, group {3}\n", skill_data.ref_char_idx, skill_data.ref_skill_idx, skill_data.level, skill_data.skill_group);
        }
        log += "=====================================================\n" +
            "\n";

        input_userinfo.text = log;
    }

    /// <summary>
    /// The items pair shows the number of cached items against account.item_inven; the crafts pair
    /// shows working_craftsmen against craftsman_inven.
    /// </summary>
    private void view_account()
    {
        UserAccount account = CSingletonMonobehaviour<CDataManager>.Instance.user.account;

        input_userinfo.text = string.Format(
            "*** Account Info ***\n idx [{0}], id [{1}], nick [{2}]\n " +
            "skill point {3}, cash {4}\n " +
            "items ({5}/{6}), crafts ({7}/{8})\n " +
            " expedition {9}",
            account.user_idx, account.social_id, account.nickname, account.skill_point, account.cash,
            CSingletonMonobehaviour<CDataManager>.Instance.user.items.get_count(), account.item_inven, account.working_craftsmen, account.craftsman_inven, account.expedition_now);
    }

    /// <summary>
    /// With no drop, or a null drops list, only the header is shown.
    /// </summary>
    private void view_dropbox()
    {
        string log = "*** DropBox Info ***\n";
        if(this.drop_boxes == null)
        {
            input_userinfo.text = log;
            return;
        }
        if (this.drop_boxes.drops == null)
        {
            input_userinfo.text = log;
            return;
        }

        for(int i=0; i<this.drop_boxes.drops.Count; ++i)
        {
            ItemDropInfo drop = this.drop_boxes.drops[i];
            // Format slots are numbered out of order, so "gacha id" shows ref_gacha_idx ({2}) and
            // "wave" shows wave_number ({1}).
            log += string.Format("idx {0}, gacha id {2}, wave {1}, monster {3}\n",
                drop.drop_item_idx, drop.wave_number, drop.ref_gacha_idx, drop.monster_type);
        }

        input_userinfo.text = log;
    }

    /// <summary>
    /// The count is shown in the remain_count text child of the mailbox button, which acts as the
    /// badge.
    /// </summary>
    private void refresh_mailbox_count(int mail_count)
    {
        Text txt_mail_count = transform.Find("button_view_mailbox").Find("remain_count").GetComponent<Text>();
        txt_mail_count.text = mail_count.ToString();
    }

    /// <summary>
    /// The user-info box is cleared first. Reward details are requested only when the server
    /// reports at least one mail, so an empty mailbox leaves the box blank.
    /// </summary>
    private void view_mailbox()
    {
        CMirotraApiSender.get_mailbox_count((quantity_ack) =>
        {
            print_userinfo(string.Empty);
            refresh_mailbox_count(quantity_ack.mail_count);

            if (quantity_ack.mail_count > 0)
            {
                request_mailbox_rewardinfo();
            }
        });
    }

    /// <summary>
    /// The callback appends one entry to the captured header and replaces the user-info text with
    /// it.
    /// </summary>
    void request_mailbox_rewardinfo()
    {
        string log = "*** MailBox Info ***\n";

        CMirotraApiSender.get_mailbox_rewardinfo((response) =>
        {
            log += string.Format("idx {0}, reason {1}, type {2}, idx {3}, quantity {4}",
                response.mailbox_idx, response.reason, response.reward_type, response.reward_idx, response.quantity);

            print_userinfo(log);
        });
    }

    /// <summary>
    /// Lists each buff's type, value and remaining time from the cached buff inventory.
    /// </summary>
    private void view_buffskill()
    {
        string log = "*** Buff Skill ***\n";

        for(int i=0; i<CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.skills.Count; ++i)
        {
            BuffSkill skill = CSingletonMonobehaviour<CDataManager>.Instance.user.buffskill_inven.skills[i];

            log += string.Format("type {0}, value {1}, remain time {2}\n",
                skill.buff_type, skill.buff_value, skill.apply_remain_time);
        }

        print_userinfo(log);
    }
}
