/*
 * Drives a loading screen: Awake caches the gauge and logo children and hides the logo when saved
 * data says the intro may be seen, then refresh writes and get_current reads the gauge value.
 */
using UnityEngine;

public class CLoading : MonoBehaviour 
{    
    UISlider loading_gauge;
    UISprite logo;

	void Awake()
	{
        bool can_see_intro = get_intro_state(CDataManager.key_game_data);
        loading_gauge = transform.Find ("gauge").GetComponent<UISlider> ();

        logo = transform.Find("logo").GetComponent<UISprite>();
        logo.enabled = !can_see_intro;
    }

    public bool get_intro_state(string key)
    {
        PlayerPrefsPro.Init("IXDARA");
        if (PlayerPrefsPro.HasKey(key))
        {
            GameData data = PlayerPrefsPro.GetClass<GameData>(key);
            return data.can_see_intro;
        }
        // With no saved entry under the key the intro counts as viewable, so a first run hides the
        // logo.
        return true;
    }

    public void refresh(float progress)
    {
        loading_gauge.value = progress;
    }

    public float get_current()
    {
        return loading_gauge.value;
    }
}
