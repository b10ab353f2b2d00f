using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 
/// 동일한 UI_POPUP을 꺼지지 않고 동시에 여러 개를 나타내야 하는 경우
/// 오브젝트 풀링과 같은 방식으로 처리하기 위한 클래스
/// 
/// 
/// 왜 팝업 메시지들은 이런 방식이 아님?
/// 대부분 사라질 UI인데 굳이 유지할 필요 없으므로;
/// 이건 여러 개 나타날 수도 꺼지지 않고 계속 나타나기 때문에;
/// 
/// </summary>
public class CMultipleUIObjectManager : CSingletonMonobehaviour<CMultipleUIObjectManager>
{
    /// <summary>
    /// The delegate type receives one pooled object; nothing in this class uses it.
    /// </summary>
    public delegate void FuncData(GameObject obj);  // 컬렉션으로 봤을 때 Selecter 임

    /// <summary>
    /// One pool per UI state, each cloning that state's original object.
    /// </summary>
    private Dictionary<UI_STATE, CGameObjectpool<GameObject>> ui_objects;   // target 용
    /// <summary>
    /// Objects handed out per state, so they can all be returned together.
    /// </summary>
    private Dictionary<UI_STATE, List<GameObject>> used_states;             // 시전자, 돌아와야 할 타겟의 명단;


    private void Awake()
    {
        ui_objects = new Dictionary<UI_STATE, CGameObjectpool<GameObject>>();
        used_states = new Dictionary<UI_STATE, List<GameObject>>();
    }


    // 해당 UI_POPUP에 대한 오브젝트풀을 만들어 둔다.
    public void make_objectpool(UI_STATE state, short count_to_create)
    {
        // A second call for the same state is logged and ignored, keeping the first pool.
        if (ui_objects.ContainsKey(state) == true)
        {
            Debug.LogError("Already exist in ui object pool!! " + state.ToString());
            return;
        }


        // The original itself is never handed out; only clones are.
        var original = CSingletonMonobehaviour<CUIManager>.Instance.get_object(state);

        ui_objects.Add(state, new CGameObjectpool<GameObject>(count_to_create, original,
            // functor
            (GameObject obj) =>
            {
                // 기존 오브젝트를 복사해서 생성한다.

                // 풀링용으로 복제해서 생성한 것은 별도 구분해야 함.
                GameObject ret = Instantiate(original);

                // 같은 부모에 종속시킨다.
                ret.transform.parent = original.transform.parent;
                // Clones copy the original's local placement so they appear where the original
                // would.
                ret.transform.localPosition = original.transform.localPosition;
                ret.transform.localScale = original.transform.localScale;

                // 일단 비활성화 상태가 되도록 한다.
                ret.SetActive(false);

                return ret;
            }
        ));


        // The used list is created with the pool, so pop and restore for this state need
        // make_objectpool first.
        used_states.Add(state, new List<GameObject>());
    }

    public GameObject pop(UI_STATE state)
    {
        // 새롭게 복사해서 생성한 오브젝트를 반환함.
        var ret = ui_objects[state].pop();
        // restore_to_pool_immediately leaves an object without a parent, so it goes back under
        // the original's parent.
        ret.transform.parent = CSingletonMonobehaviour<CUIManager>.Instance.get_object(state).transform.parent;

        // 현재 사용 중인 것에 대한 기록해 둔다.
        used_states[state].Add(ret);

        return ret;
    }
    public void restore_all_to_pool(UI_STATE state)
    {
        // 돌아올 근원지 객체를 통해서 현재 사용 중인 친구들을 모두 풀로 반환시킨다.
        used_states[state].ForEach(
            delegate (GameObject obj)
            {
                restore_to_pool(state, obj);
            }
        );

        // Clearing after the loop is needed because restore_to_pool does not touch the list while
        // it is being iterated.
        used_states[state].Clear();
    }
    // 이 내부함수는 used_states를 건드려서는 안됨 (restore_all_to_pool() 을 제외한 그 어떤 곳에서도 used_states를 건드려서는 안됨)
    // mUsedItems에서 여기 pool로 넘어 오는 경우, mUsedItems를 건드릴 수 없으므로;
    private void restore_to_pool(UI_STATE state, GameObject obj)
    {
        ui_objects[state].push(obj);

        obj.SetActive(false);
    }
    // 즉시 사라져 버려야 하는 객체가 있는 경우!! 이거 not 조심스러운 느낌적인 느낌;;
    public void restore_to_pool_immediately(UI_STATE state, GameObject obj)
    {
        // A null object is ignored.
        if (obj == null)    return;

        // Hierarchy에서 빼 버린다!
        // 현재 부모에서 벗어남(고아가 된 것마냥)
        // 이유 : MMO 특성상 주변 객체가 많으므로 GC에 영향도를 줄이기 위해 필수!!
        obj.transform.parent = null;

        // The object goes back to its state's pool and is dropped from the used list, so
        // restore_all_to_pool will not push it twice.
        ui_objects[state].push(obj);    // ... 돌아갈 UI_STATE

        used_states[state].Remove(obj); // ... 온 UI_STATE
        
        obj.SetActive(false);
    }
}
