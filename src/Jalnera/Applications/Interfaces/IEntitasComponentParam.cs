/*
 * Poolable bundle of a GameObject, its components and their ids; Reinit rebinds it to a new target
 * and component set.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public interface IEntitasComponentParam : IPoolItem
    {
        GameObject Entitas { get; }

        int[] ComponentIDs { get; }

        IEntitasComponent[] Components { get; }

        void Reinit(GameObject target, params IEntitasComponent[] componentsValue);
    }
}
