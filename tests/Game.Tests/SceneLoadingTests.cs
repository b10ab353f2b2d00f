/*
 * Runs an additive scene load frame by frame through the engine loop. It checks that progress is
 * reported only while the load is still running and that the completion callback already sees the
 * scene's CDataManager and the loaded scene. It also checks that the base scene stays loaded and
 * that the built manager is the one the singleton returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoadingTests
{
    class Host : MonoBehaviour { }

    [Fact]
    public void A_scene_loads_additively_by_name_and_its_singleton_is_the_one_it_holds()
    {
        EngineLoop.reset();
        CDataManager built = null;
        EngineLoop.register_scene("base", () => new GameObject("host").AddComponent<Host>());
        EngineLoop.register_scene("data", () => built = new GameObject("data").AddComponent<CDataManager>());
        EngineLoop.load_first_scene("base");

        bool finished = false, in_when_finished = false;
        // The loader is a coroutine on the base scene's Host, so it moves only when EngineLoop
        // runs frames.
        Object.FindObjectOfType<Host>().StartCoroutine(CAsyncSceneLoader.routine_load_by_name("data", LoadSceneMode.Additive,
            progress => Assert.False(finished),
            () => { finished = true; in_when_finished = built != null && CAsyncSceneLoader.exist("data"); }));

        // One frame must not be enough to finish the load, and the next ten frames must finish it.
        EngineLoop.run_frames(1);
        Assert.False(finished);
        EngineLoop.run_frames(10);

        Assert.True(finished);
        Assert.True(in_when_finished);
        Assert.True(CAsyncSceneLoader.exist("base"));
        Assert.Same(built, CSingletonMonobehaviour<CDataManager>.Instance);
    }
}
