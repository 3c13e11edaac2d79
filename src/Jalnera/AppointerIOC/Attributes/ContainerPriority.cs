namespace Jalnera.AppointerIOC.Attributes
{
    /// <summary>
    /// Init priorities of containers; a container without one has 0.
    /// </summary>
    public enum ContainerPriority
    {
        Low = -1
    }
}
