/*
 * Plain data record for a comment on a topic, which can be linked into a thread through Parent and
 * Children, with author, moderation and privacy fields.
 */
using System;
using System.Collections.Generic;

public class CommentItem
{
    /// <summary>
    /// New comments start public, and Approved separately defaults to true through its field
    /// initializer.
    /// </summary>
    public CommentItem()
    {
        IsPrivate = false;
    }

    public long ID;

    public long TopicID;

    public string TopicKey;

    public string Nickname;

    public string Email;

    public string Home;

    public string Text;

    public string IP;

    public DateTime CreatedDate;

    public DateTime ModifiedDate;

    public bool? Approved = true;

    public List<CommentItem> Children;

    public CommentItem Parent;

    public TopicItem Topic;

    public UserItem CreatedBy;

    public long? ReceiverID;

    public bool IsPrivate;
}
