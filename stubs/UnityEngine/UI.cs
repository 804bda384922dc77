// Stand-in for the engine's uGUI (UnityEngine.UI: Image, Text, RawImage, Button, CanvasScaler, UnityEvent), IMGUI's
// GUILayout (a Button returns true when the host presses that label), ParticleSystem and the 2D colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        /// <summary>A press, as uGUI's pointer click would send it.</summary>
        public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(720, 1280);
    }
}

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        static readonly List<string> pressed = new List<string>();
        /// <summary>Labels of the buttons drawn in the last frame.</summary>
        public static readonly List<string> Drawn = new List<string>();
        static int drawnFrame = -1;

        /// <summary>Presses a button by its label: its next Button call returns true.</summary>
        public static void Press(string label) => pressed.Add(label);

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            if (drawnFrame != Time.frameCount) { Drawn.Clear(); drawnFrame = Time.frameCount; }
            Drawn.Add(text);
            return pressed.Remove(text);
        }
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
}
