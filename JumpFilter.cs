/// <summary>
/// Four named values, Flatten through Exp, numbered 0 to 3 in declaration order.
/// </summary>
public enum JumpFilter
{
    Flatten,
    Linear,
    Sine,
    Exp
}
