// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel,
// UIRoot, UISlider, TweenPosition): they keep their values (text, sprite, colour, alpha, fill,
// value, depth) and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;

    public Color color { get => mColor; set => mColor = value; }

    public float alpha
    {
        get => mColor.a;
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    // NGUI sizes the widget to its art here; there is no art to size to.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get => mText; set => mText = value ?? ""; }
}

public class UISprite : UIWidget
{
    float mFillAmount = 1f;

    public UIAtlas atlas;
    public string spriteName;

    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

// An atlas names the sprites of one texture; the sprites here are kept by name only.
public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
    public int depth;
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

// The game only rescales the from/to of the prefab's list tweens; the prefab plays them.
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
}
