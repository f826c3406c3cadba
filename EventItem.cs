/*
 * Data record for a game event or notification sent to a user, with display text, image, icon and
 * link URLs, timestamps and a read flag.
 */
using System;

public class EventItem
{
    public long ID;
    public long GameID;

    public long UserID;

    public long SenderID;
    public string Caption;
    public long TypeID;

    public string Data;
    public string Description;
    public string ImageURL;
    public string IconURL;

    public string URL;
    public DateTime CreatedDate;
    public DateTime ModifiedDate;
    public string Message;

    public bool HasRead;
}
