using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// This component has empty Start and Update methods and sends no requests.
/// </summary>
public class HttpSender : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
