/*
 * Shows a stage-number banner briefly. show hides and then shows the MAIN_DAY panel and calls
 * refresh. refresh writes the current stage into the label and starts a routine that hides the
 * panel after 2.2 seconds.
 */
using System.Collections;
using UnityEngine;

public class CMainDay : MonoBehaviour
{
    [HideInInspector]
    public UILabel label_day;

    void Awake()
    {
        label_day = transform.Find("num_day").GetComponent<UILabel>();
    }

    public void refresh()
    {
        label_day.text = CSingletonMonobehaviour<CDataManager>.Instance.user.stage_progress.stage.ToString();
        base.StartCoroutine("routine_action");
    }

    IEnumerator routine_action()
    {
        yield return new WaitForSeconds(2.2f);
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_DAY);

    }

    static public void show()
    {
        CSingletonMonobehaviour<CUIManager>.Instance.hide(UI_STATE.MAIN_DAY);
        CSingletonMonobehaviour<CUIManager>.Instance.show(UI_STATE.MAIN_DAY);
        CSingletonMonobehaviour<CUIManager>.Instance.get_component<CMainDay>().refresh();
    }
}
