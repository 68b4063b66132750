// Stand-in for UnityEngine AndroidJavaObject/AndroidJavaClass: there is no Java VM; calls do nothing and give inert objects.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) { }

        protected static T Inert<T>()
        {
            // Unity calls into the Java VM; here nothing is called. Asking for an
            // AndroidJavaObject gives a new empty one, and any other type gives default(T).
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Inert<T>(); }
        public T Get<T>(string fieldName) { return Inert<T>(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Inert<T>(); }
        public T GetStatic<T>(string fieldName) { return Inert<T>(); }
    }
}
