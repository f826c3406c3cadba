/*
 * Pairs a user with a friend list, and UserFriend defaults describe an unknown guest with -1 IDs.
 */
using System.Collections.Generic;

public class UserProfileItem
{
    public UserItem user;
    public List<UserFriend> friends;
}

public class UserFriend
{
    public long UserID = -1;
    public long FacebookID = -1;
    public string Nickname = "Guest";
    public string Locale = "en_US";
    public bool IsAppUser = false;
}
