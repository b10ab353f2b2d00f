// Stand-in for NGUI's layout parts (UIGrid, UIScrollView, SpringPanel, NGUITools): a grid places its
// children in cells, a scroll view goes back to where it started, a spring panel eases a panel to a
// position over the engine's virtual time.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;            // 0: one line
    public bool hideInactive = false;     // NGUI's default; the game turns it on where it needs it
    public bool animateSmoothly = false;  // nothing is drawn, so children are placed at once

    // As NGUI's grid: it lays out on start, and again on the next frame whenever it is re-enabled.
    void Start() { Reposition(); enabled = false; }
    void Update() { Reposition(); enabled = false; }

    // Puts the children, in their order, into cells from the top left.
    public void Reposition()
    {
        int x = 0, y = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (hideInactive && !child.gameObject.activeSelf) continue;

            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
                : new Vector3(cellWidth * y, 0f - cellHeight * x, z);

            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    Vector3 start;
    bool started;

    public bool canMoveHorizontally =>
        movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f);

    public bool canMoveVertically =>
        movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f);

    void Awake() { Begin(); }

    void Begin()
    {
        if (started) return;
        started = true;
        start = transform.localPosition;
    }

    // Back to the first item: the panel stops springing and returns to where it started.
    public void ResetPosition()
    {
        Begin();
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        transform.localPosition = start;
    }
}

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
        Vector3 now = transform.localPosition;
        Vector3 next = now + (target - now) * k;
        if ((target - next).sqrMagnitude < 0.0001f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }
}

public static class NGUITools
{
    // NGUI keeps the sound volume in the player's preferences under "Sound".
    public static float soundVolume
    {
        get => PlayerPrefs.GetFloat("Sound", 1f);
        set => PlayerPrefs.SetFloat("Sound", value);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}
