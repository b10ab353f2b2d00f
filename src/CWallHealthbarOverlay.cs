using UnityEngine;

/// <summary>
/// Second gate health bar under the live one (CMain adds it to "Overlay2"). When the wall's health
/// is set anew it jumps to the health left; after that it follows hits with a delay, so the health
/// just lost stays visible for a moment.
/// </summary>
public class CWallHealthbarOverlay : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    /// <summary>
    /// Share of the full bar the overlay catches up per second.
    /// </summary>
    private const float FOLLOW_SPEED = 0.5f;

    private UISlider slider;
    //==========



    //========== [함수 선언부]
    void Awake()
    {
        slider = GetComponent<UISlider>();
    }

    public void refresh()
    {
        slider.value = CWall.get_health_percent();
    }

    void Update()
    {
        // No wall health is set before the first battle.
        if (CWall.max_health <= 0)
        {
            return;
        }

        float ratio = CWall.get_health_percent();
        if (ratio < slider.value)
        {
            slider.value = Mathf.Max(ratio, slider.value - FOLLOW_SPEED * Time.deltaTime);
        }
        else
        {
            slider.value = ratio;
        }
    }
    //==========
}
