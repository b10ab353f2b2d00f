using UnityEngine;

/// <summary>
/// 영웅 업그레이드 튜토리얼
/// </summary>
public class CTutorialUpgrade : MonoBehaviour {

    //========== [멤버 변수 선언부]
    private bool is_initialized;
    /// <summary>
    /// Popped once from the pointer pool and reused by show and hide.
    /// </summary>
    private CTutorialPointer pointer;
    //==========



    //========== [Unit functions]
    private void Awake()
    {
        initialize();
    }
    //==========


    //========== [Initial functions]
    private void initialize()
    {
        // Also called from show and hide, which can run before Awake; the flag limits it to one
        // pop.
        if (is_initialized == true) return;

        pointer = CTutorialPointer.pop();

        is_initialized = true;
    }
    //==========


    //========== [My functions]

    /// <summary>
    /// 튜토리얼 완료시 호출됨
    /// </summary>
    public void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.upgrade);

        pointer.hide();
        enabled = false;

        // Saved after the state change so completion survives a restart.
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }

    /// <summary>
    /// 튜토리얼 상태에 맞게 가리키는 포인터를 보여줌
    /// </summary>
    public void show()
    {
        initialize();

        // 튜토리얼 완료라면 포인터 사라지도록
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.upgrade) == true)
        {
            pointer.hide();
            enabled = false;

            return;
        }

        pointer.attach(transform);
        pointer.show_arrow(true);
    }

    public void hide()
    {
        initialize();

        pointer.hide();
    }

    /// <summary>
    /// 현재 가리키는 포인터가 보여지는 상태인가?
    /// </summary>
    public bool is_visible()
    {
        // Before initialize has run there is no pointer, which counts as not visible.
        if (pointer == null) return false;

        return pointer.is_visible();
    }
    //==========
}
