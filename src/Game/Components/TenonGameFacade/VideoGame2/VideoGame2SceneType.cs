namespace Game.Components.TenonGameFacade.VideoGame2
{
    /// <summary>
    /// The scenes of video game 2's variants.
    /// </summary>
    public enum VideoGame2SceneType
    {
        Board = 1,
        Door = 3
    }
}
