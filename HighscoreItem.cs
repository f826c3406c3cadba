/*
 * Plain data holder for one highscore row: the ids and position are long, while Score is kept as a
 * string rather than a number.
 */
using JsonFx.Json;
public class HighscoreItem
{

    public long ID { get; set; }

    public long GameID { get; set; }

    public long Position { get; set; }


    public string Gamename { get; set; }

    public string Score { get; set; }

    public string Username { get; set; }

    public string LevelName { get; set; }

    public string RefID { get; set; }

    public string RefType { get; set; }

    public long UserID { get; set; }
}
