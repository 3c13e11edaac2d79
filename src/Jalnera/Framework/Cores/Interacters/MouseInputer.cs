using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Framework.Cores.Interacters
{
    /// <summary>
    /// The games' pointer input: while open, each left click that hits no object of the scene (a ray
    /// from the pointer into it) is a click on nothing, told to onClickNoneDown with the pointer.
    /// </summary>
    public class MouseInputer : Singletons<MouseInputer>, IDispose
    {
        public UnityAction<Vector3> onClickNoneDown;

        public void OpenInput()
        {
            GameUpdater.Instance.Add(CheckInput);
        }

        public void CloseInput()
        {
            GameUpdater.Instance.Remove(CheckInput);
        }

        public void Dispose()
        {
            CloseInput();
            onClickNoneDown = null;
        }

        private void CheckInput(int time)
        {
            RaycastHit hit;
            if (Input.GetMouseButtonDown(0) && !Physics.Raycast(new Ray(Input.mousePosition, Vector3.forward), out hit, float.MaxValue, ~0))
                onClickNoneDown?.Invoke(Input.mousePosition);
        }
    }
}
