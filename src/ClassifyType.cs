/// <summary>
/// Lists ten categories numbered 1 to 10, so the default value 0 matches no member.
/// </summary>
public enum ClassifyType
{
    Animal = 1,
    Fruits = 2,
    Name = 3,
    Food = 4,
    FiveSenses = 5,
    Color = 6,
    Number = 7,
    Box = 8,
    Clothes = 9,
    Spirit = 10
}
