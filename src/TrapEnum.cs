/// <summary>
/// Trap kinds, numbered explicitly from zero.
/// </summary>
public enum TrapEnum
{
    fire_1=0,
    fire_3=1,
}
