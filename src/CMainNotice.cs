using System.Collections;
using UnityEngine;

public class CMainNotice : MonoBehaviour
{
    private UILabel label_notice;

    void Awake()
    {
        label_notice = transform.Find("Label").GetComponent<UILabel>();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Calling again before the timer ends replaces the text and restarts the duration.
    /// </summary>
    public void show_message(string msg, float duration = 1f)
    {
        label_notice.text = msg;
        this.gameObject.SetActive(true);

        base.StopAllCoroutines();
        base.StartCoroutine(this.routine_show(duration));
    }

    private IEnumerator routine_show(float duration)
    {
        yield return new WaitForSeconds(duration);
        this.gameObject.SetActive(false);
    }
}
