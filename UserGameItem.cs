/*
 * Plain data holder of ids, counters and string payloads; ItemKey is a public field, while every
 * other member is an auto-property.
 */
using JsonFx.Json;
using UnityEngine;

public class UserGameItem
{
    public long UserID { get; set; }

    public long GameID { get; set; }

    public string ItemKey;

    public string BehaviourData { get; set; }

    public string Data { get; set; }

    public string GameName { get; set; }

    public long ID { get; set; }

    public long NumPlays { get; set; }

    public string Nickname {get;set;}

}
