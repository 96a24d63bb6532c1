/*
 * Runs a state machine whose states map by name to methods on the owner. For a state X it looks up
 * X_Init, X_Proc and X_Term by reflection, caches them per state, and calls whichever exist. Init
 * enters the first state without a _Term, Proc runs the current state's _Proc on each call, and
 * Set runs the old state's _Term and then the new state's _Init, even when both are the same
 * state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class Mode<TOwner, TState> where TOwner : class where TState : struct
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private readonly TOwner m_Owner;
    private readonly Dictionary<TState, MethodInfo[]> m_Handlers = new Dictionary<TState, MethodInfo[]>();
    private TState m_Cur;
    private TState m_Prev;

    public Mode(TOwner owner)
    {
        m_Owner = owner;
    }

    public void Init(TState state)
    {
        m_Prev = state;
        m_Cur = state;
        Call(state, 0);
    }

    public void Proc()
    {
        Call(m_Cur, 1);
    }

    public void Set(TState state)
    {
        // The leaving state's _Term already sees the new state (SocketMng.OpenSession_Term keeps the socket for RegisterUser).
        m_Prev = m_Cur;
        m_Cur = state;
        Call(m_Prev, 2);
        Call(state, 0);
    }

    public int Get()
    {
        return Convert.ToInt32(m_Cur);
    }

    public int Prev()
    {
        return Convert.ToInt32(m_Prev);
    }

    private void Call(TState state, int step)
    {
        MethodInfo[] methods;
        // Looks up public and non-public parameterless instance methods. A missing one is cached
        // as null and skipped on every later call.
        if (!m_Handlers.TryGetValue(state, out methods))
        {
            Type type = m_Owner.GetType();
            string name = state.ToString();
            methods = new MethodInfo[]
            {
                type.GetMethod(name + "_Init", Flags, null, Type.EmptyTypes, null),
                type.GetMethod(name + "_Proc", Flags, null, Type.EmptyTypes, null),
                type.GetMethod(name + "_Term", Flags, null, Type.EmptyTypes, null)
            };
            m_Handlers[state] = methods;
        }
        if (methods[step] == null)
        {
            return;
        }
        try
        {
            methods[step].Invoke(m_Owner, null);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the handler's own exception with its original stack trace instead of the
            // reflection wrapper.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }
}
