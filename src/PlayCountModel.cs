/*
 * Keeps play statistics in PlayerPrefs as JSON, in two records stored under the keys "one" and
 * "three"; the user's card3 setting picks which record is used. Save reads the chosen record, or
 * starts a blank one, then updates it from UI_Main's time, move count and score and from UndoMgr's
 * undo count, and writes it back. GetInfoOne and GetInfoThree decode a record into eleven
 * label/value pairs for the statistics view. The win streak counter is static and lives only in
 * memory. Both records share it, so it starts at zero on each run, while the stored streak is kept
 * between runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Tiny;

public class PlayCountModel
{
    /// <summary>
    /// Consecutive wins in this run, counted across both records; any loss sets it back to 0.
    /// </summary>
    public static int mContinueWinTimes = 0;

    /// <summary>
    /// The length of this array sets the size of the array GetInfo returns, and key i labels the
    /// field GetInfo writes into slot i. Adding or reordering keys needs matching changes there.
    /// </summary>
    private static string[] itemKeys = new string[] { "pcCount0", "pcCount1", "pcCount2", "pcCount3", "pcCount4", "pcCount5", "pcCount6","pcCount7"
    ,"pcCount8","pcCount9","pcCount10"};
    private static string keyOne = "one";
    private static string keyThree = "three";

    public static PlayInfo[] GetInfoOne()
    {
        return GetInfo(keyOne);
    }

    public static void Save(bool isWin)
    {
        // The record is chosen by card3 at the moment of the call, so a result is filed under
        // whichever mode is set when Save runs.
        SaveInfo(SettingCtr.instance.GetUserData().card3 ? keyThree : keyOne, isWin);
    }

    private static void SaveInfo(string key, bool isWin)
    {
        PlayerStatistics playerStatistics = null;
        if (PlayerPrefs.HasKey(key))
        {
            string json = PlayerPrefs.GetString(key);
            playerStatistics = Json.Decode<PlayerStatistics>(json);
        }
        else
        {
            playerStatistics = new PlayerStatistics();
        }

        if (isWin)
        {
            playerStatistics.winCount += 1;

            // A leastTime of 0 means no win has been recorded yet, so the first win always sets
            // it. For example, stored 0 and time 95 gives 95; stored 95 and time 80 gives 80.
            if (playerStatistics.leastTime == 0)
            {
                playerStatistics.leastTime = UI_Main.instance.Time;
            }
            else
            {
                playerStatistics.leastTime = UI_Main.instance.Time < playerStatistics.leastTime ? UI_Main.instance.Time : playerStatistics.leastTime;
            }

            playerStatistics.mostTime = playerStatistics.mostTime < UI_Main.instance.Time ? UI_Main.instance.Time : playerStatistics.mostTime;
            // Every winning time is appended to the list, and GetInfo averages it.
            playerStatistics.averageTime.Add(UI_Main.instance.Time);


            // Same rule as for time: a leastMove of 0 means no win has been recorded yet.
            if (playerStatistics.leastMove == 0)
            {
                playerStatistics.leastMove = UI_Main.instance.MoveCount;
            }
            else
            {
                playerStatistics.leastMove = playerStatistics.leastMove < UI_Main.instance.MoveCount ? playerStatistics.leastMove : UI_Main.instance.MoveCount;
            }

            playerStatistics.mostMove = playerStatistics.mostMove < UI_Main.instance.MoveCount ? UI_Main.instance.MoveCount : playerStatistics.mostMove;
            // Counts wins finished with no undo at all.
            playerStatistics.noUndoCount += UndoMgr.undoCount == 0 ? 1 : 0;

            // Only score model 1 or 2 updates a best score. With model 0, neither best changes.
            int scoreModel = SettingCtr.instance.GetUserData().scoreModel;
            if(scoreModel==1 && playerStatistics.mostStandardScore < UI_Main.instance.Score)
            {
                playerStatistics.mostStandardScore = UI_Main.instance.Score;
            }

            if (scoreModel == 2 && playerStatistics.mostWjsScore < UI_Main.instance.Score)
            {
                playerStatistics.mostWjsScore = UI_Main.instance.Score;
            }

            mContinueWinTimes++;
            // The stored streak only grows once the run passes it. For example, with 5 stored,
            // wins in this run count 1, 2, …, and the stored value changes only at 6.
            if(mContinueWinTimes> playerStatistics.continueWinTimes)
            {
                playerStatistics.continueWinTimes = mContinueWinTimes;
            }

        }
        else
        {
            playerStatistics.failedCount += 1;
            // A loss sets both the stored streak and the run's streak to zero.
            playerStatistics.continueWinTimes = 0;
            mContinueWinTimes = 0;
        }

        PlayerPrefs.SetString(key, Json.Encode(playerStatistics));
    }
    public static PlayInfo[] GetInfoThree()
    {
        return GetInfo(keyThree);
    }

    private static PlayInfo[] GetInfo(string key)
    {
        // With no stored record, every value comes from a new PlayerStatistics, so they are all
        // zero.
        PlayInfo[] items = new PlayInfo[itemKeys.Length];
        if (PlayerPrefs.HasKey(key))
        {
            string json = PlayerPrefs.GetString(key);
            PlayerStatistics playerStatistics = Json.Decode<PlayerStatistics>(json);

            items[0] = new PlayInfo() { str0 = itemKeys[0], str1 = "" + playerStatistics.winCount };
            items[1] = new PlayInfo() { str0 = itemKeys[1], str1 = "" + playerStatistics.failedCount };
            items[2] = new PlayInfo() { str0 = itemKeys[2], str1 = "" + playerStatistics.leastTime };
            items[3] = new PlayInfo() { str0 = itemKeys[3], str1 = "" + playerStatistics.mostTime };
            // An empty list would make the average divide by zero, so "0" is shown instead.
            if (playerStatistics.averageTime.Count == 0)
            {
                items[4] = new PlayInfo() { str0 = itemKeys[4], str1 = "0" };
            }
            else
            {
                int sum = 0;
                for (int i = 0; i < playerStatistics.averageTime.Count; i++)
                {
                    sum += playerStatistics.averageTime[i];
                }
                // Integer division truncates. For example, times 10 and 11 give 21 / 2 = 10.
                items[4] = new PlayInfo() { str0 = itemKeys[4], str1 = "" + sum / playerStatistics.averageTime.Count };
            }
            items[5] = new PlayInfo() { str0 = itemKeys[5], str1 = "" + playerStatistics.leastMove };
            items[6] = new PlayInfo() { str0 = itemKeys[6], str1 = "" + playerStatistics.mostMove };
            items[7] = new PlayInfo() { str0 = itemKeys[7], str1 = "" + playerStatistics.noUndoCount };
            items[8] = new PlayInfo() { str0 = itemKeys[8], str1 = "" + playerStatistics.mostStandardScore };
            items[9] = new PlayInfo() { str0 = itemKeys[9], str1 = "" + playerStatistics.mostWjsScore };
            items[10] = new PlayInfo() { str0 = itemKeys[10], str1 = "" + playerStatistics.continueWinTimes };
        }
        else
        {
            PlayerStatistics playerStatistics = new PlayerStatistics();
            items[0] = new PlayInfo() { str0 = itemKeys[0], str1 = "" + playerStatistics.winCount };
            items[1] = new PlayInfo() { str0 = itemKeys[1], str1 = "" + playerStatistics.failedCount };
            items[2] = new PlayInfo() { str0 = itemKeys[2], str1 = "" + playerStatistics.leastTime };
            items[3] = new PlayInfo() { str0 = itemKeys[3], str1 = "" + playerStatistics.mostTime };
            items[4] = new PlayInfo() { str0 = itemKeys[4], str1 = "" + 0 };
            items[5] = new PlayInfo() { str0 = itemKeys[5], str1 = "" + playerStatistics.leastMove };
            items[6] = new PlayInfo() { str0 = itemKeys[6], str1 = "" + playerStatistics.mostMove };
            items[7] = new PlayInfo() { str0 = itemKeys[7], str1 = "" + playerStatistics.noUndoCount };
            items[8] = new PlayInfo() { str0 = itemKeys[8], str1 = "" + playerStatistics.mostStandardScore };
            items[9] = new PlayInfo() { str0 = itemKeys[9], str1 = "" + playerStatistics.mostWjsScore };
            items[10] = new PlayInfo() { str0 = itemKeys[10], str1 = "" + playerStatistics.continueWinTimes };
        }

        return items;
    }

}
/// <summary>
/// A row for the statistics view: str0 holds a label key and str1 holds the value text.
/// </summary>
public class PlayInfo
{
    public string str0;
    public string str1;
}
/// <summary>
/// The record saved as JSON. averageTime starts as an empty list, so a fresh record can be added to
/// right away.
/// </summary>
[System.Serializable]
public class PlayerStatistics
{
    public int winCount;
    public int failedCount;
    public int leastTime;
    public int mostTime;
    public List<int> averageTime = new List<int>();
    public int leastMove;
    public int mostMove;
    public int noUndoCount;
    public int mostStandardScore;
    public int mostWjsScore;
    public int continueWinTimes;
}
