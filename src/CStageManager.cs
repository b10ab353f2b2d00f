/*
 * Tracks stage and wave progress in the user's stored data and spawns item drops fetched from the
 * server for each wave. Wave and stage numbers are read through an injected stage getter, while
 * advancing writes straight to the stored stage progress. get_item_drop_list fetches the drop
 * table for the stored stage; item_drop then consumes that table entry by entry as waves are
 * cleared, keeping spawned drops so they can be destroyed later. initialize and
 * change_stage_getter must run before the other methods, since they create the lists and set the
 * getter those methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using GameServer.Models.Item;

public class CStageManager : CSubManager {

    public StageType stage_type;
    public float timer { get; private set; }

    // 드랍 아이템 리스트.
    private List<ItemDropInfo> item_drop_list;
    /// <summary>
    /// Every drop this manager spawned, kept so clear_cached_drop_items can destroy them all at
    /// once.
    /// </summary>
    private List<GameObject> cache_drop_item;

    /// <summary>
    /// Source of the current stage and wave numbers; the two getters below dereference it, so it
    /// must be set first.
    /// </summary>
    private IStageGetter stage_getter;

    public override void initialize()
    {
        // Both lists are created here, so the drop methods depend on initialize having run.
        item_drop_list = new List<ItemDropInfo>();
        cache_drop_item = new List<GameObject>();
    }
	
    public void change_stage_getter(IStageGetter stage)
    {
        this.stage_getter = stage;
    }

    public int get_current_stage_num()
    {
        return this.stage_getter.get_current_stage();
    }

    public int get_current_wave_num()
    {
        return this.stage_getter.get_current_wave();
    }

    public void next_stage()
    {
        // Advancing a stage always restarts it at wave 1.
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage++;
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave = 1;
    }

    public void next_stage_jumping(float clear_time)
    {
        // Skips ahead by the survival time table: a 7-second clear adds 5 stages, 12 seconds or
        // more adds 1.
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage += CSurvivalTimeManager.calculate_jumping_stage(clear_time);
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave = 1;
    }

    public void next_wave()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave++;
    }

    public void return_stage()
    {
        int stage = this.get_current_stage_num();
        int wave = 1;
        
        // Stage is kept at 1 or above, wave goes back to 1, and every spawned object is cleared
        // for the restart.
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage = Mathf.Max(stage, 1);
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.wave = wave;
        CSingletonMonobehaviour<CGameManager>.Instance.spawn_manager.destroy_all();
    }

    // 게임오버 후 돌아가는 스테이지 계산법
    public void on_gameover()
    {
        var wave_max = CSingletonMonobehaviour<CDataManager>.Instance.user.calculate_max_wave();
        // Gap is the number of waves left before the maximum, never below zero: max 10 at wave 7
        // gives 3, and wave 10 or later gives 0.
        var gap = Mathf.Max(0, wave_max - get_current_wave_num());
        
        CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.decrease_stage(gap);
    }

    // 아이템 드랍 리스트 가져오기.
    public void get_item_drop_list()
    {
        Debug.Log("get_item_drop_list");
        clear_cached_drop_items();
        // The callback replaces the whole list when the reply arrives; until then item_drop works
        // on whatever list was there before.
        CMirotraApiSender.drop_item(CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage, (GameServer.Models.Item.ItemDropAck obj) => 
            this.item_drop_list = obj.drops);
    }

    // 연전연승 재도전에서 죽었을 때 드롭된 모든 아이템 파괴
    public void clear_cached_drop_items()
    {
        // Destroys each tracked drop object and then empties the tracking list.
        foreach(var item in cache_drop_item)
        {
            Destroy(item);
        }
        cache_drop_item.Clear();
    }
	
    // 아이템 획득
    public void item_drop(Vector3 drop_position)
    {
        Debug.Log("item_drop");

        // 맵에 생성되어 있는 아이템 중 먹은 아이템 검색.
        if (!item_drop_list.Exists(x => x.wave_number == this.get_current_wave_num())) 
            return;

        // Takes the first entry for this wave. Below the maximum wave a drop always spawns; at or
        // beyond it, stages that are multiples of 5 drop only for a BIGBOSS entry and other stages
        // only for a BOSS entry.
        var drop_item = item_drop_list.Find(x => x.wave_number == this.get_current_wave_num());	//맵 내에서 스테이지와 아이템 idx가 같은것을 찾는다.

        // 테스트가 아니라면
        if(drop_item.wave_number < CSingletonMonobehaviour<CDataManager>.Instance.user.calculate_max_wave())
        {
            Debug.Log("item_drop 1 : " + drop_item.drop_item_idx.ToString());
            GameObject item_prefab = Resources.Load<GameObject>("prefab/item/DropItem");
            CDropItem item_class = Instantiate(item_prefab).GetComponent<CDropItem>();

            item_class.initialize(drop_item);
            item_class.transform.position = drop_position;

            // Tracked so a later clear_cached_drop_items call can remove it.
            cache_drop_item.Add(item_class.gameObject);
        }
		
        // 테스트
        else
        {
            // 5단위
            if(get_current_stage_num() % 5 == 0)
            {
                // 대보스
                if (drop_item.monster_type == ItemDropInfo.MONSTER_TYPE.BIGBOSS)
                {
                    Debug.Log("item_drop 2 : " + drop_item.drop_item_idx.ToString());
                    GameObject item_prefab = Resources.Load<GameObject>("prefab/item/DropItem");
                    CDropItem item_class = Instantiate(item_prefab).GetComponent<CDropItem>();

                    item_class.initialize(drop_item);
                    item_class.transform.position = drop_position;

                    cache_drop_item.Add(item_class.gameObject);
                }
            }

			// 5단위가 아닐때
            else
            {
                // 보스
                if(drop_item.monster_type == ItemDropInfo.MONSTER_TYPE.BOSS)
                {
                    Debug.Log("item_drop 3 : " + drop_item.drop_item_idx.ToString());
                    GameObject item_prefab = Resources.Load<GameObject>("prefab/item/DropItem");
                    CDropItem item_class = Instantiate(item_prefab).GetComponent<CDropItem>();

                    item_class.initialize(drop_item);
                    item_class.transform.position = drop_position;

                    cache_drop_item.Add(item_class.gameObject);
                }
            }
        }

        // The entry is removed whether or not an item spawned, so each call uses up one entry for
        // the wave.
        item_drop_list.Remove(drop_item);
    }
}
