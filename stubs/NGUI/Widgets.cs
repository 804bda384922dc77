// Stand-in for the NGUI toolkit's widgets and containers: UIWidget, UILabel, UISprite, UI2DSprite, UIPanel,
// UIProgressBar, UISlider, UIScrollView, AnimatedColor and NGUITools. Nothing is drawn; the state the game sets is kept.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    /// <summary>Snaps the widget to whole pixels (and, for a 2D sprite, to the sprite's own size).</summary>
    public virtual void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get => mText; set => mText = value ?? ""; }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (sprite2D != null)
        {
            width = Mathf.RoundToInt(sprite2D.rect.width);
            height = Mathf.RoundToInt(sprite2D.rect.height);
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public int sortingOrder;
    public Vector2 clipOffset;
}

public class UIProgressBar : MonoBehaviour
{
    float mValue;
    public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
    /// <summary>The filled part; its full width is the bar's length.</summary>
    public UIWidget foregroundWidget;
}

/// <summary>A progress bar the player drags: a drag moves the value by the dragged share of the bar's length.</summary>
public class UISlider : UIProgressBar
{
    void OnDrag(Vector2 delta)
    {
        if (foregroundWidget != null && foregroundWidget.width > 0) value += delta.x / foregroundWidget.width;
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 startPosition;
    bool started;

    void Awake()
    {
        startPosition = transform.localPosition;
        started = true;
    }

    /// <summary>Moves the content back to where it started and clears the panel's clip offset.</summary>
    public void ResetPosition()
    {
        if (started) transform.localPosition = startPosition;
        var panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = Vector2.zero;
    }
}

/// <summary>Tints its child widgets with its (animated) colour every frame.</summary>
public class AnimatedColor : MonoBehaviour
{
    public Color color = Color.white;
    public UIWidget[] childs;

    void LateUpdate()
    {
        if (childs == null) return;
        foreach (var w in childs)
            if (w != null) w.color = color;
    }
}

public static class NGUITools
{
    /// <summary>Destroys every child of t at once.</summary>
    public static void DestroyChildren(Transform t)
    {
        if (t == null) return;
        var children = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) children.Add(t.GetChild(i));
        foreach (var c in children) Object.DestroyImmediate(c.gameObject);
    }
}
