// Stand-in for NGUI: EventDelegate, a callback or a method called by name (through reflection) on a target behaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // One argument of the method: a fixed value, or read from a field/property of obj (obj itself when there is none).
    [Serializable]
    public class Parameter
    {
        public Object obj;
        public string field;
        public Type expectedType = typeof(void);
        object mValue;
        bool mHasValue;

        public Parameter() { }
        public Parameter(Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object val) { value = val; }

        public object value
        {
            get
            {
                if (mHasValue) return mValue;
                if (obj == null) return null;
                if (!string.IsNullOrEmpty(this.field))
                {
                    Type t = obj.GetType();
                    PropertyInfo pi = t.GetProperty(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (pi != null && pi.CanRead) return pi.GetValue(obj, null);
                    FieldInfo fi = t.GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (fi != null) return fi.GetValue(obj);
                }
                return obj;
            }
            set { mValue = value; mHasValue = true; }
        }
    }

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;
    public bool oneShot;
    Callback mCachedCallback;
    MethodInfo mMethod;
    MonoBehaviour mMethodTarget;
    string mMethodFor;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } set { mTarget = value; ClearCache(); } }

    // One slot per argument of the method, made when the method is known.
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo m = GetMethod();
                int n = m != null ? m.GetParameters().Length : 0;
                mParameters = new Parameter[n];
                for (int i = 0; i < n; i++) mParameters[i] = new Parameter { expectedType = m.GetParameters()[i].ParameterType };
            }
            return mParameters;
        }
    }

    public bool isValid
    {
        get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    void ClearCache()
    {
        mMethod = null;
        mMethodFor = null;
        mMethodTarget = null;
        mParameters = null;
    }

    public void Set(Callback call)
    {
        Clear();
        if (call == null) return;
        mCachedCallback = call;
        mTarget = call.Target as MonoBehaviour;
        mMethodName = call.Method.Name;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCachedCallback = null;
        ClearCache();
    }

    MethodInfo GetMethod()
    {
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        if (mMethod != null && ReferenceEquals(mMethodTarget, mTarget) && mMethodFor == mMethodName) return mMethod;
        mMethod = null;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != mMethodName || m.IsGenericMethodDefinition) continue;
                if (mMethod == null || m.GetParameters().Length < mMethod.GetParameters().Length) mMethod = m;
            }
        }
        mMethodTarget = mTarget;
        mMethodFor = mMethodName;
        return mMethod;
    }

    static object Convert(object value, Type type)
    {
        if (value == null || type == null || type == typeof(void) || type.IsInstanceOfType(value)) return value;
        if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
        if (value is Component c)
        {
            if (type == typeof(GameObject)) return c.gameObject;
            if (typeof(Component).IsAssignableFrom(type)) return c.GetComponent(type);
        }
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
        return value;
    }

    // Runs the callback, or calls the method by name on the target with the parameters' values.
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        MethodInfo m = GetMethod();
        if (m == null) return false;
        ParameterInfo[] ps = m.GetParameters();
        object[] args = null;
        if (ps.Length > 0)
        {
            args = new object[ps.Length];
            Parameter[] pars = parameters;
            for (int i = 0; i < ps.Length; i++)
            {
                object v = i < pars.Length && pars[i] != null ? Convert(pars[i].value, ps[i].ParameterType) : null;
                if (v == null && ps[i].ParameterType.IsValueType) v = Activator.CreateInstance(ps[i].ParameterType);
                args[i] = v;
            }
        }
        try { m.Invoke(mTarget, args); }
        catch (TargetInvocationException ex) when (ex.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
        return true;
    }

    /// <summary>
    /// Comparing with null gives false in this stub, whereas NGUI's Equals returns true when this
    /// delegate is not valid and also accepts a bare Callback.
    /// </summary>
    public override bool Equals(object obj)
    {
        EventDelegate d = obj as EventDelegate;
        if (d == null) return false;
        if (mCachedCallback != null || d.mCachedCallback != null) return Equals(mCachedCallback, d.mCachedCallback);
        return mTarget == d.mTarget && mMethodName == d.mMethodName;
    }

    public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

    // Runs every valid entry of the list in order; one-shot entries are removed after running.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null && del.isValid)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) { list.RemoveAt(i); continue; }
            }
            i++;
        }
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static void Add(List<EventDelegate> list, Callback callback) { Add(list, new EventDelegate(callback)); }

    // Adds the delegate unless the list already holds one for the same method.
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        list.Add(ev);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (ev != null) ev.oneShot = oneShot;
        Add(list, ev);
    }
}
