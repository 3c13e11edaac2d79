using UnityEngine;

namespace Jalnera.Framework.Cores.Interacters
{
    /// <summary>
    /// A pointer event of a game: where it is, and the object it is on (none for a click on nothing).
    /// </summary>
    public class InputData
    {
        public Vector3 position;
        public GameObject target;
    }
}
