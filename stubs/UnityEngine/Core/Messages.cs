// Stand-in for the Unity engine: finding and calling script messages (Awake, Update, SendMessage...) by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Message
    {
        public MethodInfo Method;
        public Type ParamType;
        public bool IsRoutine;
    }

    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, bool, Type), Message> s_Cache = new Dictionary<(Type, string, bool, Type), Message>();

        // Of overloads taking one argument, the one whose parameter takes the argument's type.
        public static Message Find(Type type, string name, bool withArg, Type argType = null)
        {
            var key = (type, name, withArg, argType);
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out Message found)) return found;
                for (Type t = type; t != null && t.Assembly != typeof(Messages).Assembly && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo none = null, one = null;
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && none == null) none = m;
                        else if (n == 1 && (one == null || argType != null && !one.GetParameters()[0].ParameterType.IsAssignableFrom(argType))) one = m;
                    }
                    MethodInfo pick = withArg ? one ?? none : none ?? one;
                    if (pick == null) continue;
                    ParameterInfo[] ps = pick.GetParameters();
                    found = new Message { Method = pick, ParamType = ps.Length == 1 ? ps[0].ParameterType : null, IsRoutine = typeof(IEnumerator).IsAssignableFrom(pick.ReturnType) };
                    break;
                }
                s_Cache[key] = found;
                return found;
            }
        }

        public static object Invoke(Message msg, object target, object arg)
        {
            object[] args = null;
            if (msg.ParamType != null)
                args = new[] { arg ?? (msg.ParamType.IsValueType ? Activator.CreateInstance(msg.ParamType) : null) };
            try { return msg.Method.Invoke(target, args); }
            catch (TargetInvocationException ex) { Engine.ReportError(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Engine.ReportError(ex); }
            return null;
        }

        // Calls the message on the behaviour; a method that returns IEnumerator runs as a coroutine.
        public static bool Call(object target, string name, object arg = null, bool withArg = false)
        {
            Message msg = Find(target.GetType(), name, withArg || arg != null, arg?.GetType());
            if (msg == null) return false;
            object result = Invoke(msg, target, arg);
            if (msg.IsRoutine && result is IEnumerator e && target is MonoBehaviour mb) Engine.StartCoroutine(mb, e, null);
            return true;
        }
    }
}
