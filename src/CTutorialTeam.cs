using UnityEngine;

/// <summary>
/// 영웅 편성 튜토리얼
/// </summary>
public class CTutorialTeam : MonoBehaviour {

    //========== [멤버 변수 선언부]
    private bool is_initialized;
    /// <summary>
    /// Popped from the pointer pool by initialize and reused by every show and hide.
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
        // show and hide can run before Awake on an object that starts inactive, so each calls
        // this; the flag limits it to one pop.
        if (is_initialized == true) return;

        pointer = CTutorialPointer.pop();

        is_initialized = true;
    }
    //==========


    //========== [Callback functions]
    // event 에서 호출됨
    private void on_use_skill()
    {
        complete();
    }
    //==========


    //========== [My functions]

    /// <summary>
    /// 튜토리얼 완료시 호출됨
    /// </summary>
    public void complete()
    {
        CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.complete(TutorialState.TYPE.team);

        pointer.hide();
        enabled = false;

        // Saved after the state change so the finished tutorial persists.
        CSingletonMonobehaviour<CDataManager>.Instance.save();
    }

    /// <summary>
    /// 튜토리얼 상태에 맞게 가리키는 포인터를 보여줌
    /// </summary>
    public void show()
    {
        initialize();

        // 튜토리얼 완료라면 포인터 사라지도록
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.tutorial_state.is_completed(TutorialState.TYPE.team) == true)
        {
            pointer.hide();
            enabled = false;

            return;
        }

        // 영웅이 4명 이상일 때만 활성화
        if (CSingletonMonobehaviour<CDataManager>.Instance.user.heroes.get_count() < 4)
        {
            // With fewer than four heroes the pointer is left as it was, not hidden.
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
    //==========
}
