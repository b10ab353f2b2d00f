/*
 * Shows one store event row, either free gold for watching a video ad or a reward for liking a
 * page, with the type picked by set_data before initialize. initialize sets the icon and
 * localization keys for that type. refresh hides all four buttons and writes text that depends on
 * game data. refresh_freegold_info, called on enable and every frame, chooses between the cooldown
 * countdown, the ad skip button and the ad button. A finished ad or a used skip both start a 900
 * second cooldown and add the same stage-based gold, computed by get_add_gold.
 */
using UnityEngine;
using System;

public class CStoreEventSlot : CSlot
{
    /// <summary>
    /// Values are explicit and FreeGold is 0, so a slot whose set_data was never called behaves as
    /// the free gold row.
    /// </summary>
    public enum EventType
    {
        FreeGold = 0,
        PageLike = 1
    }

    // view
    UISprite sprite_icon;
    UILabel label_title;
    UILabel label_info;
    GameObject button_ad;
    GameObject button_ad_skip;
    GameObject button_ad_gray;
    GameObject button_like;
    UILabel label_remain_time;

    // data
    EventType event_type;

    void Awake ()
    {
        sprite_icon = transform.Find("icon").GetComponent<UISprite>();
        label_title = transform.Find("title").GetComponent<UILabel>();
        label_info = transform.Find("info").GetComponent<UILabel>();
        button_ad = transform.Find("button_ad").gameObject;
        button_ad_skip = transform.Find("b_quick").gameObject;
        button_ad_gray = transform.Find("button_ad_gray").gameObject;
        button_like = transform.Find("button_like").gameObject;
        label_remain_time = transform.Find("button_ad_gray/line1").GetComponent<UILabel>();

        CUIManager.add_button_event (button_ad, this.gameObject, "on_ad");
        CUIManager.add_button_event(button_ad_skip, this.gameObject, "on_ad_skip");
        CUIManager.add_button_event(button_like, this.gameObject, "on_like");

        // The countdown label loses its UILocalize component so the time string written each frame
        // is not replaced by localized text.
        Destroy(label_remain_time.GetComponent<UILocalize>());
    }

    void OnEnable()
    {
        // refresh hides every button first, so refresh_freegold_info has to follow it to bring the
        // right free gold button back.
        refresh();
        refresh_freegold_info();
    }

    void Update ()
    {
        refresh_freegold_info();
    }

    public void set_data(EventType type)
    {
        event_type = type;
    }

    public override void initialize()
    {
        gameObject.SetActive(true);

        if(event_type == EventType.FreeGold)
        {
            sprite_icon.spriteName = "icon_gold";
            label_title.text = string.Empty;
            label_title.GetComponent<UILocalize>().key = "advertising_gold/title";
            label_info.text = string.Empty;
            // The info label's UILocalize is destroyed because refresh writes the formatted gold
            // amount there; the page like row does the same for the title instead.
            Destroy(label_info.GetComponent<UILocalize>());
            button_ad.transform.Find("line1").GetComponent<UILocalize>().key = "popup_ad/b_ad/txt";
        }
        else if(event_type == EventType.PageLike)
        {
            sprite_icon.spriteName = "icon_like";
            label_title.text = string.Empty;
            Destroy(label_title.GetComponent<UILocalize>());
            label_info.text = string.Empty;
            label_info.GetComponent<UILocalize>().key = "Facebook_like/txt";
            button_like.transform.Find("line1").GetComponent<UILocalize>().key = "popup_achievement/list/Scroll view/UIGrid/slot01/button/txt";
        }
    }

    public override void refresh()
    {
        button_ad.SetActive(false);
        button_ad_skip.SetActive(false);
        button_ad_gray.SetActive(false);
        button_like.SetActive(false);

        if(event_type == EventType.FreeGold)
        {
            // The text uses the same get_add_gold amount that a watched ad pays out.
            double gold = get_add_gold();
            label_info.text = string.Format(Localization.Get("advertising_gold/txt"), CCurrencyConverter.get_currency_into_string(gold));
        }
        else if(event_type == EventType.PageLike)
        {
            label_title.text = string.Format(Localization.Get("Facebook_like/title"), 50); 

            button_like.SetActive(true);
        }

    }

