// Stand-in for the Unity engine's bridge to the phone's Java side, which does not run here: each
// constructor, call and static read is logged; an object result is a new object standing for it,
// any other result is the default value. Listeners handed to Java are kept for the host to call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class AndroidJavaObject : IDisposable {
        protected string name;

        protected AndroidJavaObject() {
        }

        public AndroidJavaObject(string className, params object[] args) {
            name = className;
            Log("new " + className, args);
        }

        public void Call(string methodName, params object[] args) {
            Log(name + "." + methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) {
            string call = Log(name + "." + methodName, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { name = call } : default;
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Call<T>(fieldName, null);

        public void Dispose() {
        }

        public override string ToString() => name;

        static string Log(string what, object[] args) {
            if (args != null) {
                AndroidJavaProxy.passed.AddRange(args.OfType<AndroidJavaProxy>());
                what += "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
            }
            Debug.Log("Java: " + what);
            return what;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) {
            name = className;
        }
    }

    public class AndroidJavaProxy {
        public static readonly List<AndroidJavaProxy> passed = new List<AndroidJavaProxy>();
        readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) {
            this.javaInterface = javaInterface;
        }

        /// <summary>
        /// The Java side calling the listener: the arguments are converted to the method's types.
        /// </summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
            MethodInfo method = GetType().GetMethod(methodName);
            method.Invoke(this, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
            return null;
        }

        public override string ToString() => javaInterface;
    }
}
