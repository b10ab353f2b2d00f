/*
 * Builds the client's HTTP API requests, one static factory method per server endpoint. Each
 * factory puts its arguments into a Unity WWWForm, or passes null or puts values in the endpoint
 * string. It then gives the CApiRequest constructor an endpoint name and a lambda that turns the
 * response string into a typed acknowledgement with JsonFx and forwards it to the caller's
 * callback. Some factories also pass a REQUEST_OWNER value, and one passes a SERVER_TYPE. The
 * factories share no state, except buy_lab_skill, which reads the current stage from the
 * CDataManager singleton while it builds its form.
 */
using System.Collections.Generic;
using UnityEngine;

using GameServer.Models.userdata;
using GameServer.Models.Game;
using GameServer.Models.Account;
using GameServer.Models.Hero;
using GameServer.Models.Item;
using GameServer.Models.Skill;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;

public static class CRequestMaker
{//CApiRequest의 인스턴스를 생성하여 return하는 역할
    private static OnApiSuccessCallbackByString reserved_callback_01;
    private static OnApiSuccessCallbackByString reserved_callback_02;

    public delegate void callback_get_flag(int flag);

    /// <summary>
    /// Sends the device's Unity SystemInfo.deviceUniqueIdentifier as the id under the "guest"
    /// platform, so repeated calls from one device send the same id. The callback gets the raw
    /// response body without parsing.
    /// </summary>
    public static CApiRequest register_test_user(System.Action<string> callback)
    {
        string id = SystemInfo.deviceUniqueIdentifier;
        WWWForm form = new WWWForm();
        form.AddField("platform", "guest");
        form.AddField("id", id);
        // The SystemLanguage enum is cast to byte and then widened to int for AddField(string,
        // int), so the server gets the enum's numeric value rather than its name.
        form.AddField("language", (byte)Application.systemLanguage);

        return new CApiRequest("testuser", form, (string response) =>
        {
            callback(response);
        }
            );
    }
    /// <summary>
    /// Sends only the given key and passes the raw response string to the callback without parsing.
    /// </summary>
    public static CApiRequest DEV_REMOVE_USER(string key, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("key", key);
        return new CApiRequest("removeuser", form, (string response) =>
        {
            callback(response);
        }
            );
    }

    /// <summary>
    /// The response must be a JSON array, which becomes a List&lt;Item&gt; before the callback
    /// runs.
    /// </summary>
    public static CApiRequest DEV_ADD_ITEM(int ref_item_idx, int quantity, System.Action<List<Item>> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_item_idx", ref_item_idx);
        form.AddField("quantity", quantity);
        return new CApiRequest("devitemadd", form, (string response) =>
        {
            List<Item> items = JsonFx.Json.JsonReader.Deserialize<List<Item>>(response);
            callback(items);
        });
    }

    /// <summary>
    /// The response body is read as a bare JSON number and parsed to long, so the callback gets the
    /// cash total the server returns.
    /// </summary>
    public static CApiRequest DEV_ADD_CASH(int quantity, System.Action<long> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("quantity", quantity);
        return new CApiRequest("devaddcash", form, (string response) =>
        {
            long cash = JsonFx.Json.JsonReader.Deserialize<long>(response);
            callback(cash);
        });
    }

    /// <summary>
    /// The same pattern as DEV_ADD_CASH, but the bare JSON number is parsed as an int skill point
    /// value.
    /// </summary>
    public static CApiRequest DEV_ADD_SKILLPOINT(int quantity, System.Action<int> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("quantity", quantity);
        return new CApiRequest("devaddskillpoint", form, (string response) =>
        {
            int skill_point = JsonFx.Json.JsonReader.Deserialize<int>(response);
            callback(skill_point);
        });
    }