    public void refresh_freegold_info()
    {
        if (event_type == EventType.FreeGold)
        {
            int resetTimeSec = CSingletonMonobehaviour<CGameManager>.Instance.remain_freegold_time;

            if (resetTimeSec > 0)
            {
                // Only minutes and seconds below an hour are shown: 754 seconds reads 12:34, 3700
                // reads 01:40, and the 900 second cooldown set after a reward shows as 15:00.
                int remain_resetTime_min = (resetTimeSec % 3600) / 60;
                int remain_resetTime_sec = ((resetTimeSec % 3600) % 60);

                label_remain_time.text = String.Format("{0:D2}:{1:D2}", remain_resetTime_min, remain_resetTime_sec);
         
                button_ad_gray.SetActive(true);
                button_ad_skip.SetActive(false);
                button_ad.SetActive(false);
            }
            else 
            {
                // With no cooldown left, a positive skip count shows the skip button with the
                // count filled in; otherwise the plain ad button appears.
                button_ad_gray.SetActive(false);

                int ad_skip_count = CSingletonMonobehaviour<CDataManager>.Instance.user.account.ad_skip_count;

                if (ad_skip_count > 0)
                {
                    button_ad_skip.transform.Find("txt (1)").GetComponent<UILabel>().text = string.Format(Localization.Get("popup_ad/b_quick/txt (1)"), ad_skip_count);
                    button_ad_skip.SetActive(true);
                    button_ad.SetActive(false);
                }
                else
                {
                    button_ad_skip.SetActive(false);
                    button_ad.SetActive(true);
                }
            }
        }
    }


    // evnet
    void on_ad()
    {
        Debug.Log("on_ad");
        // The reward handler is assigned to the ad manager's static callback before the ad starts,
        // replacing any earlier one; it pays out only when the ad reports success.
        if(CSingletonMonobehaviour<CVideoAdManager>.Instance.is_ready() == true)
        {
            CVideoAdManager.OnRewardedVideoFinished = (bool is_success) =>
            {
                Debug.Log("done : " + is_success);

                if (is_success == true)
                {
                    // Starting the cooldown here makes refresh_freegold_info switch to the
                    // countdown on its next call.
                    CSingletonMonobehaviour<CGameManager>.Instance.remain_freegold_time = 900;

                    //포탈에서 얻을수 있는 골드량을 광고보면 얻을수 있는 골드량에 변경.
                    double gold = get_add_gold();
                    CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(gold);

                    CSingletonMonobehaviour<CDataManager>.Instance.save();

                    CAnalyticsManager.v2_video_ads("free_gold");
                }
            };
            CSingletonMonobehaviour<CVideoAdManager>.Instance.show_video_ad();
        }
        else
        {
            // Without a ready ad, a one-button notice is shown, with empty callbacks replacing any
            // left by another caller.
            CMessageBoxOneButton.callback_negative = () =>
            {
            };
            CMessageBoxOneButton.callback_positive = () =>
            {
            };

            string title = Localization.Get("popup_onebutton/title@lack_ad");
            string context = Localization.Get("popup_onebutton/txt@lack_ad");
            string accept = Localization.Get("button_ok");

            CMessageBoxOneButton.show(title, context, accept);
        }
    }

    void on_ad_skip()
    {
        Debug.Log("on_ad_skip");

        // 서버와 통신 하도록 함.
        CMirotraApiSender.use_ad_skip((GameServer.Models.Account.DecreaseAdSkipCountAck response) => 
        {
            // The response fields are not read; once the callback runs, the cooldown and gold
            // reward are applied exactly as for a watched ad.
            CSingletonMonobehaviour<CGameManager>.Instance.remain_freegold_time = 900;

            //포탈에서 얻을수 있는 골드량을 광고보면 얻을수 있는 골드량에 변경.
            double gold = get_add_gold();
            CSingletonMonobehaviour<CDataManager>.Instance.user.add_gold(gold);

            CSingletonMonobehaviour<CDataManager>.Instance.save();
            CAnalyticsManager.v2_video_ads("free_gold_skip");
        });
    }

    void on_like()
    {
        Debug.Log("on_like");

        // Opens the page and sends the reward request right away, without waiting for anything
        // from the page.
        Application.OpenURL("https://social.example/game-page/");

        CMirotraApiSender.reward_facebook_like((GameServer.Models.Account.FacebookLikeRewardAck response) =>
        {
            // After the reward is acknowledged, this row hides itself and the shop grid and main
            // box button are redrawn.
            this.gameObject.SetActive(false);

            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainList>().shop.refresh_grid();
            CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainButton>().refresh_mainbox_button();
        });
    }

    private double get_add_gold()
    {
        // The amount is the stage's wave 1 drop gold times a multiplier that starts at 200 and
        // rises by 1 every 50 stages.
        int stage = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage;
        int wave = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave;
        double pos_stage_gold = RefMonsterWave.get_drop_gold_by_stageprogress(stage, 1);

        //광고 한번으로 하루치를 얻기에 광고를 2번보는걸 연출하기 위해서 광고보고 얻는 재 화폐의 량이
        //포탈에서 받는 골드량보다 종속 반환 되도록 처리.
        float multiplier = 200f + ((stage - 1) / 50);
        // (stage - 1) / 50 is integer division, so stages 1 to 50 use 200, stages 51 to 100 use
        // 201 and stage 101 uses 202. Math.Min with double.MaxValue turns an overflow to infinity
        // into the largest finite double.
        double pay = Math.Min(pos_stage_gold * multiplier, double.MaxValue);

        return pay;
    }
}
