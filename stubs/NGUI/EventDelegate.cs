// Stand-in for NGUI's EventDelegate: a callback, or a target's method called by name (private ones included,
// most derived type first) with parameters read when it runs; static helpers over a List<EventDelegate>.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;
        public Type expectedType = typeof(void);
        [NonSerialized] object mValue;
        [NonSerialized] bool hasValue;

        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { value = val; }

        /// <summary>obj itself when field is empty, else obj's field or property named field, read now;
        /// converted to expectedType when that is set. A value set directly is used in place of obj.</summary>
        public object value
        {
            get
            {
                object v;
                if (hasValue) v = mValue;
                else if (obj == null) v = null;
                else if (string.IsNullOrEmpty(this.field)) v = obj;
                else v = ReadMember(obj, this.field);
                return Convert(v, expectedType);
            }
            set { mValue = value; hasValue = true; }
        }

        static object ReadMember(object o, string name)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var fi = t.GetField(name, f);
                if (fi != null) return fi.GetValue(o);
                var pi = t.GetProperty(name, f);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi.GetValue(o);
            }
            return null;
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;
    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] MethodInfo mMethod;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCachedCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    /// <summary>Points the delegate at target's method; parameters get one entry per method parameter.</summary>
    public void Set(MonoBehaviour target, string methodName)
    {
        mCachedCallback = null;
        this.target = target;
        this.methodName = methodName;
        mMethod = FindMethod();
        var ps = mMethod != null ? mMethod.GetParameters() : new ParameterInfo[0];
        parameters = ps.Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
    }

    MethodInfo FindMethod()
    {
        if (target is null || string.IsNullOrEmpty(methodName)) return null;
        const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var m = t.GetMethods(f).FirstOrDefault(x => x.Name == methodName);
            if (m != null) return m;
        }
        return null;
    }

    /// <summary>Runs the callback, or the target's method with the parameters' values. False when there is nothing
    /// to run (no callback or method, or its object is destroyed).</summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            if (mCachedCallback.Target is Object o && o == null) return false;
            mCachedCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        if (mMethod == null || mMethod.Name != methodName || !mMethod.DeclaringType.IsInstanceOfType(target)) mMethod = FindMethod();
        if (mMethod == null) return false;
        var ps = mMethod.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            if (parameters != null && i < parameters.Length && parameters[i] != null)
            {
                var p = parameters[i];
                args[i] = Convert(p.value, ps[i].ParameterType);
            }
            else args[i] = ps[i].IsOptional ? Type.Missing : null;
        }
        try { mMethod.Invoke(target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        return true;
    }

    public override string ToString() =>
        mCachedCallback != null ? mCachedCallback.Method.Name : (target is null ? "" : target.GetType().Name) + "/" + methodName;

    static object Convert(object v, Type t)
    {
        if (t == null || t == typeof(void) || v == null || t.IsInstanceOfType(v)) return v;
        if (t.IsByRef) t = t.GetElementType();
        if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
        if (v is Component c)
        {
            if (t == typeof(GameObject)) return c.gameObject;
            if (typeof(Component).IsAssignableFrom(t)) return c.GetComponent(t);
        }
        if (t == typeof(string)) return v.ToString();
        if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
        {
            try { return t.IsEnum ? Enum.ToObject(t, v) : System.Convert.ChangeType(v, t); }
            catch (Exception) { }
        }
        return v;
    }

    /// <summary>Runs every delegate of the list in order; one that removes itself (or is removed) while running
    /// does not make the next one be skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            var del = list[i];
            if (del != null) del.Execute();
            if (i < list.Count && ReferenceEquals(list[i], del)) i++;
        }
    }

    /// <summary>
    /// Unlike NGUI's Add, there is no oneShot argument here, so a delegate can't be marked to be
    /// removed from the list after its first run; it stays until Remove or Set takes it out.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var existing = list.FirstOrDefault(d => d != null && d.mCachedCallback != null && d.mCachedCallback.Equals(callback));
        if (existing != null) return existing;
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (ev != null && !list.Contains(ev)) list.Add(ev);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        if (callback != null) list.Add(new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, EventDelegate ev)
    {
        list.Clear();
        if (ev != null) list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) =>
        list != null && list.RemoveAll(d => d != null && d.mCachedCallback != null && d.mCachedCallback.Equals(callback)) > 0;

    public static bool Remove(List<EventDelegate> list, EventDelegate ev) => list != null && list.Remove(ev);
}
