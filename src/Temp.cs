/*
 * Each frame, a press of J sets the appFSM component's state to the StudyingPage value.
 */
using UnityEngine;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using Jalnera.Game;
using Jalnera;

public class Temp : MonoBehaviour
{
    void Start()
    { 
    }

    // Update is called once per frame
    void Update()
    { if (Input.GetKeyDown(KeyCode.J))
        {
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").StateName = (int)EnumApplicationState.StudyingPage;
        }
    }
}
