// Stand-in for the TalkingData game analytics SDK: not its code; it records and logs what the game gives it.
using System;
using UnityEngine;

public static class TalkingDataGA
{
    public static string appId, channelId;

    public static void OnStart(string app, string channel)
    {
        appId = app;
        channelId = channel;
        Debug.Log("TalkingData start " + app + " " + channel);
    }

    public static string GetDeviceId() => Environment.MachineName;
}

public class TDGAAccount
{
    public static TDGAAccount current;
    public string accountId;

    public static TDGAAccount SetAccount(string id)
    {
        Debug.Log("TalkingData account " + id);
        return current = new TDGAAccount { accountId = id };
    }
}
