/// <summary>
/// Empty class with no members, so it carries no state or behavior.
/// </summary>
public class EventBase
{

}
