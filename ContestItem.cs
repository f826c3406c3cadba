/*
 * Data record for a contest, holding its timing, text, two keys, optional links to a game,
 * tournament and sender, and its participants as contest entry records.
 */
using System.Collections.Generic;
using System;

public class ContestItem
{
    public long ID;

    public string Data;

    public long? GameID;

    public string Game;

    public DateTime StartDate;

    public DateTime? EndDate;

    public DateTime? CompletedDate;

    public string Caption;

    public string Description;

    public string Key1;

    public string Key2;

    public long? TournamentID;

    public long? SenderID;

    public long TypeID;

    public IEnumerable<ContestEntryItem> Participants;
}
