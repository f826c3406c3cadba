/*
 * Holds a private ID and a private contest list, with no accessors or behavior.
 */
using System.Collections.Generic;

public class Tournament
{
    private long ID;
    private List<ContestItem> contests;
}
