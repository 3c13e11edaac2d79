using UnityEngine;

/// <summary>
/// The instrument a child drags: it follows the finger while one is down, and a skeleton whose
/// collider it enters (SkeletonMouse) takes the chosen instrument.
/// </summary>
public class InstrumentMouse : MonoBehaviour
{
    private void Update()
    {
        if (Input.touchCount > 0)
            transform.position = Input.touches[0].position;
    }
}
