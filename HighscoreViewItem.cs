/*
 * Groups one HighscoreItem with two separate lists of HighscoreItem entries.
 */
using System.Collections.Generic;




public class HighscoreViewItem
{
    public HighscoreItem MyHighscore;

    public List<HighscoreItem> Highscore;

    public List<HighscoreItem> FriendHighscore;
}
