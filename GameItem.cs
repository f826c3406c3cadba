/*
 * Data record describing a game: identity, version, timestamps, a data string, a salt, a vote
 * count, and an ID, URL and secret for an external platform.
 */
using System;

public class GameItem
{
    public long ID { get; set; }

    public string Name { get; set; }

    public string Version { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public DateTime? CreatedDate { get; set; }

    public string Data { get; set; }

    public string Salt { get; set; }

    public long BigpointID { get; set; }

    public string BigpointURL { get; set; }

    public string BigpointSecret { get; set; }

    public long Votes { get; set; }
}
