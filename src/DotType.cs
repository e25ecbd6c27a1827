/// <summary>
/// A dot's value. The number is read from the name after "Dot"; Cleared, BLANK and Empty carry none.
/// </summary>
public enum DotType
{
    Cleared,
    BLANK,
    Empty,
    Dot2,
    Dot4,
    Dot8,
    Dot16,
    Dot32,
    Dot64,
    Dot128,
    Dot256,
    Dot512,
    Dot1024,
    Dot2048,
    Dot4096
}
