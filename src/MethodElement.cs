/*
 * Wraps a delegate together with its argument array so the call can be stored, rebound and run
 * later through Apply, which caches and returns the delegate's result.
 */
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
/// <summary>
/// 方法元素重新包装
/// </summary>
public class MethodElement: IDispose {
    private ObjectArray mArgs;//方法参数
    private ArgsDelegate mMethod;//方法
    private object mResult;//方法执行返回结果


    public MethodElement(ArgsDelegate method, ObjectArray args) {
        mArgs = args;
        mMethod = method;
    }
    public virtual void Reset(ArgsDelegate method = null, ObjectArray args = null) {
        mArgs = args;
        mMethod = method;
        // Unlike the constructor, Reset never leaves the arguments null: a missing array becomes
        // an empty one.
        if (mArgs == null) {
            mArgs = new ObjectArray(0);
        }
    }

    public virtual void Dispose() {
        Utils.Reclaim(mArgs);
        mArgs = null;
        mMethod = null;
    }
    public virtual object Apply(ObjectArray param = null, bool isDispose = false) {
        if (param != null) { mArgs = param; }
        mResult = mMethod.Invoke(mArgs);
        // Disposing after the call drops the method, so a later Apply needs Method set again
        // first.
        if (isDispose) { Dispose(); }
        return mResult;
    }
    public virtual ObjectArray Args {
        get { return mArgs; }
        set { mArgs = value; }
    }

    public virtual ArgsDelegate Method {
        get { return mMethod; }
        set { mMethod = value; }
    }

}
