/*
 * Data record for a user account, covering identity, optional external IDs, profile text, locale,
 * image URLs, activity counters and tokens.
 */
using System;

public class UserItem
{
    public UserItem()
    {
    }

    public bool IsAnonymous;

    public string Password;

    public long UserID { get; set; }

    public long? BigpointID { get; set; }

    public bool Enabled { get; set; }

    public long? FacebookID { get; set; }

    public string Nickname { get; set; }

    public string About;

    public string Email { get; set; }

    public string IP { get; set; }

    /// <summary>
    /// Both timestamps default to local time at construction, not UTC.
    /// </summary>
    public DateTime? CreatedDate = DateTime.Now;

    public DateTime LastActive = DateTime.Now;
    public string LastActivity;

    public long NumberOfLogins;

    public Guid? RefID { get; set; }

    public long Tokens;
    public String UserLang { get; set; }

    public string UserCountry { get; set; }

    public string Locale;

    public string ImageURL;
    public string ImageBigURL;
    public string ImageSmallURL;

    public string ImageSquare;

    public string ProxyEmail;

    public string KongregateID { get; set; }
}
