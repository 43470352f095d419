// Stand-in for NGUI's EventDelegate: a callback kept either as a delegate or as a serialized
// target + method name (so Instantiate re-points it to the clone's target).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>An argument of the named method: the object passed in its place, or its property named by field.</summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        internal object value
        {
            get { return string.IsNullOrEmpty(this.field) ? obj : obj.GetType().GetProperty(this.field).GetValue(obj); }
        }
    }

    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    [SerializeField] private Parameter[] mParameters;

    [NonSerialized] private Callback mRawDelegate;
    [NonSerialized] private MethodInfo mMethod;

    /// <summary>
    /// A method of a MonoBehaviour is kept as its target and name, as NGUI serializes it; any other
    /// callback (static, or a closure) is kept as the delegate itself.
    /// </summary>
    public EventDelegate(Callback call)
    {
        mTarget = call.Target as MonoBehaviour;
        if (mTarget != null)
        {
            mMethodName = call.Method.Name;
            mMethod = call.Method;
            mParameters = new Parameter[0];
        }
        else
        {
            mRawDelegate = call;
        }
    }

    /// <summary>The named method of target (any access); its arguments come from parameters.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        var method = Method;
        mParameters = new Parameter[method != null ? method.GetParameters().Length : 0];
        for (int i = 0; i < mParameters.Length; i++)
        {
            mParameters[i] = new Parameter();
        }
    }

    public Parameter[] parameters
    {
        get { return mParameters; }
    }

    public bool isValid
    {
        get { return mRawDelegate != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    private MethodInfo Method
    {
        get
        {
            if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
            {
                int count = mParameters != null ? mParameters.Length : -1;
                for (var t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
                {
                    mMethod = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == mMethodName && (count < 0 || m.GetParameters().Length == count));
                }
            }
            return mMethod;
        }
    }

    /// <summary>Calls the callback; false when there is nothing valid to call.</summary>
    public bool Execute()
    {
        if (mRawDelegate != null)
        {
            mRawDelegate();
            return true;
        }
        var method = isValid ? Method : null;
        if (method == null)
        {
            return false;
        }
        var args = new object[method.GetParameters().Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = mParameters != null && i < mParameters.Length && mParameters[i] != null ? mParameters[i].value : null;
        }
        method.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    private bool Matches(Callback call)
    {
        return mRawDelegate != null
            ? mRawDelegate == call
            : ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
    }

    /// <summary>Executes each delegate of the list in order.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                list[i].Execute();
            }
        }
    }

    /// <summary>Appends the callback unless the list already holds it; answers the list's delegate for it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var found = list.FirstOrDefault(d => d != null && d.Matches(callback));
        if (found != null)
        {
            return found;
        }
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    /// <summary>Replaces the list's contents with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }
}
