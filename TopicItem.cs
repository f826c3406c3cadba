/*
 * Data record for a discussion topic that holds its comments, and the constructor marks new topics
 * as approved.
 */
using System.Collections.Generic;
using System;

public class TopicItem
{
    public TopicItem()
    {
        Approved = true;
    }

    public long ID;
    public string Caption;
    public string Key;
    public long Type;
    public long? CreatedBy;
    public DateTime CreatedDate;
    public DateTime ModifiedDate;
    public List<CommentItem> Comments;
    public bool? Approved;
}
