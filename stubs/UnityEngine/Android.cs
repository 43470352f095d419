// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (UnityEngine): only java.util.Locale's default
// locale answers (getCountry/getLanguage from EngineHost); every other call returns the type's default.

namespace UnityEngine
{
    /// <summary>
    /// Constructor arguments are ignored and no Java object is created; Unity's constructor creates
    /// the Java object through JNI.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (_className == "java.util.Locale" && typeof(T) == typeof(string))
            {
                if (methodName == "getCountry") return (T)(object)EngineHost.LocaleCountry;
                if (methodName == "getLanguage") return (T)(object)EngineHost.LocaleLanguage;
            }
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (_className == "java.util.Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.util.Locale");
            }
            return default(T);
        }

    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
