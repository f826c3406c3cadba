/// <summary>
/// The underlying type of the datastore
/// </summary>
public enum ChannelType
{
    File = 0,
    Server = 1,
    Cookie = 2,
    Prefs = 3
}
