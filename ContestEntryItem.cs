/*
 * Data record for one participant's entry in a contest, with a ranking position, two scores, a
 * status and optional invite and completion dates.
 */
using System;

public class ContestEntryItem
{
    public long ID;

    public long ContestID;

    public long Position;

    public String Score1;

    public double? Score2;

    public long Status;

    public long UserID;

    public DateTime? InvitedDate;

    public DateTime? CompletedDate;

    public string Username;

    public long? FacebookID;
}
