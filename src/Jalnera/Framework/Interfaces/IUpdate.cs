namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// An object driven by GameUpdater once it is set with Utils.SetUpdater. The Is* flags say which of
    /// the frame's phases it takes; the time passed is the frame's time in milliseconds.
    /// </summary>
    public interface IUpdate
    {
        void AddUpdate();
        void RemoveUpdate();
        void OnUpdate(int dTime);
        void OnLateUpdate();
        void OnFixedUpdate(int dTime);
        bool IsUpdate { get; }
        bool IsFixedUpdate { get; }
        bool IsLateUpdate { get; }
    }
}
