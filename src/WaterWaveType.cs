/// <summary>
/// Lists three modes: FullSceen (0), Point (1) and Custom (2).
/// </summary>
public enum WaterWaveType
{
    FullSceen = 0,
    Point = 1,
    Custom = 2
}
