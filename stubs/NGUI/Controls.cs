// Stand-in for NGUI's interactive controls: UIButton, UIToggle, UIToggledObjects and UIInput. They react to the
// messages UICamera sends (OnClick) and run their EventDelegate lists.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormalSprite;

    /// <summary>The sprite shown when idle; setting it shows it on this object's UISprite.</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite != null) return mNormalSprite;
            var s = GetComponent<UISprite>();
            return s != null ? s.spriteName : null;
        }
        set
        {
            mNormalSprite = value;
            var s = GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    /// <summary>Enabled, and its collider (if any) enabled.</summary>
    public bool isEnabled
    {
        get => enabled && UICamera.ColliderEnabled(gameObject);
        set
        {
            foreach (var c in GetComponents<Collider2D>()) c.enabled = value;
            enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> all = new List<UIToggle>();
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public int group;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue;

    public UIToggle() { all.Add(this); }

    /// <summary>Turning one on turns the others of its group off; in a group that may not be empty, one that is on
    /// is only turned off by another turning on. A change runs onChange.</summary>
    public bool value
    {
        get => mValue;
        set => Set(value, false);
    }

    void Set(bool state, bool byGroup)
    {
        if (state == mValue) return;
        if (!state && group != 0 && !optionCanBeNone && !byGroup) return;
        if (state && group != 0)
        {
            all.RemoveAll(t => t == null || t.gameObject == null);
            foreach (var t in all.ToArray())
                if (t != this && t.group == group && t.mValue && t.gameObject.activeInHierarchy) t.Set(false, true);
        }
        mValue = state;
        var prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }

    void OnClick()
    {
        if (enabled && UICamera.ColliderEnabled(gameObject)) value = !mValue;
    }
}

/// <summary>Shows the activate objects (and hides the deactivate ones) while the toggle on this object is on.</summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();
    UIToggle toggle;

    void Awake()
    {
        toggle = GetComponent<UIToggle>();
        if (toggle == null) return;
        EventDelegate.Add(toggle.onChange, Toggle);
        Apply(toggle.value);
    }

    void Toggle()
    {
        if (enabled) Apply(toggle.value);
    }

    void Apply(bool on)
    {
        foreach (var go in activate) if (go != null) go.SetActive(on);
        foreach (var go in deactivate) if (go != null) go.SetActive(!on);
    }
}

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onSubmit is running.</summary>
    public static UIInput current;

    /// <summary>Shows the value, when set.</summary>
    public UILabel label;
    public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    string mValue = "";

    public string value
    {
        get => mValue;
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue;
        }
    }

    void OnClick()
    {
        if (enabled) isSelected = true;
    }

    /// <summary>The player's Enter: runs onSubmit with current set to this input.</summary>
    public void Submit()
    {
        var prev = current;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = prev; }
    }
}
