/*
 * Shows the loading screen's progress bar during startup. Awake puts the UI on the LoadingUI layer
 * with its own camera and adds a CLoading to the child named "loading". CGameManager sets progress
 * values and then calls destroy, which hides the UI and unloads the loading scene.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;

public class CLoadingManager : CSingletonMonobehaviour<CLoadingManager>
{
    private CLoading loading;

    private void Awake()
    {
        initialize_ui();
        loading = CMirotraUtility.find_about_all_children(gameObject, "loading").AddComponent<CLoading>();
    }

    private void initialize_ui()
    {
        var layer = LayerMask.NameToLayer("LoadingUI");

        var ui = GetComponentInChildren<UIRoot>().gameObject;
        CMirotraUtility.change_layer(ui, layer);
        ui.AddComponent<CUIResizer>();

        ui.GetComponentInChildren<Camera>().depth = 50;
        // The camera draws only that layer; for layer 8 the mask is 256.
        ui.GetComponentInChildren<Camera>().cullingMask = 1 << layer;
    }

    public void update_progress(float progress)
    {
        loading.refresh(progress);
    }

    public void hide()
    {
        GetComponentInChildren<UIRoot>(true).gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves linearly from the current value to "to" over 0.5 seconds; going from 0.8 to 1, it
    /// shows 0.9 at 0.25 seconds.
    /// </summary>
    public IEnumerator begin_auto_progress(float to)
    {
        yield return new WaitForEndOfFrame();

        float from  = loading.get_current();
        float duration = 0.5f;
        float begin = Time.time;
        while (Time.time - begin < duration)
        {
            float val = (Time.time - begin) / duration;
            float current = Mathf.Lerp(from, to, val);
            update_progress(current);
            yield return null;
        }
    }

    public void destroy()
    {
        hide();
        SceneManager.UnloadSceneAsync("loading");
    }
}
