/// <summary>
/// Kinds of next area, each with an explicit fixed number.
/// </summary>
public enum NextAbbysEnum
{
    battle=0,
    puzzle=1,
    sur=2,
    keyStone = 3,
}
