/// <summary>
/// Carries a single success flag, presumably for channel-related events.
/// </summary>
public class ChannelEventArgs
{
       /// <summary>
       /// Defaults to false unless set.
       /// </summary>
       public bool Success;
}
