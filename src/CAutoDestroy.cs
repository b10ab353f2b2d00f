using UnityEngine;
using System.Collections;

/// <summary>
/// 일정 시간 후 파괴(AddComponent 용)
/// </summary>
public class CAutoDestroy : MonoBehaviour {

    //========== [Inspector 변수 선언부]
    [SerializeField]
    private float duration;
    //==========

    //========== [unit 함수 선언부]
    private IEnumerator Start()
    {
        // duration is private and serialized, so a plain AddComponent leaves it at 0.
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
    //==========
}
