/// <summary>
/// Data record for a user's saved state in one level, with a nullable level id and a string data
/// payload.
/// </summary>
public class UserLevelItem
{
    public long ID { get; set; }
    public string LevelIdentifier { get; set; }
    public string LevelName { get; set; }
    public long UserID { get; set; }
    public string GameName { get; set; }
    public long GameID { get; set; }
    public long? LevelID { get; set; }
    public string Data { get; set; }
    public string ItemKey;
}
