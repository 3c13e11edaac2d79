/// <summary>
/// Lists six modes numbered 0 to 5, from Normal to Circle.
/// </summary>
public enum TriMode
{
    Normal = 0,
    CenterDown = 1,
    CenterRight = 2,
    Parallelogram = 3,
    Trapezoid = 4,
    Circle = 5
}
