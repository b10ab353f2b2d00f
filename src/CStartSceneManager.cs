/*
 * On Awake, loads the "loading" scene additively, resets the loading progress to zero and waits
 * for its auto progress at 0.2, then loads "main" additively. The progress and completion
 * callbacks do nothing; the coroutine waits for each load to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class CStartSceneManager : MonoBehaviour
{
    void Awake()
    {
        StartCoroutine(routine_start());
    }

    private IEnumerator routine_start()
    {
        // load game scene
        yield return StartCoroutine(CAsyncSceneLoader.routine_load_by_name("loading", LoadSceneMode.Additive, (float progress) =>
        {
        }, () =>
        {
        }));

        CSingletonMonobehaviour<CLoadingManager>.Instance.update_progress(0);
        yield return CSingletonMonobehaviour<CLoadingManager>.Instance.begin_auto_progress(0.2f);

        yield return StartCoroutine(CAsyncSceneLoader.routine_load_by_name("main", LoadSceneMode.Additive, (float progress) =>
        {
        }, () =>
        {
        }));
    }
}
