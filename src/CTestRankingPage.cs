/*
 * A test panel for ranking and tournament ("expedition") API calls. Start binds each named button
 * to a handler. Each handler sends one request through the static sender, and its callback formats
 * the acknowledgement into text. Personal or state information goes to input_userinfo, and
 * top-rank lists go to input_ranking_list. Score values are read from named input fields as long
 * and then narrowed to int. Both save handlers ignore the reply.
 */
using UnityEngine;
using UnityEngine.UI;
using GameServer.Models;
using GameServer.Models.userdata;
using GameServer.Models.Ranking;
using GameServer.Models.Tournament;

public class CTestRankingPage : MonoBehaviour {

    InputField input_userinfo;
    InputField input_ranking_list;

    // Use this for initialization
    void Start () {
        // Both fields are looked up here, before any button can be pressed, because every callback
        // writes into one of them.
        input_userinfo = transform.Find("input_userinfo").GetComponent<InputField>();
        input_ranking_list = transform.Find("input_ranking_list").GetComponent<InputField>();

        transform.Find("button_close").GetComponent<Button>().onClick.AddListener(close);
        transform.Find("button_save_score").GetComponent<Button>().onClick.AddListener(save_score);
        transform.Find("button_join_expedition").GetComponent<Button>().onClick.AddListener(join_expedition);
        transform.Find("button_save_expedition_score").GetComponent<Button>().onClick.AddListener(save_expedition_score);
        transform.Find("button_reward_expedition_ranking").GetComponent<Button>().onClick.AddListener(reward_expedition_ranking);
        transform.Find("button_expedition_state").GetComponent<Button>().onClick.AddListener(expedition_state);
        transform.Find("button_single_world").GetComponent<Button>().onClick.AddListener(view_single_world_ranking);
        transform.Find("button_expedition").GetComponent<Button>().onClick.AddListener(view_expedition);


    }

    void OnEnable()
    {
    }
	
	/// <summary>
	/// Replaces the field's whole text instead of appending to it, so the field shows only the
	/// latest reply. It also sets the child Text colour to white.
	/// </summary>
	void print_userinfo(string message)
    {
        input_userinfo.text = message + "\n\r";
        input_userinfo.GetComponentInChildren<Text>().color = Color.white;
    }

    void print_ranking_list(string message)
    {
        input_ranking_list.text = message + "\n\r";
        input_ranking_list.GetComponentInChildren<Text>().color = Color.white;

    }

    void close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the text of a named child InputField. An empty box gives 0, and anything else goes
    /// through long.Parse, which throws a FormatException on text such as "12a".
    /// </summary>
    long get_inputvalue(string ui_name)
    {
        string value = transform.Find(ui_name).GetComponent<InputField>().text;
        if (string.IsNullOrEmpty(value)) return 0L;

        return long.Parse(value);
    }

    void save_score()
    {
        // The unchecked cast keeps only the low 32 bits, so an entry of 4294967297 is sent as 1.
        int wave = (int)get_inputvalue("input_save_score");

        CMirotraApiSender.save_score(RankingDefine.MODE.SINGLE_CLASSIC, wave, (ack) =>
        {
        }
        );
    }

    void view_single_world_ranking()
    {
        CMirotraApiSender.get_ranking_list(RankingDefine.MODE.SINGLE_CLASSIC, (ack) =>
        {
            // The {3:F2} format shows the percentage with two decimals, so 7.5 prints as 7.50.
            string my_info = string.Format("*** My Info ***\nflag {0}, nick {1}, rank {2}({3:F2}%), score {4}",
                ack.userinfo.language_idx,
                ack.userinfo.nickname, ack.userinfo.rank, ack.userinfo.percentage, ack.userinfo.score);
            print_userinfo(my_info);

            string list_string = "*** 1 ~ 5 rank ***\n";
            // Prints every entry in ack.list in the order received; the value labelled "stage" is
            // each entry's score field.
            for (int i = 0; i < ack.list.Count; i++)
            {
                var list_user = ack.list[i];
                list_string += string.Format("[{0}]  flag {1}, nick {2}, stage {3}\n", list_user.rank, 
                    list_user.language_idx, list_user.nickname, list_user.score);
            }
            print_ranking_list(list_string);

        });
    }

    void join_expedition()
    {
        CMirotraApiSender.join_tournament((ack) =>
        {
            // remain_sec is shown as received from the server.
            print_userinfo(string.Format("*** Start expedition!! ***\nleft to end {0}", ack.remain_sec));
        }        );
    }

    void reward_expedition_ranking()
    {
        CMirotraApiSender.reward_tournament_ranking((ack) =>
        {
            print_userinfo(string.Format("reward idx {0}", ack.ref_expedition_reward_ranking_idx));
        });
    }

    void expedition_state()
    {
        CMirotraApiSender.get_current_joinable_tournament((ack) =>
        {
            string state = string.Empty;
            // The tournament index is checked first, so left_to_join is only judged when a
            // tournament exists. A positive index with left_to_join at zero or below means joining
            // is closed. The raw values are appended whatever branch was taken.
            if(ack.tournament_idx <= 0)
            {
                state += "No expedition now.";
            }
            else if (ack.left_to_join <= 0)
            {
                state += "Cannot join.";
            }
            else
            {
                state += "*** Current touurnament ***";
            }
            state += string.Format("\ntournament id {0},  left to join {1},  left to end {2}",
                ack.tournament_idx, ack.left_to_join, ack.left_to_end);

            // joined_info is read on every reply, including when no tournament is running, so a
            // null joined_info would throw here.
            state += string.Format("\n\n*** Joined tournament info ***");
            state += string.Format("\nidx {0},  grade {1},  reward received {2}",
                ack.joined_info.idx, ack.joined_info.grade, ack.joined_info.reward_received);

            print_userinfo(state);
        });
    }

    void save_expedition_score()
    {
        int wave = (int)get_inputvalue("input_save_expedition_score");

        CMirotraApiSender.save_tournament_score(wave, (ack) =>
        {
        }
        );
    }

    void view_expedition()
    {
        CMirotraApiSender.get_tournament_ranking_list((ack) =>
        {
            // Neighbouring entries from around_user, each with its own rank, go to the upper
            // field, and top_list goes to the lower field.
            string my_info = "*** Around me ***\n";
            for (int i = 0; i < ack.around_user.Count; i++)
            {
                var around_user = ack.around_user[i];

                my_info += string.Format("flag {0}, nick {1}, rank {2}, score {3}\n",
                   around_user.language_idx,  around_user.nickname,
                    around_user.rank, around_user.score);
            }
            print_userinfo(my_info);

            string list_string = "*** 1 ~ 5 rank ***\n";
            for (int i = 0; i < ack.top_list.Count; i++)
            {
                var list_user = ack.top_list[i];
                list_string += string.Format("[{0}]  flag {1}, nick {2}, stage {3}\n", list_user.rank,
                    list_user.language_idx, list_user.nickname, list_user.score);
            }
            print_ranking_list(list_string);
        });
    }
}
