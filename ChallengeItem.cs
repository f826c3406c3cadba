/*
 * Plain data record for a challenge from a sender to an optional receiver. Every date except
 * SentDate is nullable, and the fields after the view-data marker hold display values.
 */
using System;

public class ChallengeItem
{
    public long ID;
    public long InviteID;
    public long Type;
    public long SenderID;
    public long? ReceiverID;
    public string Data;
    public DateTime SentDate;
    public DateTime? AcceptedDate;
    public DateTime? DeclinedDate;
    public DateTime? CompletedDate;
    public long Status;
    public long GameID;
    public string Caption;
    public string Description;
    public string Comment;
    public string ChallengeURL;

    //View data    
    public string GameName;
    public string IconURL;
    public string Post_ID;
    public string ReceiverNickname;
    public string SenderNickname;
    public bool IsPublic;
}
