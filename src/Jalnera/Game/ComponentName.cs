namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the shared components (ComponentSingletons).
    /// </summary>
    public static class ComponentName
    {
        public const int Setting = 1;
    }
}
