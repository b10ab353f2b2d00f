/*
 * Offers a scene-name lookup over the scenes currently loaded, plus coroutines that load a scene
 * asynchronously by name or build index. While loading, they report progress every frame and call
 * the finish callback once the operation completes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// 씬 비동기 로드
/// </summary>
public class CAsyncSceneLoader {
    //========== [static 함수 선언부]
    
    /// <summary>
    /// 해당 씬이 유효한지
    /// </summary>
    public static bool exist(string name)
	{
        // Only scenes already loaded in SceneManager are searched; a scene that is in the build
        // but not loaded returns false.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if( SceneManager.GetSceneAt(i).name.Equals(name) == true )
            {
				return true;
			}
		}
		
		return false;
    }

    /// <summary>
    /// 코루틴
    /// </summary>
    public static IEnumerator routine_load_by_name(string nextLevel,
        LoadSceneMode mode,
        Action<float> callback_progress,
        Action callback_finished)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(nextLevel, mode);
        async.allowSceneActivation = false;

        while( !async.isDone )
        {
            callback_progress(async.progress);
            // Unity stops progress at 0.9 while activation is off, so passing 0.8 switches
            // activation on and lets isDone become true.
            async.allowSceneActivation = async.progress > 0.8;
            yield return null;
        }

        // Runs on the frame after isDone turns true.
        callback_finished();
    }

    public static IEnumerator routine_load_by_index(int scene_index, 
        LoadSceneMode mode,
        Action<float> callback_progress,
        Action callback_finished)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(scene_index, mode);
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            callback_progress(async.progress);
            async.allowSceneActivation = async.progress > 0.8;
            yield return null;
        }

        callback_finished();
    }
    //==========
}
