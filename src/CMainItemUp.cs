/*
 * Plays a short reward pickup icon. show picks an atlas and sprite for the reward type, activates
 * the object and starts a routine. After one second the routine deactivates the object and adds it
 * back to CMain's item_up list for reuse. is_playing marks a running display, so that if the
 * object is turned off early, OnDisable also stops the routine and returns it to that list.
 */
using System.Collections;
using UnityEngine;

public class CMainItemUp : MonoBehaviour
{
    public enum BoxItemType
    {
        Gold,
        Cash,
        Item,
        Skill
    };

    public Transform root;
    public UISprite icon;

    private bool is_playing = false;

    void OnDisable()
    {
        if (this.is_playing == false)
        {
            return;
        }
        base.StopAllCoroutines();
        CMain ref_main = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>();
        // The Contains check keeps each instance in item_up once, whether it is returned here or
        // from routine_update.
        if (ref_main.item_up.Contains(this) == false)
        {
            ref_main.item_up.Add(this);
        }
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Awake()
    {
        root = transform;
        icon = transform.Find("item").GetComponent<UISprite>();
        this.gameObject.SetActive(false);
        this.is_playing = false;
    }

    /// <summary>
    /// Gold and Cash use fixed sprites and ignore idx. Item and Skill look idx up in the table
    /// lists, so idx must be a valid index there.
    /// </summary>
    public void show( BoxItemType type, int idx = 0 )
    {
        if (type == BoxItemType.Gold)
        {
            icon.atlas = Resources.Load<UIAtlas>("images/LZ");
            icon.spriteName = "icon_reward_coin";
        }
        else if (type == BoxItemType.Cash)
        {
            icon.atlas = Resources.Load<UIAtlas>("images/LZ");
            icon.spriteName = "icon_reward_jewel";
        }
        else if (type == BoxItemType.Item)
        {
            icon.atlas = Resources.Load<UIAtlas>("images/LZ3");
            icon.spriteName = CSingletonMonobehaviour<CTableManager>.Instance.item_list[idx].icon_name;
        }
        else if (type == BoxItemType.Skill)
        {
            icon.atlas = Resources.Load<UIAtlas>("images/LZ");
            icon.spriteName = CSingletonMonobehaviour<CTableManager>.Instance.skill_list[idx].icon_name;
        }

        //----
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        this.is_playing = true;

        //----
        base.StopAllCoroutines();
        base.StartCoroutine(this.routine_update());
    }

    IEnumerator routine_update()
    {
        yield return new WaitForSeconds(1f);

        CMain ref_main = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>();
        if (ref_main.item_up.Contains(this) == false)
        {
            ref_main.item_up.Add(this);
        }
        this.gameObject.SetActive(false);
        this.is_playing = false;
    }

}
