/*
 * Named system with active and changed flags, executed with a time value and a ref to itself.
 */
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public interface IEntitasSystem
    {
        string EntitasSystemName { get; }
        bool IsActive { get; set; }
        bool IsChanged { get; set; }

        void OnExecute(ref IEntitasSystem system, int time);
    }
}
