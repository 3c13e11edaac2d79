/*
 * Base contract for components attached to a GameObject through SetEntitas. It exposes that
 * object, the component's own gameObject, names used for lookup and an instance id. It extends
 * IDispose.
 */
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public interface IEntitasComponent : Jalnera.Framework.Interfaces.IDispose
    {
        GameObject Entitas { get; }
        GameObject gameObject { get; }
        string EntitasComponentName { get; }
        string SearchName { get; }

        void SetEntitas(GameObject target);
        int GetInstanceID();
    }
}
