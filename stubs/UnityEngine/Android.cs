// Stand-in for the game engine's Java bridge (Unity cannot run here): a Java class name is found as the
// .NET type of the same full name among the loaded assemblies, and its statics are called by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        object Invoke(string methodName, object[] args)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName);
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw new Exception(e.InnerException.Message, e.InnerException);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
        }
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static UnityEngine.AndroidJavaObject currentActivity = new UnityEngine.AndroidJavaObject();
    }
}
