/// <summary>
/// Five values numbered 0 to 4 in declaration order; Speed is the default.
/// </summary>
public enum SkillType
{
    Speed,
    Rotation,
    Jump,
    Boost,
    Snowballs
}
