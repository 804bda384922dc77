// Stand-in for the engine's Java bridge: AndroidJavaObject finds the stand-in registered for a Java class name
// and calls its public methods by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<object[], object>> classes = new Dictionary<string, Func<object[], object>>();
        /// <summary>Registers the stand-in that plays a Java class (made with the constructor's arguments).</summary>
        public static void Register(string className, Func<object[], object> factory) => classes[className] = factory;

        public object Target { get; }

        public AndroidJavaObject(string className, params object[] args)
        {
            if (!classes.TryGetValue(className, out var f)) throw new Exception("java.lang.ClassNotFoundException: " + className);
            Target = f(args);
        }

        object Invoke(string method, object[] args)
        {
            args ??= new object[0];
            // Matches only by name and argument count, taking the first hit, whereas Unity derives
            // the JNI signature from argument types.
            var m = Target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + method);
            var ps = m.GetParameters();
            var conv = args.Select((a, i) => a == null ? null : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(Target, conv); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args)
        {
            var r = Invoke(methodName, args);
            return r == null ? default : (T)Convert.ChangeType(r, typeof(T));
        }
        /// <summary>
        /// Empty here, unlike Unity, where Dispose releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }
}
