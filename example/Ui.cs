// Builder helpers: what a scene or prefab file would hold, made in code (objects, labels, sprites, buttons, animators).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Ui
    {
        public static int UI => LayerMask.NameToLayer("UI");
        public static int SceneLayer => LayerMask.NameToLayer("scene");

        /// <summary>A new object under parent, on parent's layer (or the given one).</summary>
        public static GameObject Obj(string name, Transform parent = null, bool active = true, int layer = -1)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.layer = layer >= 0 ? layer : parent != null ? parent.gameObject.layer : 0;
            if (!active) go.SetActive(false);
            return go;
        }

        public static GameObject Obj(string name, GameObject parent, bool active = true) => Obj(name, parent?.transform, active);

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();
        public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Add<T>(name, parent.transform, active);

        public static UILabel Label(GameObject parent, string name, string text = "", bool active = true)
        {
            var l = Add<UILabel>(name, parent, active);
            l.text = text;
            return l;
        }

        public static UISprite Sprite(GameObject parent, string name, bool active = true) => Add<UISprite>(name, parent, active);
        public static UI2DSprite Sprite2D(GameObject parent, string name, bool active = true) => Add<UI2DSprite>(name, parent, active);

        /// <summary>A clickable object: a collider, as NGUI needs, and a UIButton whose onClick calls target.method(args).</summary>
        public static UIButton Button(GameObject parent, string name, MonoBehaviour target = null, string method = null, params object[] args)
        {
            var go = Obj(name, parent);
            go.AddComponent<BoxCollider2D>();
            var b = go.AddComponent<UIButton>();
            if (target != null && method != null) OnClick(b, target, method, args);
            return b;
        }

        /// <summary>Adds target.method(args) to a button's onClick, as the inspector would.</summary>
        public static EventDelegate OnClick(UIButton b, MonoBehaviour target, string method, params object[] args)
        {
            var d = new EventDelegate(target, method);
            if (args.Length > 0)
            {
                d.parameters = new EventDelegate.Parameter[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    d.parameters[i] = new EventDelegate.Parameter();
                    if (args[i] is UnityEngine.Object o) d.parameters[i].obj = o;
                    else d.parameters[i].value = args[i];
                }
            }
            b.onClick.Add(d);
            return d;
        }

        /// <summary>A collider-only touch area (a script on it takes OnClick/OnPress).</summary>
        public static GameObject Touch(GameObject parent, string name, bool active = true)
        {
            var go = Obj(name, parent, active);
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        /// <summary>A popup's full-screen background: a widget the size of the screen with a collider, so a touch
        /// anywhere lands on the popup and not on what lies under it.</summary>
        public static GameObject Blocker(GameObject popup)
        {
            var go = Obj("blocker", popup);
            go.AddComponent<BoxCollider2D>();
            var w = go.AddComponent<UIWidget>();
            w.width = Screen.width;
            w.height = Screen.height;
            return go;
        }

        /// <summary>An animator with states: (name, seconds, event method or null, event argument).</summary>
        public static Animator Anim(GameObject go, params (string state, float length, string evt, object arg)[] states)
        {
            var a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            foreach (var s in states) a.AddState(s.state, s.length, s.evt, s.arg);
            return a;
        }

        public static UICamera Camera(GameObject parent, string name, params string[] layers)
        {
            var cam = Add<UICamera>(name, parent);
            cam.useMouse = cam.useTouch = true;
            cam.eventReceiverMask = LayerMask.GetMask(layers);
            return cam;
        }

        public static T[] Many<T>(int n, Func<int, T> make)
        {
            var a = new T[n];
            for (int i = 0; i < n; i++) a[i] = make(i);
            return a;
        }
    }

    /// <summary>A part of the host that registers scene or prefab builders; every one is found and called at start.</summary>
    public interface IBuilders
    {
        void Register();
    }
}
