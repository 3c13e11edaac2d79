/*
 * Passes pointer interaction with an instrument role on as IOC events that carry its skeleton
 * type. A 2D trigger entered by an object with InstrumentMouse emits SetSkeletonType, and a mouse
 * release emits ReductionInstrument. Both are ignored while IsSpecial is set, which
 * RoleInstrumentController.SetRoleInstrumentInfo does.
 */
using Jalnera.AppointerIOC.IOC;
using UnityEngine;

public class SkeletonMouse : MonoBehaviour
{
    private InstrumentMouse m_InstrumentMouse;
    private int m_SkeletonType;
    private bool m_IsSpecial;
    public int SkeletonType { get => m_SkeletonType; set => m_SkeletonType = value; }
    public bool IsSpecial { get => m_IsSpecial; set => m_IsSpecial = value; }
    void Start()
    {

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsSpecial)
        {
            return;
        }
        m_InstrumentMouse = collision.transform.GetComponent<InstrumentMouse>();
        if (m_InstrumentMouse == null)
        {
            return;
        }
        IOCManager.Emit("SetSkeletonType", m_SkeletonType, "GetIntNotice", "");
    }

    private void OnMouseUp()
    {
        if (IsSpecial)
        {
            return;
        }
        IOCManager.Emit("ReductionInstrument", m_SkeletonType, "GetIntNotice", "");
    }
}
