// Stand-in for NGUI's UICamera: the event system. Input reaches an object only while controller input is not
// ignored, the object is active with its collider enabled, and an enabled UICamera that takes mouse or touch has
// the object's layer in its eventReceiverMask; then OnPress / OnClick / OnDrag messages are sent to it.
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static bool ignoreControllerInput;

    public bool useMouse = true;
    public bool useTouch = true;
    public LayerMask eventReceiverMask = -1;

    /// <summary>True when go has no collider, or an enabled one.</summary>
    internal static bool ColliderEnabled(GameObject go)
    {
        var cs = go.GetComponents<Collider2D>();
        return cs.Length == 0 || cs.Any(c => c.enabled);
    }

    /// <summary>Whether a click, press or drag would reach go now.</summary>
    public static bool CanReceive(GameObject go)
    {
        if (ignoreControllerInput || go == null || !go.activeInHierarchy || !ColliderEnabled(go)) return false;
        return FindObjectsOfType<UICamera>().Any(cam => cam.isActiveAndEnabled && (cam.useMouse || cam.useTouch)
            && (cam.eventReceiverMask.value & (1 << go.layer)) != 0);
    }

    /// <summary>A tap: OnPress(true), OnPress(false), OnClick. False (and nothing sent) when go cannot receive.</summary>
    public static bool Click(GameObject go)
    {
        if (!CanReceive(go)) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Press(GameObject go, bool pressed)
    {
        if (!CanReceive(go)) return false;
        go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 delta)
    {
        if (!CanReceive(go)) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
