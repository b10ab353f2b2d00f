/*
 * Two strategies for creating and toggling state components: one gives each state its own child
 * GameObject named after its key, and the other adds every state to the parent object itself.
 */
using UnityEngine;
using System;

public class CStateCreateNewObject : IStateObjectGenerationType
{
    IState IStateObjectGenerationType.make_state_object<T>(GameObject parent, Enum key)
    {
        var obj = new GameObject(key.ToString());
        obj.transform.parent = parent.transform;

        T result = obj.AddComponent<T>();

        return result as IState;
    }

    void IStateObjectGenerationType.set_active(IState state, bool active)
    {
        (state as MonoBehaviour).gameObject.SetActive(active);
    }
}

public class CStateSingleObject : IStateObjectGenerationType
{
    IState IStateObjectGenerationType.make_state_object<T>(GameObject parent, Enum key)
    {
        T result = parent.AddComponent<T>();
        return result as IState;
    }

    /// <summary>
    /// States here share the parent GameObject, so only the component is enabled or disabled, and
    /// its coroutines stop on every toggle.
    /// </summary>
    void IStateObjectGenerationType.set_active(IState state, bool active)
    {
        (state as MonoBehaviour).StopAllCoroutines();
        (state as MonoBehaviour).enabled = active;
    }
}
