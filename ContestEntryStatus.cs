/// <summary>
/// Lists the stages of a contest entry, numbered zero through three.
/// </summary>
public enum ContestEntryStatus
{
    Sent = 0,
    Accepted = 1,
    Declined = 2,
    Completed = 3
}
