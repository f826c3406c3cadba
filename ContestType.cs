/// <summary>
/// Lists contest kinds: private, public or tournament, numbered zero to two.
/// </summary>
public enum ContestType
{
    Private = 0,
    Public = 1,
    Tournament = 2
}
