/*
 * Data record for an invitation, holding its type, email, referring user and optional challenge.
 */
using System;

public class InviteItem
{
    public long ID;
    public long InviteType;
    public string Email;
    public long RefererUserID;
    public Nullable<long> ChallengeID;
}
