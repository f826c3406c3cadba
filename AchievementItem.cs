/*
 * Plain data record for one achievement of a user in a game; a null CompletedDate marks one not
 * completed.
 */
using System;

public class AchievementItem 
{
    public long ID;
    public long UserID;    
    public long Status;    
    public long GameID;
    public string GameName;
    public string Data;    
    public string Caption;
    public string Description;
    public string IconURL;
    public DateTime? CompletedDate;
    public long TemplateID;
    public long Type;
    public long Tokens;
    public string ItemKey;
}
