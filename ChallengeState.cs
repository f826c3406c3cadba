/// <summary>
/// Lists challenge outcomes, numbered zero through five from Sent to Tie.
/// </summary>
public enum ChallengeState
{
    Sent = 0,
    Accepted = 1,
    Declined = 2,
    Won = 3,
    Lost = 4,
    Tie = 5
}
