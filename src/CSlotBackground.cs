/*
 * Controls a slot's "back" sprite, found in Awake, switching its alpha between a fixed tint and
 * fully transparent and setting its colour.
 */
using UnityEngine;

public class CSlotBackground : MonoBehaviour {

    private UISprite sprite_back;
    


    void Awake()
    {
        sprite_back = transform.Find("back").GetComponent<UISprite>();
    }

    /// <summary>
    /// ON/OFF 할 수 있음
    /// </summary>
    public void turn_on(bool on)
    {
        if (on)
        {
            // About 70/255 opacity; CUIScrollList turns this on for even rows to stripe them.
            sprite_back.alpha = 0.2745f;
        }
        else
        {
            sprite_back.alpha = 0.0f;
        }
    }

    /// <summary>
    /// 배경 색 변경
    /// </summary>
    public void change_color(Color color)
    {
        sprite_back.color = color;
    }

    
}