    /// <summary>
    /// Sends no form. This is the only factory that names a server type (GATEWAY_SERVER); all the
    /// others leave that constructor argument out.
    /// </summary>
    public static CApiRequest get_serverinfo(System.Action<ServerInfoAck> callback)
    {
        return new CApiRequest("serverinfo", null, (string response) =>
        {
            ServerInfoAck serverinfo_ack = JsonFx.Json.JsonReader.Deserialize<ServerInfoAck>(response);
            callback(serverinfo_ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM, CApiRequest.SERVER_TYPE.GATEWAY_SERVER
            );
    }

    /// <summary>
    /// Sends only the system language. The raw response string goes to the callback without
    /// parsing.
    /// </summary>
    public static CApiRequest join_new_user(System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("language", (byte)Application.systemLanguage);
        return new CApiRequest("join", form, (string response) =>
        {
            callback(response);
        }
            );
    }

    /// <summary>
    /// Uses the same "loginwithstore" endpoint as the Google and Apple logins, told apart by the
    /// "platform" field. This one sends "guest" with a "player_id" field, while register_test_user
    /// and login send the key "id".
    /// </summary>
    public static CApiRequest login_with_editor(string id, System.Action<LoginWithStoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("platform", "guest");
        form.AddField("player_id", id);
        return new CApiRequest("loginwithstore", form, (string response) =>
        {
            LoginWithStoreAck ack = JsonFx.Json.JsonReader.Deserialize<LoginWithStoreAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends the Google access token and nickname to the shared store-login endpoint. Unlike
    /// login_with_apple, it adds no language field.
    /// </summary>
    public static CApiRequest login_with_google(string access_token, string nickname, System.Action<LoginWithStoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("platform", "google");
        form.AddField("access_token", access_token);
        form.AddField("nickname", nickname);
        return new CApiRequest("loginwithstore", form, (string response) =>
        {
            LoginWithStoreAck ack = JsonFx.Json.JsonReader.Deserialize<LoginWithStoreAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Uses its own endpoint and sends no "platform" field, only the player id and nickname. The
    /// result is still parsed as a LoginWithStoreAck.
    /// </summary>
    public static CApiRequest login_with_google_playerid(string player_id, string nickname, System.Action<LoginWithStoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("player_id", player_id);
        form.AddField("nickname", nickname);
        return new CApiRequest("loginwithgoogleplayerid", form, (string response) =>
        {
            LoginWithStoreAck ack = JsonFx.Json.JsonReader.Deserialize<LoginWithStoreAck>(response);
            callback(ack);
        }
        );
    }


    /// <summary>
    /// Passes the public key URL, signature, salt and timestamp through unchanged as strings,
    /// together with nickname, player id and system language. The endpoint and result type are the
    /// same as the other store logins.
    /// </summary>
    public static CApiRequest login_with_apple(string publickey_url, string signature, string salt, string timestamp, string nickname, string player_id, System.Action<LoginWithStoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("platform", "apple");
        form.AddField("nickname", nickname);
        form.AddField("player_id", player_id);
        form.AddField("publickey_url", publickey_url);
        form.AddField("signature", signature);
        form.AddField("salt", salt);
        form.AddField("timestamp", timestamp);
        form.AddField("language", (byte)Application.systemLanguage);

        return new CApiRequest("loginwithstore", form, (string response) =>
        {
            LoginWithStoreAck ack = JsonFx.Json.JsonReader.Deserialize<LoginWithStoreAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Uses the "loginwithsns" endpoint instead of "loginwithstore", and parses the response
    /// straight into a User rather than a LoginWithStoreAck.
    /// </summary>
    public static CApiRequest login_with_facebook(string access_token, System.Action<User> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("platform", "facebook");
        form.AddField("access_token", access_token);

        return new CApiRequest("loginwithsns", form, (string response) =>
        {
            User user = JsonFx.Json.JsonReader.Deserialize<User>(response);            
            callback(user);
        }
        );
    }

    /// <summary>
    /// Logs the id before building the form and passes REQUEST_OWNER.SYSTEM. The callback gets the
    /// raw response body.
    /// </summary>
    public static CApiRequest login(string id, System.Action<string> callback)
    {
        Debug.LogFormat("login guest : {0}", id);
        WWWForm form = new WWWForm();
        form.AddField("id", id);

        return new CApiRequest("login", form, (string response) =>
        {
            callback(response);
        }
            , CApiRequest.REQUEST_OWNER.SYSTEM);
    }

    /// <summary>
    /// Sends the caller's current_day and runs as a SYSTEM-owned request. The response is parsed
    /// into an ItemDropAck.
    /// </summary>
    public static CApiRequest drop_items(int current_day, System.Action<ItemDropAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("current_day", current_day);

        return new CApiRequest("itemdrop", form, (string response) =>
        {
            ItemDropAck ack = JsonFx.Json.JsonReader.Deserialize<ItemDropAck>(response);
            callback(ack);
        }
            , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Reads only drop_item_idx from the given drop and sends it as a decimal string. A null drop
    /// throws before any request is built.
    /// </summary>
    public static CApiRequest open_item(ItemDropInfo drop, System.Action<ItemDropOpenAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("drop_item_idx", drop.drop_item_idx.ToString());

        return new CApiRequest("itembox", form, (string response) =>
        {
            ItemDropOpenAck ack = JsonFx.Json.JsonReader.Deserialize<ItemDropOpenAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The caller's current_wave goes out under the form key "wave".
    /// </summary>
    public static CApiRequest open_all_item(int current_wave, System.Action<ItemBoxAllAck> callback)
    {//아이템을 모두 오픈
        WWWForm form = new WWWForm();
        form.AddField("wave", current_wave);

        return new CApiRequest("itemboxall", form, (string response) =>
        {
            ItemBoxAllAck ack = JsonFx.Json.JsonReader.Deserialize<ItemBoxAllAck>(response);
            callback(ack);
        }
            , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    public static CApiRequest repair_item(long item_idx, System.Action<ItemRepairAck> callback)
    {
        WWWForm form = new WWWForm();
        // WWWForm.AddField has string and int overloads but none for long, so 64-bit indexes go
        // out as decimal strings. A cast to int would corrupt a value such as 3000000000, which is
        // above int.MaxValue.
        form.AddField("item_idx", item_idx.ToString());

        return new CApiRequest("itemrepair", form, (string response) =>
        {
            ItemRepairAck ack = JsonFx.Json.JsonReader.Deserialize<ItemRepairAck>(response);
            callback(ack);
        }
            );
    }
    /// <summary>
    /// Same form shape as repair_item: one item index as a string. Only the endpoint and the ack
    /// type differ.
    /// </summary>
    public static CApiRequest cancel_repair_item(long item_idx, System.Action<ItemRepairCancelAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("item_idx", item_idx.ToString());

        return new CApiRequest("itemrepaircancel", form, (string response) =>
        {
            ItemRepairCancelAck ack = JsonFx.Json.JsonReader.Deserialize<ItemRepairCancelAck>(response);
            callback(ack);
        }
            );
    }

    /// <summary>
    /// Adds a request type to the item index so one endpoint can serve the different repair-time
    /// requests.
    /// </summary>
    public static CApiRequest repair_item_time(long item_idx, ItemDefine.RepairTimeRequestType type, System.Action<ItemRepairTimeAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("item_idx", item_idx.ToString());
        // The enum is cast to byte and then turned into a string, so the server gets the enum's
        // numeric value, for example "1" for a member whose underlying value is 1.
        form.AddField("type", ((byte)type).ToString());

        return new CApiRequest("itemrepairtime", form, (string response) =>
        {
            ItemRepairTimeAck ack = JsonFx.Json.JsonReader.Deserialize<ItemRepairTimeAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends only the item index as a string and parses the response into an ItemEnhanceAck.
    /// </summary>
    public static CApiRequest enhance_item(long item_idx, System.Action<ItemEnhanceAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("item_idx", item_idx.ToString());

        return new CApiRequest("itemenhance", form, (string response) =>
        {
            ItemEnhanceAck ack = JsonFx.Json.JsonReader.Deserialize<ItemEnhanceAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Same shape as enhance_item, for the "itemdisassemble" endpoint and ItemDisassembleAck.
    /// </summary>
    public static CApiRequest disassemble_item(long item_idx, System.Action<ItemDisassembleAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("item_idx", item_idx.ToString());

        return new CApiRequest("itemdisassemble", form, (string response) =>
        {
            ItemDisassembleAck ack = JsonFx.Json.JsonReader.Deserialize<ItemDisassembleAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Puts a hero into a slot of a preset. The byte preset and slot numbers widen to int for
    /// AddField, so their range on the wire is 0 to 255.
    /// </summary>
    public static CApiRequest register_hero(int ref_char_idx, byte preset_number, byte slot_number, System.Action<HeroRegisterAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_char_idx", ref_char_idx);
        form.AddField("preset_number", preset_number);
        form.AddField("slot_number", slot_number);

        return new CApiRequest("heroregisterwithpreset", form, (string response) =>
        {
            HeroRegisterAck ack = JsonFx.Json.JsonReader.Deserialize<HeroRegisterAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// open_skill and upgrade_skill send the same two fields, character and skill reference index.
    /// Only the endpoint and the parsed ack type differ.
    /// </summary>
    public static CApiRequest open_skill(int ref_char_idx, int ref_skill_idx, System.Action<SkillOpenAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_char_idx", ref_char_idx);
        form.AddField("ref_skill_idx", ref_skill_idx);

        return new CApiRequest("skillopen", form, (string response) =>
        {
            SkillOpenAck ack = JsonFx.Json.JsonReader.Deserialize<SkillOpenAck>(response);
            callback(ack);
        }
        );
    }

    public static CApiRequest upgrade_skill(int ref_char_idx, int ref_skill_idx, System.Action<SkillUpgradeAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_char_idx", ref_char_idx);
        form.AddField("ref_skill_idx", ref_skill_idx);

        return new CApiRequest("skillupgrade", form, (string response) =>
        {
            SkillUpgradeAck ack = JsonFx.Json.JsonReader.Deserialize<SkillUpgradeAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends no form and passes REQUEST_OWNER.USER explicitly. The response is parsed as a
    /// MailBoxQuantityAck.
    /// </summary>
    public static CApiRequest get_mailbox_count(System.Action<MailBoxQuantityAck> callback)
    {
        return new CApiRequest("mailbox", null, (string response) =>
        {
            MailBoxQuantityAck ack = JsonFx.Json.JsonReader.Deserialize<MailBoxQuantityAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends no form, like get_mailbox_count, but uses a different endpoint and ack type.
    /// </summary>
    public static CApiRequest get_mailbox_reward_info(System.Action<MailBoxInfoAck> callback)
    {
        return new CApiRequest("mailboxrewardinfo", null, (string response) =>
        {
            MailBoxInfoAck ack = JsonFx.Json.JsonReader.Deserialize<MailBoxInfoAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// The mailbox index is a long, so it goes out as a decimal string.
    /// </summary>
    public static CApiRequest take_mail(long mailbox_idx, System.Action<TakeMailAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("mailbox_idx", mailbox_idx.ToString());

        return new CApiRequest("mailboxtake", form, (string response) =>
        {
            TakeMailAck ack = JsonFx.Json.JsonReader.Deserialize<TakeMailAck>(response);
            callback(ack);
        }
        );
    }


    /// <summary>
    /// The mode goes into the endpoint string as a query parameter instead of a form field. A mode
    /// whose byte value is 2 gives "singleplayscores?mode=2". save_score uses the same endpoint
    /// name but sends a form.
    /// </summary>
    public static CApiRequest get_ranking_list(RankingDefine.MODE mode, System.Action<RankingInfoAck> callback)
    {
        return new CApiRequest(string.Format("singleplayscores?mode={0}", (byte)mode), null, (string response) =>
        {
            RankingInfoAck ack = JsonFx.Json.JsonReader.Deserialize<RankingInfoAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends mode and stage in a form to the endpoint that get_ranking_list queries with no form,
    /// and runs as a SYSTEM-owned request.
    /// </summary>
    public static CApiRequest save_score(RankingDefine.MODE mode, int stage, System.Action<ScoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("mode", (byte)mode);
        form.AddField("stage", stage);

        return new CApiRequest("singleplayscores", form, (string response) =>
        {
            ScoreAck ack = JsonFx.Json.JsonReader.Deserialize<ScoreAck>(response);
            // The callback may be null here because the handler checks it first. Most other
            // factories call their callback with no check, so they need a non-null one.
            if (callback != null)
                callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Sends no form and passes REQUEST_OWNER.SYSTEM. The response is parsed as a TournamentAck.
    /// </summary>
    public static CApiRequest get_current_joinable_tournament(System.Action<TournamentAck> callback)
    {
        return new CApiRequest("tournament", null, (string response) =>
        {
            TournamentAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Same shape as get_current_joinable_tournament, for the "tournamentnext" endpoint.
    /// </summary>
    public static CApiRequest get_next_tournament_info(System.Action<TournamentNextInfoAck> callback)
    {//다음 토너먼트 일정 확인
        return new CApiRequest("tournamentnext", null, (string response) =>
        {
            TournamentNextInfoAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentNextInfoAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Uses the endpoint name that save_tournament_score also uses. This call sends no form and
    /// leaves out the owner argument.
    /// </summary>
    public static CApiRequest get_tournament_ranking_list(System.Action<TournamentRankingAck> callback)
    {
        return new CApiRequest("tournamentscore",null,(string response)=> 
        {
            TournamentRankingAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentRankingAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The total-ranking and fame-ranking factories both parse into TournamentFameRankingAck and
    /// differ only by endpoint.
    /// </summary>
    public static CApiRequest get_tournament_total_ranking_list(System.Action<TournamentFameRankingAck> callback)
    {
        return new CApiRequest("tournamenttotalscore", null, (string response) =>
        {
            TournamentFameRankingAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentFameRankingAck>(response);
            callback(ack);
        }
        );
    }

    public static CApiRequest get_tournament_fame_ranking_list(System.Action<TournamentFameRankingAck> callback)
    {
        return new CApiRequest("tournamentfamescore", null, (string response) =>
        {
            TournamentFameRankingAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentFameRankingAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The stage goes into the endpoint string as a query parameter, for example stage 7 gives
    /// "tournamentjoin?stage=7". No form is sent.
    /// </summary>
    public static CApiRequest join_tournament(int stage, System.Action<TournamentJoinAck> callback)
    {
        return new CApiRequest(string.Format("tournamentjoin?stage={0}", stage), null, (string response) =>
        {
            TournamentJoinAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentJoinAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends the stage in a form to "tournamentscore", the same name get_tournament_ranking_list
    /// reads with no form. The response is parsed into the same ScoreAck type as save_score.
    /// </summary>
    public static CApiRequest save_tournament_score(int stage, System.Action<ScoreAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("stage", stage);

        return new CApiRequest("tournamentscore", form, (string response) =>
        {
            ScoreAck ack = JsonFx.Json.JsonReader.Deserialize<ScoreAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Sends no form and passes REQUEST_OWNER.SYSTEM. The response is parsed into a
    /// TournamentRewardAck.
    /// </summary>
    public static CApiRequest reward_tournament_ranking(System.Action<TournamentRewardAck> callback)
    {
        return new CApiRequest("tournamentreward", null, (string response) =>
        {
            TournamentRewardAck ack = JsonFx.Json.JsonReader.Deserialize<TournamentRewardAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Sends no form and no owner argument. The response is parsed into a CraftsmanAddAck.
    /// </summary>
    public static CApiRequest add_craftsman(System.Action<CraftsmanAddAck> callback)
    {
        return new CApiRequest("craftsmanadd", null, (string response) =>
        {
            CraftsmanAddAck ack = JsonFx.Json.JsonReader.Deserialize<CraftsmanAddAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Same no-form shape as add_craftsman, for the inventory-add endpoint.
    /// </summary>
    public static CApiRequest add_item_inventory(System.Action<ItemInvenAddAck> callback)
    {
        return new CApiRequest("iteminvenadd", null, (string response) =>
        {
            ItemInvenAddAck ack = JsonFx.Json.JsonReader.Deserialize<ItemInvenAddAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The platform is fixed to "facebook". check_sns_account and link_sns_account send the same
    /// two fields and differ only in endpoint and ack type.
    /// </summary>
    public static CApiRequest check_sns_account(string access_token, System.Action<CheckSnsAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("platform", "facebook");
        form.AddField("access_token", access_token);

        return new CApiRequest("checksns", form, (string response) =>
        {
            CheckSnsAck ack = JsonFx.Json.JsonReader.Deserialize<CheckSnsAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends the same fixed platform and token fields as check_sns_account.
    /// </summary>
    public static CApiRequest link_sns_account(string access_token, System.Action<LinkSnsAck> callback)
    {//SNS 계정 연동
        WWWForm form = new WWWForm();
        form.AddField("platform", "facebook");
        form.AddField("access_token", access_token);

        return new CApiRequest("linksns", form, (string response) =>
        {
            LinkSnsAck ack = JsonFx.Json.JsonReader.Deserialize<LinkSnsAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The store list index goes out under the plain key "idx". verify_receipt uses that key too,
    /// for a different kind of index.
    /// </summary>
    public static CApiRequest buy_store_item(int ref_storelist_idx, System.Action<StoreItemAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("idx", ref_storelist_idx);

        return new CApiRequest("storeitem", form, (string response) =>
        {
            StoreItemAck ack = JsonFx.Json.JsonReader.Deserialize<StoreItemAck>(response);
            callback(ack);
        }
            );
    }

    /// <summary>
    /// Sends the in-app store index as "idx" and the receipt string exactly as the caller gave it.
    /// </summary>
    public static CApiRequest verify_receipt(int ref_storeinapp_idx, string receipt, System.Action<VerifyReceiptAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("idx", ref_storeinapp_idx);
        form.AddField("receipt", receipt);

        return new CApiRequest("verifyreceiptwithtransaction", form, (string response) =>
        {
            VerifyReceiptAck ack = JsonFx.Json.JsonReader.Deserialize<VerifyReceiptAck>(response);
            callback(ack);
        }
            );
    }

    /// <summary>
    /// facebook_ids must be non-null, because the loop reads Count. The ids are joined with commas
    /// into the endpoint string, and no form is sent.
    /// </summary>
    public static CApiRequest get_friends_score(List<string> facebook_ids, System.Action<FriendScoreAck> callback)
    {
        string facebook_id_string = string.Empty;

        // A comma goes after every id except the last. ["a","b","c"] becomes "a,b,c", one id gives
        // just that id, and an empty list gives "friendscore?ids=".
        for (int i = 0; i < facebook_ids.Count; i++)
        {
            facebook_id_string += facebook_ids[i];
            if (i != facebook_ids.Count - 1)
                facebook_id_string += ",";
        }

        return new CApiRequest(string.Format("friendscore?ids={0}", facebook_id_string), null, (string response) =>
        {
            FriendScoreAck ack = JsonFx.Json.JsonReader.Deserialize<FriendScoreAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Logs target_id and sends it with the access token.
    /// </summary>
    public static CApiRequest invite_friend(string target_id, string access_token,System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("target_id", target_id);
        form.AddField("access_token",access_token);
        Debug.Log(target_id);
        return new CApiRequest("invite", form, (string response) =>
        {
            // Unlike the factories that forward the raw body, this one parses the response as a
            // JSON string, so the callback gets the decoded text without the surrounding quotes.
            string ack = JsonFx.Json.JsonReader.Deserialize<string>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Uses the same "invite" endpoint as invite_friend, but sends no form. The response is parsed
    /// as an InviteListAck instead of a string.
    /// </summary>
    public static CApiRequest get_invited_list(System.Action<InviteListAck> callback)
    {
        return new CApiRequest("invite", null, (string response) =>
        {
            InviteListAck ack = JsonFx.Json.JsonReader.Deserialize<InviteListAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends only the target id. As in invite_friend, the response is decoded as a JSON string.
    /// </summary>
    public static CApiRequest take_invite_reward(string target_id, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("target_id", target_id);
        return new CApiRequest("invitereward", form, (string response) =>
        {
            string ack = JsonFx.Json.JsonReader.Deserialize<string>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Sends the target id as a SYSTEM-owned request and parses the response into a
    /// FriendSupportAck.
    /// </summary>
    public static CApiRequest support_to_friend(string target_id, System.Action<FriendSupportAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("target_id", target_id);
        return new CApiRequest("friendsupport", form, (string response) =>
        {
            FriendSupportAck ack = JsonFx.Json.JsonReader.Deserialize<FriendSupportAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Reads from the same "achievementprogress" endpoint that save_achievements writes to, and
    /// sends no form.
    /// </summary>
    public static CApiRequest get_achievements(System.Action<AchievementProgressAck> callback)
    {
        return new CApiRequest("achievementprogress", null, (string response) =>
        {
            AchievementProgressAck ack = JsonFx.Json.JsonReader.Deserialize<AchievementProgressAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The long progress value goes out as a decimal string. The response is decoded as a JSON
    /// string, not forwarded raw.
    /// </summary>
    public static CApiRequest save_achievements(int group_id, long progress, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("group_id", group_id);
        form.AddField("progress", progress.ToString());

        return new CApiRequest("achievementprogress", form, (string response) =>
        {
            string ack = JsonFx.Json.JsonReader.Deserialize<string>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// The rewarded_tier argument goes out under the key "user_rewarded_tier".
    /// </summary>
    public static CApiRequest take_achievement_reward(int group_id, int rewarded_tier, System.Action<AchievementRewardAck> callback)
    {

        WWWForm form = new WWWForm();
        form.AddField("group_id", group_id);
        form.AddField("user_rewarded_tier", rewarded_tier);

        return new CApiRequest("achievementreward", form, (string response) =>
        {

            AchievementRewardAck ack = JsonFx.Json.JsonReader.Deserialize<AchievementRewardAck>(response);
            callback(ack);
        }
        );
    }


    /// <summary>
    /// Sends only the stage and parses the response into an OpenDroneBoxAck.
    /// </summary>
    public static CApiRequest open_dronebox(int stage, System.Action<OpenDroneBoxAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("stage", stage);

        return new CApiRequest("opendronebox", form, (string response) =>
        {
            OpenDroneBoxAck ack = JsonFx.Json.JsonReader.Deserialize<OpenDroneBoxAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Reads only ref_adv_idx from the box, so a null box throws before any request is built.
    /// </summary>
    public static CApiRequest take_dronebox(DroneBox box, bool use_ad_skip, System.Action<TakeDroneBoxAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_adv_idx", box.ref_adv_idx);
        // The bool becomes an integer flag: true sends use_ad_skip=1 and false sends
        // use_ad_skip=0.
        if (use_ad_skip)
        {
            form.AddField("use_ad_skip", 1);
        }
        else
        {
            form.AddField("use_ad_skip", 0);
        }
        return new CApiRequest("takedronebox", form, (string response) =>
        {
            TakeDroneBoxAck ack = JsonFx.Json.JsonReader.Deserialize<TakeDroneBoxAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// Copies stage, wave and map_idx from the given StageProgress into the form as a SYSTEM-owned
    /// request. The response is parsed into a StageClearAck.
    /// </summary>
    public static CApiRequest save_stage_progress(StageProgress stage_progress, System.Action<StageClearAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("stage", stage_progress.stage);
        form.AddField("wave", stage_progress.wave);
        form.AddField("map_idx", stage_progress.map_idx);

        return new CApiRequest("stage", form, (string response) =>
        {
            StageClearAck ack = JsonFx.Json.JsonReader.Deserialize<StageClearAck>(response);
            callback(ack);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );

    }

    /// <summary>
    /// Sends the wall's hp and level. The callback gets the raw response body.
    /// </summary>
    public static CApiRequest save_wall(Wall wall, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("hp", wall.hp);
        form.AddField("level", wall.level);

        return new CApiRequest("wall", form, (string response) =>
        {
            callback(response);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Describes both ends of the swap with matching triples (preset, slot, character index), with
    /// the suffixes _01 and _02. The order of the two triples follows the arguments.
    /// </summary>
    public static CApiRequest change_preset_slot(byte preset_number_01, byte slot_number_01, int ref_char_idx_01, byte preset_number_02, byte slot_number_02, int ref_char_idx_02, System.Action<PresetSlotChangeAck> callback)
    {//특정 프리셋 열에 포함된 슬롯의 위치를 교환
        WWWForm form = new WWWForm();
        form.AddField("preset_number_01", preset_number_01);
        form.AddField("slot_number_01", slot_number_01);
        form.AddField("ref_char_idx_01", ref_char_idx_01);
        form.AddField("preset_number_02", preset_number_02);
        form.AddField("slot_number_02", slot_number_02);
        form.AddField("ref_char_idx_02", ref_char_idx_02);


        return new CApiRequest("presetslotchange", form, (string response) =>
        {
            PresetSlotChangeAck ack = JsonFx.Json.JsonReader.Deserialize<PresetSlotChangeAck>(response);
            callback(ack);
        }
        );
    }

    /// <summary>
    /// The equip group enum is cast to byte. The ammo and accessory take-off indexes go out as
    /// "takeoff_item_idx_0" and "takeoff_item_idx_1", in that order. All long indexes are sent as
    /// strings.
    /// </summary>
    public static CApiRequest equip_item(byte preset_number, int ref_char_idx, EQUIP_GROUP group, int ref_item_idx, long item_idx, long takeoff_item_idx_ammo, long takeoff_item_idx_acc, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("preset_number", preset_number);
        form.AddField("ref_char_idx", ref_char_idx);
        form.AddField("equip_group", (byte)group);
        form.AddField("ref_item_idx", ref_item_idx);

        form.AddField("item_idx", item_idx.ToString());
        form.AddField("takeoff_item_idx_0", takeoff_item_idx_ammo.ToString());
        form.AddField("takeoff_item_idx_1", takeoff_item_idx_acc.ToString());


        return new CApiRequest("presetitemequip", form, (string response) =>
        {
            callback(response);
        }
            );
    }

    /// <summary>
    /// The three item indexes map by position: weapon to item_idx_0, ammo to item_idx_1, accessory
    /// to item_idx_2. Swapping arguments swaps those fields.
    /// </summary>
    public static CApiRequest takeoff_item(byte preset_number, int ref_char_idx, long item_idx_weapon, long item_idx_ammo, long item_idx_acc, System.Action<string> callback)
    {//캐릭터의 덱을 해체
        WWWForm form = new WWWForm();
        form.AddField("preset_number", preset_number);
        form.AddField("ref_char_idx", ref_char_idx);
        form.AddField("item_idx_0", item_idx_weapon.ToString());
        form.AddField("item_idx_1", item_idx_ammo.ToString());
        form.AddField("item_idx_2", item_idx_acc.ToString());

        return new CApiRequest("presetitemtakeoff", form, (string response) =>
        {
            callback(response);
        }
        );
    }

    /// <summary>
    /// Sends a single item index. The callback gets the raw response.
    /// </summary>
    public static CApiRequest takeoff_item_all(long item_idx, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("item_idx", item_idx.ToString());


        return new CApiRequest("presetitemtakeoffall", form, (string response) =>
        {
            callback(response);
        }
        );
    }

    /// <summary>
    /// Sends the caller's string unchanged under "data" as a SYSTEM-owned request, and passes the
    /// raw response back.
    /// </summary>
    public static CApiRequest save_game_data(string data, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("data", data);
        return new CApiRequest("gamedata", form, (string response) =>
        {
            callback(response);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Takes no callback. The whole list is serialized to one JSON string in the "heroes" field,
    /// and the empty handler drops the response.
    /// </summary>
    public static CApiRequest save_hero_levels(List<HeroLevelInfo> list)
    {
        WWWForm form = new WWWForm();
        form.AddField("heroes", JsonFx.Json.JsonWriter.Serialize(list));
        return new CApiRequest("herolevel", form, (string response) =>
        {

        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }


    /// <summary>
    /// Sends only the preset number, widened from byte, and passes the raw response to the
    /// callback.
    /// </summary>
    public static CApiRequest change_active_preset(byte preset_number, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("preset_number", preset_number);

        return new CApiRequest("presetchange", form, (string response) =>
        {
            callback(response);
        }
            );
    }

    /// <summary>
    /// The is_copy byte is sent as given, next to the source and target preset numbers under the
    /// keys "from" and "to".
    /// </summary>
    public static CApiRequest add_new_preset(byte is_copy, byte from_preset_number, byte to_preset_number, System.Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("is_copy", is_copy);
        form.AddField("from", from_preset_number);
        form.AddField("to", to_preset_number);

        return new CApiRequest("presetadd", form, (string response) =>
        {
            callback(response);
        }
            );
    }

    /// <summary>
    /// Serializes the client data to JSON, logs it and sends it as "data". Like save_hero_levels,
    /// it has no callback and its handler drops the response.
    /// </summary>
    public static CApiRequest save_client_data(ClientData client_data)
    {
        WWWForm form = new WWWForm();
        string client_json = JsonFx.Json.JsonWriter.Serialize(client_data);

        form.AddField("data", client_json);
        Debug.Log("client data : " + client_json);
        return new CApiRequest("clientdata", form, (string response) =>
        {
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Sends no form as a USER-owned request. The response is parsed into the same SurvivalState
    /// type that add_survival_ticket returns.
    /// </summary>
    public static CApiRequest start_survival(System.Action<SurvivalState> callback)
    {
        return new CApiRequest("survivalstart", null, (string response) =>
        {
            SurvivalState final_result = JsonFx.Json.JsonReader.Deserialize<SurvivalState>(response);
            
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends the stage reached and parses the response into a SurvivalEndAck.
    /// </summary>
    public static CApiRequest end_survival(int stage, System.Action<SurvivalEndAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("stage", stage);

        return new CApiRequest("survivalend", form, (string response) =>
        {
            SurvivalEndAck final_result = JsonFx.Json.JsonReader.Deserialize<SurvivalEndAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Unlike the other survival calls, this one is SYSTEM-owned. It returns a SurvivalState like
    /// start_survival, so callers can treat both results the same way.
    /// </summary>
    public static CApiRequest add_survival_ticket(System.Action<SurvivalState> callback)
    {
        return new CApiRequest("survivalticket", null, (string response) =>
        {
            SurvivalState final_result = JsonFx.Json.JsonReader.Deserialize<SurvivalState>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.SYSTEM
            );
    }

    /// <summary>
    /// Sends no form as a USER-owned request and parses the response into a SurvivalCancelAck.
    /// </summary>
    public static CApiRequest cancel_survival(System.Action<SurvivalCancelAck> callback)
    {
        return new CApiRequest("survivalcancel", null, (string response) =>
        {
            SurvivalCancelAck final_result = JsonFx.Json.JsonReader.Deserialize<SurvivalCancelAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends the integer flag and parses the response into a ChangeFlagAck.
    /// </summary>
    public static CApiRequest change_flag(int flag, System.Action<ChangeFlagAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("flag", flag);
        return new CApiRequest("changeflag", form, (string response) =>
        {
            ChangeFlagAck final_result = JsonFx.Json.JsonReader.Deserialize<ChangeFlagAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }


    /// <summary>
    /// buy_hero_skin and equip_hero_skin send the same single skin index and differ only in
    /// endpoint and ack type.
    /// </summary>
    public static CApiRequest buy_hero_skin(int ref_skin_idx, System.Action<HeroSkinBuyAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_skin_idx", ref_skin_idx);
        return new CApiRequest("heroskinbuy", form, (string response) =>
        {
            HeroSkinBuyAck final_result = JsonFx.Json.JsonReader.Deserialize<HeroSkinBuyAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Same form as buy_hero_skin, for the equip endpoint.
    /// </summary>
    public static CApiRequest equip_hero_skin(int ref_skin_idx, System.Action<HeroSkinEquipAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_skin_idx", ref_skin_idx);
        return new CApiRequest("heroskinequip", form, (string response) =>
        {
            HeroSkinEquipAck final_result = JsonFx.Json.JsonReader.Deserialize<HeroSkinEquipAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    public static CApiRequest buy_lab_skill(int ref_lab_idx, System.Action<BuyLabSkillAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("ref_lab_idx", ref_lab_idx);
        // The stage is read from the CDataManager singleton when this factory is called, not when
        // the response arrives, and goes out under the key "current_day". The singleton's user and
        // stage_progress must already be set.
        form.AddField("current_day", CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage);//현재 진행 웨이브
        return new CApiRequest("labskillbuyv2", form, (string response) =>
        {
            BuyLabSkillAck final_result = JsonFx.Json.JsonReader.Deserialize<BuyLabSkillAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends one rarity value, and the server disassembles items by that rarity in a single
    /// request.
    /// </summary>
    public static CApiRequest disassemble_all_by_rarity(int rarity,System.Action<ItemDisassembleAllAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("rarity", rarity);
        return new CApiRequest("itemdisassembleallbyrarity", form, (string response) =>
        {
            ItemDisassembleAllAck final_result = JsonFx.Json.JsonReader.Deserialize<ItemDisassembleAllAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends no form as a USER-owned request and parses the response into a FacebookLikeRewardAck.
    /// </summary>
    public static CApiRequest reward_facebook_like(System.Action<FacebookLikeRewardAck> callback)
    {
        return new CApiRequest("facebooklikereward", null, (string response) =>
        {
            FacebookLikeRewardAck final_result = JsonFx.Json.JsonReader.Deserialize<FacebookLikeRewardAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }

    /// <summary>
    /// Sends no form. The response is parsed into a DecreaseAdSkipCountAck.
    /// </summary>
    public static CApiRequest use_ad_skip(System.Action<DecreaseAdSkipCountAck> callback)
    {
        return new CApiRequest("decreaseadskipcount", null, (string response) =>
         {
             DecreaseAdSkipCountAck final_result = JsonFx.Json.JsonReader.Deserialize<DecreaseAdSkipCountAck>(response);
             callback(final_result);
         }
         , CApiRequest.REQUEST_OWNER.USER
             );
    }

    /// <summary>
    /// Sends the event index and parses the response into a DailyTimeEventRewardAck.
    /// </summary>
    public static CApiRequest reward_daily_time_event(int event_idx, System.Action<DailyTimeEventRewardAck> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("event_idx", event_idx);
        return new CApiRequest("dailytimeeventreward", form, (string response) =>
        {
            DailyTimeEventRewardAck final_result = JsonFx.Json.JsonReader.Deserialize<DailyTimeEventRewardAck>(response);
            callback(final_result);
        }
        , CApiRequest.REQUEST_OWNER.USER
            );
    }
}
