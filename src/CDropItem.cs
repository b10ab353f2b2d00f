using UnityEngine;
using GameServer.Models.Item;

/// <summary>
/// An item box a boss or the last zombie of a wave left on the field. Tapping it opens it on the
/// server; the reward pops up where it lay and the box is gone.
/// </summary>
public class CDropItem : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    private ItemDropInfo drop_info;
    private bool is_opened;
    //==========



    //========== [함수 선언부]
    public void initialize(ItemDropInfo drop_info)
    {
        this.drop_info = drop_info;
        this.is_opened = false;
    }

    /// <summary>
    /// Only the first tap opens the box; it waits for the server from then on.
    /// </summary>
    private void OnMouseDown()
    {
        if (is_opened || drop_info == null)
        {
            return;
        }

        is_opened = true;
        CMirotraApiSender.open_itembox(drop_info, on_opened);
    }

    /// <summary>
    /// An item shows its icon, any other reward shows as gold (item index 0). The pop-up runs on the
    /// main panel, since this box is destroyed at once.
    /// </summary>
    private void on_opened(ItemDropOpenAck response)
    {
        int ref_item_idx = 0;
        if (response.result == ItemDropOpenAck.RewardResult.Item && response.item != null)
        {
            ref_item_idx = response.item.ref_item_idx;
        }

        CMain main = CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMain>();
        main.StartCoroutine(CMain.show_item_up(ref_item_idx, transform.position));

        Destroy(gameObject);
    }
    //==========
}
