using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A state object of CStateManager. Only the current state is active and receives messages.
/// </summary>
public interface IState
{
    void on_enter();
    void on_exit();
    void on_message(Enum message, object param);
}

/// <summary>
/// Makes the state objects and switches them on and off (see CStateCreateObejct.cs).
/// </summary>
public interface IStateObjectGenerationType
{
    IState make_state_object<T>(GameObject parent, Enum key) where T : Component;
    void set_active(IState state, bool active);
}

/// <summary>
/// Keyed state machine. States are added once with add, one of them is current after change_state,
/// and send_state_message hands a message to the current state only.
/// </summary>
public class CStateManager : MonoBehaviour
{
    //========== [멤버 변수 선언부]
    private IStateObjectGenerationType generation_type;
    private Dictionary<Enum, IState> states = new Dictionary<Enum, IState>();
    private Enum current_key;
    private IState current_state;
    //==========



    //========== [함수 선언부]
    public void initialize(STATE_OBJECT_TYPE type)
    {
        if (type == STATE_OBJECT_TYPE.CREATE_NEW_OBJECT)
        {
            generation_type = new CStateCreateNewObject();
        }
        else
        {
            generation_type = new CStateSingleObject();
        }
    }

    /// <summary>
    /// The new state starts switched off; change_state turns it on.
    /// </summary>
    public void add<T>(Enum key) where T : Component
    {
        IState state = generation_type.make_state_object<T>(gameObject, key);
        generation_type.set_active(state, false);
        states.Add(key, state);
    }

    /// <summary>
    /// The old state is left (on_exit, switched off) before the new one is made current, switched
    /// on and entered.
    /// </summary>
    public void change_state(Enum key)
    {
        if (current_state != null)
        {
            current_state.on_exit();
            generation_type.set_active(current_state, false);
        }

        current_key = key;
        current_state = states[key];

        generation_type.set_active(current_state, true);
        current_state.on_enter();
    }

    public bool is_current_state(Enum key)
    {
        return current_key != null && current_key.Equals(key);
    }

    public void send_state_message(Enum message)
    {
        send_state_message(message, null);
    }

    /// <summary>
    /// Before the first change_state there is no current state and the message is dropped.
    /// </summary>
    public void send_state_message(Enum message, object param)
    {
        if (current_state == null)
        {
            return;
        }

        current_state.on_message(message, param);
    }
    //==========
}
