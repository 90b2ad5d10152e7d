// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass: a Java class name maps to the C# class
// of the same full name in the loaded assemblies (stubs/Plugins/Android); calls go to it by reflection,
// matched by name and argument count. Objects that come back as AndroidJavaObject are wrapped.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            instance = Invoke(type.GetConstructors().Cast<MethodBase>().ToArray(), null, args, "<init>");
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Return<T>(Invoke(Methods(methodName, false), instance, args, methodName));
        public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Return<T>(Invoke(Methods(methodName, true), null, args, methodName));

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            if (type.GetField(fieldName, flags) is FieldInfo f) return Return<T>(f.GetValue(null));
            if (type.GetProperty(fieldName, flags) is PropertyInfo p) return Return<T>(p.GetValue(null));
            throw new Exception("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
        }

        public void Dispose() { }

        internal static Type FindClass(string className) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className.Replace('/', '.'))).FirstOrDefault(t => t != null)
            ?? throw new Exception("java.lang.ClassNotFoundException: " + className);

        MethodBase[] Methods(string name, bool isStatic) =>
            type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .Where(m => m.Name == name).ToArray();

        object Invoke(MethodBase[] candidates, object target, object[] args, string name)
        {
            args = (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
            MethodBase m = candidates.Where(c => c.GetParameters().Length == args.Length)
                .OrderByDescending(c => c.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).Count(ok => ok))
                .FirstOrDefault() ?? throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + name + " with " + args.Length + " arguments");
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] is IConvertible && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                    args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            try { return m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static T Return<T>(object value)
        {
            if (value == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value as AndroidJavaObject ?? new AndroidJavaObject(value.GetType(), value));
            return value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
