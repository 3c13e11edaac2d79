// Stand-in for the analytics SDK (TalkingData): it logs each event the game reports, one line each.
using Jalnera.Applications.SDK;
using UnityEngine;

public class TalkingDataStandIn : ITalkingDataSDK
{
    public void OnEvent(string eventName)
    {
        Debug.Log("analytics event: " + eventName);
    }
}
