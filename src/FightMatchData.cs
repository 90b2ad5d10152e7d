using System;

// The current match, as the portal's "play" message sets it. confId and round always hold numbers,
// since the score submit parses them.
public static class FightMatchData
{
    public static string gameCode = FightGameData.gameId;
    public static string type = string.Empty;
    public static string confId = "0";
    public static string iscup = "no";
    public static string round = "0";

    public static void Clear()
    {
        type = string.Empty;
        confId = "0";
        iscup = "no";
        round = "0";
    }
}

// The score that is sent, encrypted, to the portal's match or cup page.
[Serializable]
public class SubmitData
{
    public int score;
    public string type;
    public int confId;
    public int round;
}
