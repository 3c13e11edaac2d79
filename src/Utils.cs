using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

/// <summary>
/// Shared helpers of the framework.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Hands the object to GameUpdater (isAdd) or takes it away.
    /// </summary>
    public static void SetUpdater(IUpdate target, bool isAdd = true)
    {
        if (target == null)
            return;
        if (isAdd)
            GameUpdater.Instance.AddUpdater(target);
        else
            GameUpdater.Instance.RemoveUpdater(target);
    }

    public static Vector3 V3(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }
}
