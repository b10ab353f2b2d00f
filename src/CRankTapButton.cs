/*
 * Draws a ranking tab as selected or not. set_enable(true) switches the tab sprite to its "over"
 * variant and gives the title one colour, and false restores the plain sprite with another title
 * colour. Awake must have run first, since it caches both widgets.
 */
using UnityEngine;
using GameServer.Models.userdata;
using GameServer;
using GameServer.Models;
using GameServer.UserClasses;
using GameServer.Utility;
using GameServer.Models.Configuration;
using DG.Tweening;

public class CRankTapButton : MonoBehaviour
{
    private UISprite sprite_tap; // 탭 선택 노말 스프라이트
    private UILabel label_title; // 슬록 제목

    public CRankTapButton()
    {

    }
    //-------------------------------------------------------------
    private void Awake()
    {
        sprite_tap = this.GetComponent<UISprite>();
        label_title = this.transform.Find("title").GetComponent<UILabel>();
    }
    //-------------------------------------------------------------
    public void set_enable(bool flag)
    {
        if(flag)
        {
            sprite_tap.spriteName = "b_brown_over";
            label_title.color = CMirotraUtility.hexToColor("680402FF");
        }
        else
        {
            sprite_tap.spriteName = "b_brown";
            label_title.color = CMirotraUtility.hexToColor("FFC800FF");
        }
    }
}
