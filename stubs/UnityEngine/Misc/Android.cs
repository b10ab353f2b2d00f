// Stand-in for Unity's engine: the Android Java bridge. There is no Java here; calls log and give default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string class_name;

        public AndroidJavaObject(string className, params object[] args)
        {
            class_name = className;
            Debug.Log("[Android] new " + className);
        }

        protected void Log(string what, string method) => Debug.Log("[Android] " + class_name + "." + method + " (" + what + ")");

        public void Call(string methodName, params object[] args) => Log("call", methodName);

        public T Call<T>(string methodName, params object[] args)
        {
            Log("call", methodName);
            return default;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log("static call", methodName);
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            Log("static field", fieldName);
            return default;
        }

        /// <summary>
        /// Unlike Unity, which releases the Java object's reference here, this stub holds none and
        /// does nothing.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
