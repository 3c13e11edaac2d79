namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The analytics SDK: the app's events by name.
    /// </summary>
    public interface ITalkingDataSDK
    {
        void OnEvent(string eventName);
    }
}
