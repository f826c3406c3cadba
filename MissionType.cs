/// <summary>
/// Six values numbered 0 to 5; TrickAttack, at 0, is the default value.
/// </summary>
public enum MissionType
{
    TrickAttack,
    JumpTrickAttack,
    PerformTrick,
    Photoshoot,
    TimeTrial,
    Race
}
