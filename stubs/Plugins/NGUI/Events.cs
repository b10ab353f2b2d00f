// Stand-in for NGUI's event parts (UICamera, UIButton, UIButtonMessage, UIButtonOffset,
// UIEventTrigger, UIEventListener, EventDelegate). NGUI's camera sends OnClick, OnPress(bool),
// OnDragStart, OnDrag(Vector2)... to the object under a touch; these components answer those
// messages as NGUI's do, calling their targets by method name. No raycasts here: whoever plays the
// touch sends the messages to the object.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> list = new List<UICamera>();

    // The camera of the first enabled UICamera, as NGUI answers it.
    public static Camera mainCamera => list.Count > 0 ? list[0].GetComponent<Camera>() : null;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

public class UIButton : MonoBehaviour
{
    // Objects whose button is off: NGUI turns their collider off, so no touch message reaches them.
    static readonly HashSet<GameObject> disabled = new HashSet<GameObject>();

    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mIsEnabled = true;

    public bool isEnabled
    {
        get => mIsEnabled;
        set { mIsEnabled = value; Mark(); }
    }

    internal static bool TakesTouches(GameObject go) => !disabled.Contains(go);

    // A copy made by Instantiate keeps the state of its original.
    void Awake() { Mark(); }

    void Mark()
    {
        if (mIsEnabled) disabled.Remove(gameObject);
        else disabled.Add(gameObject);
    }

    void OnClick()
    {
        if (enabled && mIsEnabled) EventDelegate.Execute(onClick);
    }

    void OnDestroy() { disabled.Remove(gameObject); }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick() { if (trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (trigger == Trigger.OnDoubleClick) Send(); }
    void OnHover(bool isOver) { if (trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send(); }
    void OnPress(bool isPressed) { if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

    void Send()
    {
        if (!enabled || !UIButton.TakesTouches(gameObject) || string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// The pressed offset is a look only; nothing of the game reads it.
public class UIButtonOffset : MonoBehaviour { }

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();

    void OnClick() { if (Takes()) EventDelegate.Execute(onClick); }
    void OnPress(bool pressed) { if (pressed && Takes()) EventDelegate.Execute(onPress); }

    bool Takes() => enabled && UIButton.TakesTouches(gameObject);
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VoidDelegate onDragStart;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick() { if (Takes() && onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (Takes() && onPress != null) onPress(gameObject, isPressed); }
    void OnDragStart() { if (Takes() && onDragStart != null) onDragStart(gameObject); }

    bool Takes() => UIButton.TakesTouches(gameObject);
}

// Calls a method by name on a target MonoBehaviour, as NGUI's inspector-set delegates do.
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return true;
            }
        }
        Debug.LogError("EventDelegate: no method " + methodName + "() on " + target.GetType().Name);
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
            if (del != null) del.Execute();
    }
}
