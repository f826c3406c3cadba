/*
 * Groups a user with their achievements, finished and unfinished challenges, events and friends.
 */
using System.Collections.Generic;

public class UserViewItem
{
    public UserItem User;
    public List<AchievementItem> Achievements;    
    public List<ChallengeItem> UnfinishedChallenges;
    public List<ChallengeItem> FinishedChallenges;
    public List<EventItem> Events;
    public List<UserItem> Friends;
}
