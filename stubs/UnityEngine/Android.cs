// Stand-in for Unity's Android Java bridge: AndroidJavaClass/Object/Proxy/Runnable, AndroidJNI. Java classes map to C# types marked [JavaClass].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// Not in Unity: marks the C# type that plays the Java class of that name.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; }
        public JavaClassAttribute(string name) { Name = name; }
    }

    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> classes;
        const BindingFlags Static = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        const BindingFlags Inst = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        internal readonly Type type;
        internal readonly object instance;

        internal static Type ClassFor(string className)
        {
            lock (typeof(AndroidJavaObject))
            {
                if (classes == null || !classes.ContainsKey(className))
                {
                    Prefab.LoadBesideAssemblies();
                    classes = new Dictionary<string, Type>();
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] ts;
                        try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                        foreach (var t in ts)
                            foreach (JavaClassAttribute j in t.GetCustomAttributes(typeof(JavaClassAttribute), false)) classes[j.Name] = t;
                    }
                }
                return classes.TryGetValue(className, out var found) ? found : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }
        /// <summary>
        /// An AndroidJavaClass holds no instance here, so only its static calls and static fields
        /// work.
        /// </summary>
        protected AndroidJavaObject(string className, bool isClass) { type = ClassFor(className); }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = ClassFor(className);
            args = Unwrap(args);
            var ctor = type.GetConstructors(Inst).FirstOrDefault(c => c.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " with " + args.Length + " arguments");
            instance = Invoke(() => ctor.Invoke(Coerce(ctor.GetParameters(), args)));
        }

        static object[] Unwrap(object[] args) => (args ?? Array.Empty<object>()).Select(a => a is AndroidJavaObject o && !(a is AndroidJavaProxy) ? o.instance : a).ToArray();
        static object[] Coerce(ParameterInfo[] ps, object[] args) =>
            args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : a is IConvertible && typeof(IConvertible).IsAssignableFrom(ps[i].ParameterType) ? Convert.ChangeType(a, ps[i].ParameterType) : a).ToArray();
        static object Invoke(Func<object> f)
        {
            try { return f(); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException?.ToString() ?? e.Message); }
        }
        static T Wrap<T>(object r)
        {
            if (r == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(r as AndroidJavaObject ?? new AndroidJavaObject(r.GetType(), r));
            if (r is T t) return t;
            return (T)Convert.ChangeType(r, typeof(T));
        }

        object CallMethod(bool isStatic, string name, object[] args)
        {
            args = Unwrap(args);
            // Methods are matched by name and argument count only, and the first match wins. Unity
            // builds a JNI signature from the argument types, so it can tell apart overloads with
            // the same count, but this stub cannot.
            var m = type.GetMethods(isStatic ? Static : Inst).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + name);
            return Invoke(() => m.Invoke(isStatic ? null : instance, Coerce(m.GetParameters(), args)));
        }
        object GetMember(bool isStatic, string name)
        {
            var f = type.GetField(name, isStatic ? Static : Inst);
            if (f != null) return f.GetValue(isStatic ? null : instance);
            var p = type.GetProperty(name, isStatic ? Static : Inst) ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.Name + "." + name);
            return Invoke(() => p.GetValue(isStatic ? null : instance));
        }
        void SetMember(bool isStatic, string name, object value)
        {
            value = Unwrap(new[] { value })[0];
            var f = type.GetField(name, isStatic ? Static : Inst);
            if (f != null) { f.SetValue(isStatic ? null : instance, value); return; }
            var p = type.GetProperty(name, isStatic ? Static : Inst) ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.Name + "." + name);
            p.SetValue(isStatic ? null : instance, value);
        }

        public void Call(string methodName, params object[] args) => CallMethod(false, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(CallMethod(false, methodName, args));
        public void CallStatic(string methodName, params object[] args) => CallMethod(true, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(CallMethod(true, methodName, args));
        public T Get<T>(string fieldName) => Wrap<T>(GetMember(false, fieldName));
        public void Set<T>(string fieldName, T val) => SetMember(false, fieldName, val);
        public T GetStatic<T>(string fieldName) => Wrap<T>(GetMember(true, fieldName));
        public void SetStatic<T>(string fieldName, T val) => SetMember(true, fieldName, val);
        /// <summary>
        /// Does nothing here, whereas Unity's Dispose releases the JNI reference that the object
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    /// A C# object that implements a Java interface; the Java side calls Invoke or the same-named method.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (args?.Length ?? 0))
                ?? throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
            var r = m.Invoke(this, args);
            return r == null ? null : r as AndroidJavaObject ?? new AndroidJavaObject(r.GetType(), r);
        }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// These return fixed values and do nothing else, whereas Unity's calls attach or detach
        /// the thread to the Java VM and push or pop JNI local reference frames.
        /// </summary>
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
        public static int PushLocalFrame(int capacity) => 0;
        public static IntPtr PopLocalFrame(IntPtr ptr) => ptr;
    }
}
